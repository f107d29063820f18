/*
 * Drives the program's extraction mode end to end. Each test builds a ZIP in its own temporary
 * folder, runs Main through the inherited Run and checks the extracted files, the log and the
 * console text. The shared fixture from WriteNestedZip is an outer archive that embeds a second
 * ZIP.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace FilterTestDotNet.Tests
{
    public class ExtractTests : ProgramTest
    {
        // outer.zip holds docs/readme.txt, inner.zip, which holds deep.txt, and the folder empty/
        private string WriteNestedZip()
        {
            MemoryStream inner = new MemoryStream();
            // The inner archive is disposed before its bytes are copied below, so its central
            // directory gets written; leaveOpen true keeps inner usable after that.
            using (ZipArchive archive = new ZipArchive(inner, ZipArchiveMode.Create, true))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("deep.txt").Open()))
                writer.Write("nested");

            using (ZipArchive archive = ZipFile.Open(PathOf("outer.zip"), ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("docs/readme.txt").Open()))
                    writer.Write("hello");
                using (Stream stream = archive.CreateEntry("inner.zip").Open())
                    stream.Write(inner.ToArray());
                // A name ending in a slash makes a directory entry with no data, giving the outer
                // archive three entries in all.
                archive.CreateEntry("empty/");
            }
            return PathOf("outer.zip");
        }

        [Fact]
        public void ExtractsNestedArchivesAndLogsSubFilesWithMetadata()
        {
            string console = Run("-ex", "-lg", PathOf("log.txt"), "-m", WriteNestedZip(), PathOf("out") + "/");

            Assert.Equal("hello", File.ReadAllText(PathOf("out/docs/readme.txt")));
            Assert.Equal("nested", File.ReadAllText(PathOf("out/deep.txt")));
            string log = File.ReadAllText(PathOf("log.txt"));
            Assert.Contains("number of sub files: 3\n", log);
            Assert.Contains("Extract sub file  : docs/readme.txt\n", log);
            // Splitting on a line that occurs once yields two pieces, so this asserts deep.txt is
            // logged exactly once.
            Assert.Equal(2, log.Split("Extract sub file  : deep.txt\n").Length);
            Assert.Contains("Metadata of docs/readme.txt>>>", log);
            // The Size metadata of docs/readme.txt is 5, the byte length of "hello".
            Assert.Contains("META Name: Size\n5", log);
            Assert.Contains("Extraction is done!", console);
        }

        [Fact]
        public void NoDirectoryOptionExtractsFlat()
        {
            Run("-ex", "-nd", WriteNestedZip(), PathOf("out") + "/");

            Assert.Equal("hello", File.ReadAllText(PathOf("out/readme.txt")));
            Assert.False(Directory.Exists(PathOf("out/docs")));
        }

        [Fact]
        public void StreamInputAndOutputAreWrittenByTheProgram()
        {
            // This is longer than "hello", so the exact match below fails unless the file is
            // truncated when it is rewritten.
            File.WriteAllText(PathOf("readme.txt"), "an older, longer file");
            Run("-ex", "-is", "-os", "-ip", WriteNestedZip(), m_dir + "/");

            Assert.Equal("hello", File.ReadAllText(PathOf("readme.txt")));
            Assert.False(Directory.Exists(PathOf("docs")));
        }

        [Fact]
        public void InputThatIsNotAZipIsReported()
        {
            File.WriteAllText(PathOf("in.txt"), "text");

            string console = Run("-ex", PathOf("in.txt"), m_dir + "/");

            Assert.Contains("is not a ZIP archive", console);
            Assert.EndsWith("Extraction is done!\n", console);

            // -lg takes the next argument as its value, as in the first test, so in.txt is
            // consumed here; the check after it confirms in.txt was not overwritten.
            Assert.Contains("Invalid command line option!", Run("-ex", "-lg", PathOf("in.txt"), m_dir + "/"));
            Assert.Equal("text", File.ReadAllText(PathOf("in.txt")));
        }
    }
}
