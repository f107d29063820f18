// Stand-in for the KeyView Filter SDK for .NET (Autonomy.API.Filter), written from what src/ calls: extraction.
// It extracts ZIP archives with System.IO.Compression. The user name, password and user ID file, and the charset,
// mail header and formatted body settings of a sub file, are kept with no further effect: it decrypts nothing
// and converts no sub file.
namespace Autonomy.API.Filter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;

    public class ExtractOpenDocConfig
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserIDFile { get; set; }
        public bool CreateRootNode { get; set; }
        public string ExtractDirectory { get; set; }
    }

    public class ExtractMainFileInfo
    {
        public int NumSubFiles { get; set; }
        public string Charset { get; set; }
        public DocFormatInfo DocFormatInfo { get; set; }
    }

    public class ExtractSubFileInfo
    {
        public string SubFileName { get; set; }
        public bool Image { get; set; }
        public bool EmbeddedImage { get; set; }
        public bool EmbeddedIcon { get; set; }
        public bool EmbeddedContent { get; set; }
        public bool EmbeddedPreview { get; set; }
        public bool External { get; set; }
        public bool Folder { get; set; }
    }

    public class ExtractSubFileExtractConfig
    {
        public string FilePath { get; set; }
        public string ExtractDirectory { get; set; }
        public bool CreateDirectory { get; set; }
        public bool OverWrite { get; set; }
        public bool ExcludeMailHeader { get; set; }
        public bool GetFormattedBody { get; set; }
        public string SourceCharset { get; set; }
        public string TargetCharset { get; set; }
        public bool LittleEndian { get; set; }
        public bool OutputIsStream { get; set; }
        public Stream OutputStream { get; set; }
    }

    public class ExtractSubFileExtractInfo
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public bool NeedsExtraction { get; set; }
    }

    public class ExtractSubFileMetaConfig
    {
    }

    public class ExtractSubFileMetadata
    {
        public List<MetadataInfo> MetadataInfo { get; set; }
    }

    public class MetadataInfo
    {
        public byte[] Data { get; set; }
        public string DataString { get; set; }
        public int DataID { get; set; }
        public string DataName { get; set; }
    }

    public partial class Filter
    {
        private class ExtractDocument
        {
            public ZipArchive Archive;
            public DocFormatInfo DocFormatInfo;
            public ExtractOpenDocConfig Config;
            public List<string> SubFileNames;
        }

        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tif", ".tiff" };

        private readonly Dictionary<long, ExtractDocument> m_documents = new Dictionary<long, ExtractDocument>();
        private long m_lastExtractID = 0;
        private string m_metaSourceCharSet;
        private Encoding m_metaEncoding = new UTF8Encoding(false);

        public long ExtractOpenDocumentEx(string inputFile, ExtractOpenDocConfig config)
        {
            return OpenDocument(ReadFile(inputFile), Path.GetFileName(inputFile), config);
        }

        public long ExtractOpenDocumentEx(Stream inputStream, ExtractOpenDocConfig config)
        {
            FileStream fileStream = inputStream as FileStream;
            return OpenDocument(Read(inputStream), fileStream != null ? Path.GetFileName(fileStream.Name) : "stream", config);
        }

        public ExtractMainFileInfo ExtractGetMainFileInfo(long extractID)
        {
            ExtractDocument document = GetDocument(extractID);
            return new ExtractMainFileInfo { NumSubFiles = document.SubFileNames.Count, Charset = "KVCS_UTF8", DocFormatInfo = document.DocFormatInfo };
        }

        public void SetMetaConfig(string sourceCharSet, string targetCharSet, bool littleEndian)
        {
            m_metaSourceCharSet = sourceCharSet;
            m_metaEncoding = GetEncoding(targetCharSet, !littleEndian, false);
        }

        public ExtractSubFileInfo ExtractGetSubFileInfo(long extractID, int index)
        {
            ZipArchiveEntry entry = GetEntry(extractID, index);
            string name = GetDocument(extractID).SubFileNames[index];
            return new ExtractSubFileInfo
            {
                SubFileName = name,
                Folder = entry == null || name.EndsWith("/"),
                Image = ImageExtensions.Contains(Path.GetExtension(name).ToLowerInvariant())
            };
        }

        public ExtractSubFileExtractInfo ExtractSubFile(long extractID, int index, ExtractSubFileExtractConfig config)
        {
            ZipArchiveEntry entry = GetEntry(extractID, index);
            if (entry == null || entry.FullName.EndsWith("/"))
                throw new FilterException("Sub file " + index + " is a folder.", FilterException.BAD_SUB_FILE);
            if (entry.IsEncrypted)
                throw new FilterException("Sub file " + entry.FullName + " is encrypted: the stand-in cannot decrypt it.", FilterException.BAD_SUB_FILE);

            MemoryStream copy = new MemoryStream();
            using (Stream stream = entry.Open())
                stream.CopyTo(copy);
            byte[] data = copy.ToArray();
            ExtractSubFileExtractInfo info = new ExtractSubFileExtractInfo { FileName = entry.Name, NeedsExtraction = GetFormat(data).DocumentFormat == ZIP };

            if (config.OutputIsStream)
            {
                config.OutputStream.Write(data, 0, data.Length);
                return info;
            }

            string path = Path.Combine(config.ExtractDirectory ?? "", config.CreateDirectory ? config.FilePath : Path.GetFileName(config.FilePath));
            if (!config.OverWrite && File.Exists(path))
                throw new FilterException(path + " exists and is not to be overwritten.", FilterException.BAD_SUB_FILE);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, data);
            info.FilePath = path;
            return info;
        }

        public ExtractSubFileMetadata ExtractGetSubFileMetadata(long extractID, int index)
        {
            ZipArchiveEntry entry = GetEntry(extractID, index);
            List<MetadataInfo> metadataInfo = new List<MetadataInfo>();
            metadataInfo.Add(GetMetadataInfo(1, "Name", GetDocument(extractID).SubFileNames[index]));
            if (entry != null)
            {
                metadataInfo.Add(GetMetadataInfo(2, "Size", entry.Length.ToString()));
                metadataInfo.Add(GetMetadataInfo(3, "CompressedSize", entry.CompressedLength.ToString()));
                metadataInfo.Add(GetMetadataInfo(4, "LastModified", entry.LastWriteTime.ToString("o")));
            }
            return new ExtractSubFileMetadata { MetadataInfo = metadataInfo };
        }

        public ExtractSubFileMetadata ExtractGetSubFileMetadata(long extractID, int index, int[] ids)
        {
            ExtractSubFileMetadata metadata = ExtractGetSubFileMetadata(extractID, index);
            metadata.MetadataInfo.RemoveAll(info => !ids.Contains(info.DataID));
            return metadata;
        }

        public ExtractSubFileMetadata ExtractGetSubFileMetadata(long extractID, int index, string[] names)
        {
            ExtractSubFileMetadata metadata = ExtractGetSubFileMetadata(extractID, index);
            metadata.MetadataInfo.RemoveAll(info => !names.Contains(info.DataName));
            return metadata;
        }

        public void ExtractCloseDocument(long extractID)
        {
            GetDocument(extractID).Archive.Dispose();
            m_documents.Remove(extractID);
        }

        private long OpenDocument(byte[] data, string name, ExtractOpenDocConfig config)
        {
            DocFormatInfo info = GetFormat(data);
            if (info.DocumentFormat != ZIP)
                throw new FilterException(name + " is not a ZIP archive, the only container the stand-in extracts.", FilterException.NOT_A_CONTAINER);

            ExtractDocument document = new ExtractDocument { Archive = new ZipArchive(new MemoryStream(data)), DocFormatInfo = info, Config = config };
            document.SubFileNames = document.Archive.Entries.Select(entry => entry.FullName).ToList();
            if (config.CreateRootNode)
                document.SubFileNames.Insert(0, name);
            m_documents.Add(++m_lastExtractID, document);
            return m_lastExtractID;
        }

        private ExtractDocument GetDocument(long extractID)
        {
            ExtractDocument document;
            if (!m_documents.TryGetValue(extractID, out document))
                throw new FilterException("No open document has the extract ID " + extractID + ".", FilterException.BAD_INPUT);
            return document;
        }

        // null for the artificial root
        private ZipArchiveEntry GetEntry(long extractID, int index)
        {
            ExtractDocument document = GetDocument(extractID);
            if (index < 0 || index >= document.SubFileNames.Count)
                throw new FilterException("No sub file " + index + ".", FilterException.BAD_SUB_FILE);
            int entryIndex = document.Config.CreateRootNode ? index - 1 : index;
            return entryIndex < 0 ? null : document.Archive.Entries[entryIndex];
        }

        private MetadataInfo GetMetadataInfo(int id, string name, string value)
        {
            return new MetadataInfo { DataID = id, DataName = name, DataString = value, Data = m_metaEncoding.GetBytes(value) };
        }
    }
}
