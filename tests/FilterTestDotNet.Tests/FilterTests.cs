/*
 * Runs the console program in-process and checks its filter jobs. ProgramTest gives every test a
 * fresh temporary folder and sets the static LicenseInfo.AcceptedByTest flag, and Dispose undoes
 * both. Its Run swaps Console.Out for a StringWriter, invokes the program's entry point with the
 * given arguments and returns the captured text. The flag and Console.Out are process-wide, so
 * test parallelization is turned off for the assembly. FilterTests covers file and stream jobs,
 * target character sets, summary output, usage and refusal messages.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Autonomy.API.Filter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FilterTestDotNet.Tests
{
    public abstract class ProgramTest : IDisposable
    {
        /// <summary>
        /// xUnit constructs a new instance for each test, so each test gets its own folder, which
        /// is removed with its contents in Dispose.
        /// </summary>
        protected readonly string m_dir = Directory.CreateTempSubdirectory("FilterTestDotNet").FullName;

        protected ProgramTest()
        {
            LicenseInfo.AcceptedByTest = true;
        }

        public void Dispose()
        {
            // Reset so that the flag does not carry into the next test.
            LicenseInfo.AcceptedByTest = false;
            Directory.Delete(m_dir, true);
        }

        protected string PathOf(string name)
        {
            return Path.Combine(m_dir, name);
        }

        // runs the program's own Main, as a command line does, and returns what it wrote to the console
        protected static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // From here, Main's console writes go to output until the finally block restores the
            // original writer, even if Main throws.
            Console.SetOut(output);
            try
            {
                // The arguments array is wrapped in object[] so it reaches Main as its single
                // string[] parameter, rather than being spread into separate parameters.
                Assembly.Load("FilterTestDotNet").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }

    public class FilterTests : ProgramTest
    {
        [Fact]
        public void FileToFileFiltersHtmlToTheTargetCharSetWithFormatAndSummary()
        {
            string html = "<!DOCTYPE html><html><head><title>Menu &amp; more</title><meta name=\"author\" content=\"Ann\">"
                + "<style>p { color: red }</style></head><body><p>Caf\u00e9 &lt;fish&gt; &amp; chips</p>"
                + "<script>var hidden = 1;</script><div>line<br>two</div></body></html>";
            // Latin-1 stores é as the single byte 0xE9, so finding it in the UTF-8 output shows
            // the character set was converted.
            File.WriteAllBytes(PathOf("page.html"), Encoding.Latin1.GetBytes(html));

            string console = Run("-ft1", "-tc", "KVCS_UTF8", "-d", "-i", PathOf("summary.txt"), PathOf("page.html"), PathOf("page.txt"));

            // The second true makes the decoder throw on invalid UTF-8, so any byte left in
            // Latin-1 fails the test.
            string text = File.ReadAllText(PathOf("page.txt"), new UTF8Encoding(false, true));
            Assert.Contains("Caf\u00e9 <fish> & chips\n", text);
            // The br inside the div must come out as a line break.
            Assert.Contains("line\ntwo\n", text);
            Assert.DoesNotContain("<p>", text);
            Assert.DoesNotContain("color", text);
            // The contents of style and script must be dropped, not just their tags.
            Assert.DoesNotContain("hidden", text);
            Assert.Contains("Document format: HTML", console);
            Assert.Contains("Target Char Set: KVCS_UTF8", console);
            string summary = File.ReadAllText(PathOf("summary.txt"));
            Assert.Contains(" name: title\n data: Menu & more\n", summary);
            Assert.Contains(" name: author\n data: Ann\n", summary);
        }

        [Theory]
        [InlineData("-ft2")]
        [InlineData("-ft3")]
        public void StreamAndFileJobsFilterPlainText(string job)
        {
            File.WriteAllText(PathOf("in.txt"), "plain \u00e9 text\n");

            string console = Run(job, "-d", PathOf("in.txt"), PathOf("out.txt"));

            Assert.Equal("plain \u00e9 text\n", File.ReadAllText(PathOf("out.txt")));
            Assert.Contains("Document format: Plain text", console);
        }

        [Fact]
        public void StreamToStreamWritesUnicodeBigEndianWithByteOrderMark()
        {
            // UnicodeEncoding(false, true) writes little-endian with a byte order mark: FF FE 41
            // 00 E9 00.
            File.WriteAllText(PathOf("in.txt"), "A\u00e9", new UnicodeEncoding(false, true));

            Run("-ft4", "-umb", PathOf("in.txt"), PathOf("out.txt"));

            // These are the same two characters in big-endian order: the mark FE FF, then 00 41
            // for A and 00 E9 for é.
            Assert.Equal(new byte[] { 0xFE, 0xFF, 0x00, 0x41, 0x00, 0xE9 }, File.ReadAllBytes(PathOf("out.txt")));
        }

        [Fact]
        public void NoArgumentsPrintsUsageAndAnUnknownOptionOrAMissingValueIsRefused()
        {
            Assert.Contains("Command for FilterFiletoFile:", Run());
            Assert.Contains("Invalid command line option!", Run("-ft2", "-zz", PathOf("in.txt"), PathOf("out.txt")));

            File.WriteAllText(PathOf("in.txt"), "text");
            // -i takes in.txt as its value and leaves one path, so both jobs refuse; the check
            // below confirms in.txt was not overwritten as a summary.
            Assert.Contains("Invalid command line option!", Run("-ft1", "-i", PathOf("in.txt"), PathOf("out.txt")));
            Assert.Contains("Invalid command line option!", Run("-ft2", "-i", PathOf("in.txt"), PathOf("out.txt")));
            Assert.Equal("text", File.ReadAllText(PathOf("in.txt")));
        }

        [Fact]
        public void LicenceIsRefused()
        {
            // Overrides the constructor's acceptance for this test only, and Dispose resets it
            // afterwards.
            LicenseInfo.AcceptedByTest = false;
            File.WriteAllText(PathOf("in.txt"), "text");

            string console = Run("-ft1", PathOf("in.txt"), PathOf("out.txt"));

            Assert.Contains("The licence was refused", console);
            Assert.False(File.Exists(PathOf("out.txt")));
        }

        [Fact]
        public void BinaryInputAndUnknownCharSetAreReported()
        {
            // Bytes that include 0x00 and 0xFF give input that is not text, which the first job
            // must refuse.
            File.WriteAllBytes(PathOf("in.bin"), new byte[] { 0x00, 0x01, 0x02, 0xFF });
            File.WriteAllText(PathOf("in.txt"), "text");

            Assert.Contains("FilterFileToFile can NOT filter the input file", Run("-ft1", PathOf("in.bin"), PathOf("out.txt")));
            Assert.Contains("Unknown character set KVCS_NOSUCH", Run("-ft1", "-tc", "KVCS_NOSUCH", PathOf("in.txt"), PathOf("out.txt")));
        }
    }
}
