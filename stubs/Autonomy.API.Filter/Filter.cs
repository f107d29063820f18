// Stand-in for the KeyView Filter SDK for .NET (Autonomy.API.Filter), written from what src/ calls.
// It reads plain text, HTML and ZIP archives, and refuses every licence.
// The settings that matter only to formats it doesn't read (FilterDirectory, TimeOut, SetConfigOption,
// PDFLogicalOrder, SkipEmbeddedFont, IncludeRevisionMark, NoEmbeddedObject, ShowHiddenText,
// GetTaggedContent, FilterLogicalOrder, and the header/footer and process flags) are kept with no further effect.
namespace Autonomy.API.Filter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;

    public class LicenseInfo
    {
        internal static bool AcceptedByTest = false;

        internal string Organization;
        internal string Key;

        public LicenseInfo(string organization, string key)
        {
            Organization = organization;
            Key = key;
        }
    }

    public class FilterException : Exception
    {
        public const int LICENSE_REFUSED = 1;
        public const int BAD_INPUT = 2;
        public const int UNKNOWN_CHARSET = 3;
        public const int NOT_A_CONTAINER = 4;
        public const int BAD_SUB_FILE = 5;

        public int ErrorCode { get; private set; }

        public FilterException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    public enum CONFIGOPTIONTYPE { KVCO_NAME, KVCO_TEMP_DIR, KVCO_CONFIG_FILE }

    public enum CONFIGOPTVALUE { KVCONFIG_DEFALUTVALUE }

    public enum PDFLogicalOrder { PDFLogicalOrderUnknown, PDFLogicalOrderAuto, PDFLogicalOrderLeftToRight, PDFLogicalOrderRightToLeft }

    public class ConfigOption
    {
        public string ConfigOptionData { get; set; }
        public int ConfigOptionType { get; set; }
        public int ConfigOptionValue { get; set; }
    }

    public class DocFormatInfo
    {
        public string DocumentClass { get; set; }
        public string DocumentFormat { get; set; }
        public int FormatVersion { get; set; }
        public bool AppleDoubleEncoded { get; set; }
        public bool AppleSingleEncoded { get; set; }
        public bool Encrypted { get; set; }
        public bool MacBinaryEncoded { get; set; }
        public bool WangGDLencoded { get; set; }
    }

    public class SummaryInfoElement
    {
        public string ElementName { get; set; }
        public string Data { get; set; }
    }

    public partial class Filter
    {
        private const uint FLAG_BIG_ENDIAN = 0x02000000;
        private const uint FLAG_BYTE_ORDER_MARK = 0x00800000;
        private const string ZIP = "ZIP";
        private const string HTML = "HTML";
        private const string TEXT = "Plain text";

        private readonly LicenseInfo m_licenseInfo;
        private readonly uint m_flags;
        private readonly string m_targetCharSet;
        private readonly List<ConfigOption> m_configOptions = new List<ConfigOption>();
        private string m_inputFile;
        private Stream m_inputStream;
        private byte[] m_input;
        internal bool m_includeRevisionMark;

        public string FilterDirectory { get; set; }
        public string SourceCharSet { get; set; } = "KVCS_UNKNOWN";
        public string TargetCharSet { get; private set; }
        public bool NoEmbeddedObject { get; set; }
        public bool SkipEmbeddedFont { get; set; }
        public bool ShowHiddenText { get; set; }
        public bool GetAllMetadata { get; set; }
        public bool GetTaggedContent { get; set; }
        public bool FilterLogicalOrder { get; set; }
        public int PDFLogicalOrder { get; set; }
        public uint TimeOut { get; set; }

        public Filter(LicenseInfo licenseInfo) : this(null, 0, licenseInfo)
        {
        }

        public Filter(string targetCharSet, uint flags, LicenseInfo licenseInfo)
        {
            if (!LicenseInfo.AcceptedByTest)
                throw new FilterException("The licence was refused: the KeyView Filter SDK stand-in accepts no licence key.", FilterException.LICENSE_REFUSED);

            GetEncoding(targetCharSet, false, false);
            m_licenseInfo = licenseInfo;
            m_targetCharSet = targetCharSet;
            m_flags = flags;
            TargetCharSet = targetCharSet;
        }

        public void SetInputSource(string inputFile)
        {
            m_inputFile = inputFile;
            m_inputStream = null;
            m_input = null;
        }

        public void SetInputSource(Stream inputStream)
        {
            m_inputFile = null;
            m_inputStream = inputStream;
            m_input = null;
        }

        public void IncludeRevisionMark()
        {
            m_includeRevisionMark = true;
        }

        public void SetConfigOption(ConfigOption option)
        {
            m_configOptions.Add(option);
        }

        public bool CanFilter()
        {
            return IsText(GetDocFormatInfo());
        }

        public bool CanFilter(Stream stream)
        {
            return IsText(GetFormat(Read(stream)));
        }

        public DocFormatInfo GetDocFormatInfo()
        {
            return GetFormat(Input());
        }

        public void FilterTo(string outputFile)
        {
            using (FileStream stream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                FilterTo(stream);
        }

        public void FilterTo(Stream outputStream)
        {
            byte[] input = Input();
            string sourceCharSet = GetSourceCharSet(input);
            string text = Decode(input, GetEncoding(sourceCharSet, false, false));
            if (GetFormat(input).DocumentFormat == HTML)
                text = HtmlToText(text);

            TargetCharSet = m_targetCharSet != null && m_targetCharSet != "KVCS_UNKNOWN" ? m_targetCharSet : sourceCharSet;
            Encoding target = GetEncoding(TargetCharSet, (m_flags & FLAG_BIG_ENDIAN) != 0, (m_flags & FLAG_BYTE_ORDER_MARK) != 0);
            byte[] preamble = target.GetPreamble();
            byte[] bytes = target.GetBytes(text);
            outputStream.Write(preamble, 0, preamble.Length);
            outputStream.Write(bytes, 0, bytes.Length);
        }

        public List<SummaryInfoElement> GetSummaryInfo()
        {
            byte[] input = Input();
            if (GetFormat(input).DocumentFormat != HTML)
                return null;

            string html = Decode(input, GetEncoding(GetSourceCharSet(input), false, false));
            List<SummaryInfoElement> summaryInfo = new List<SummaryInfoElement>();
            Match title = Regex.Match(html, @"<title\b[^>]*>(.*?)</title\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (title.Success)
                summaryInfo.Add(new SummaryInfoElement { ElementName = "title", Data = WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) });

            string[] summaryNames = { "author", "subject", "keywords", "description" };
            foreach (Match meta in Regex.Matches(html, @"<meta\b[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = GetAttribute(meta.Value, "name");
                string content = GetAttribute(meta.Value, "content");
                if (name != null && content != null && (GetAllMetadata || summaryNames.Contains(name.ToLowerInvariant())))
                    summaryInfo.Add(new SummaryInfoElement { ElementName = name, Data = content });
            }
            return summaryInfo.Count > 0 ? summaryInfo : null;
        }

        public void ShutdownFilter()
        {
            m_input = null;
            m_inputStream = null;
            foreach (long extractID in m_documents.Keys.ToList())
                ExtractCloseDocument(extractID);
        }

        private byte[] Input()
        {
            if (m_input == null)
            {
                if (m_inputStream != null)
                    m_input = Read(m_inputStream);
                else
                    m_input = ReadFile(m_inputFile);
            }
            return m_input;
        }

        internal static byte[] ReadFile(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                throw new FilterException("Cannot read the input file " + path + ": " + e.Message, FilterException.BAD_INPUT);
            }
        }

        internal static byte[] Read(Stream stream)
        {
            try
            {
                long position = stream.Position;
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                stream.Position = position;
                return copy.ToArray();
            }
            catch (Exception e)
            {
                throw new FilterException("Cannot read the input stream: " + e.Message, FilterException.BAD_INPUT);
            }
        }

        private string GetSourceCharSet(byte[] input)
        {
            if (SourceCharSet != null && SourceCharSet != "KVCS_UNKNOWN")
                return SourceCharSet;
            if (HasUnicodeByteOrderMark(input))
                return "KVCS_UNICODE";
            try
            {
                new UTF8Encoding(false, true).GetString(input);
                return "KVCS_UTF8";
            }
            catch (DecoderFallbackException)
            {
                return "KVCS_1252";
            }
        }

        internal static DocFormatInfo GetFormat(byte[] data)
        {
            DocFormatInfo info = new DocFormatInfo { DocumentClass = "Unknown", DocumentFormat = "Unknown" };
            if (data.Length >= 6 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4)
            {
                info.DocumentClass = "Archive";
                info.DocumentFormat = ZIP;
                info.FormatVersion = data[4] | data[5] << 8;
                try
                {
                    using (ZipArchive archive = new ZipArchive(new MemoryStream(data)))
                        info.Encrypted = archive.Entries.Any(entry => entry.IsEncrypted);
                }
                catch (InvalidDataException e)
                {
                    throw new FilterException("Cannot read the ZIP archive: " + e.Message, FilterException.BAD_INPUT);
                }
            }
            else if (HasUnicodeByteOrderMark(data) || Array.IndexOf(data, (byte)0, 0, Math.Min(data.Length, 4096)) < 0)
            {
                string start = Decode(data.Take(4096).ToArray(), Encoding.Latin1).TrimStart();
                if (start.StartsWith("<html", StringComparison.OrdinalIgnoreCase) || start.StartsWith("<!doctype html", StringComparison.OrdinalIgnoreCase))
                {
                    info.DocumentClass = "Markup";
                    info.DocumentFormat = HTML;
                }
                else
                {
                    info.DocumentClass = "Text";
                    info.DocumentFormat = TEXT;
                }
            }
            return info;
        }

        internal static Encoding GetEncoding(string charSet, bool bigEndian, bool byteOrderMark)
        {
            switch (charSet)
            {
                case null:
                case "KVCS_UNKNOWN":
                case "KVCS_UTF8":
                    return new UTF8Encoding(false);
                case "KVCS_UNICODE":
                    return new UnicodeEncoding(bigEndian, byteOrderMark);
                case "KVCS_1252":
                    return CodePagesEncodingProvider.Instance.GetEncoding(1252);
                case "KVCS_8859_1":
                    return Encoding.Latin1;
                default:
                    throw new FilterException("Unknown character set " + charSet, FilterException.UNKNOWN_CHARSET);
            }
        }

        private static bool IsText(DocFormatInfo info)
        {
            return info.DocumentFormat == TEXT || info.DocumentFormat == HTML;
        }

        private static bool HasUnicodeByteOrderMark(byte[] data)
        {
            return data.Length >= 2 && (data[0] == 0xFF && data[1] == 0xFE || data[0] == 0xFE && data[1] == 0xFF);
        }

        // a byte order mark, where there is one, decides the encoding
        private static string Decode(byte[] data, Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(data), encoding, true))
                return reader.ReadToEnd();
        }

        private static string HtmlToText(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\b[^>]*>|</(p|div|li|tr|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            return WebUtility.HtmlDecode(text);
        }

        private static string GetAttribute(string tag, string name)
        {
            Match match = Regex.Match(tag, @"\b" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            return WebUtility.HtmlDecode(match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value);
        }
    }
}
