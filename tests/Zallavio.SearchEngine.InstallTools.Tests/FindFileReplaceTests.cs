using System;
using System.IO;
using System.Text;
using Xunit;
using Zallavio.SearchEngine.InstallTools;

namespace Zallavio.SearchEngine.InstallTools.Tests
{
    public class FindFileReplaceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder. Dispose removes
        /// it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ffr-" + Guid.NewGuid().ToString("N"));

        public FindFileReplaceTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // The .svn folder holds a matching file that must never be changed.
            Directory.CreateDirectory(Path.Combine(dir, ".svn"));
            File.WriteAllText(Path.Combine(dir, "a.config"), "version=1.0");
            File.WriteAllText(Path.Combine(dir, "sub", "b.config"), "version=1.0");
            File.WriteAllText(Path.Combine(dir, ".svn", "c.config"), "version=1.0");
            File.WriteAllText(Path.Combine(dir, "d.txt"), "version=1.0");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ReplacesInMatchingFilesRecursivelySkippingSvn()
        {
            // The pattern is a regex and $1 keeps the digit: "version=1.0" becomes "version=1.5".
            // With the last argument true, no byte order mark is written (see the first-byte check
            // below).
            FindFileReplace.DoReplace(dir, "config", "version=(\\d)\\.0", "version=$1.5", true, true);

            Assert.Equal("version=1.5", File.ReadAllText(Path.Combine(dir, "a.config")));
            Assert.Equal("version=1.5", File.ReadAllText(Path.Combine(dir, "sub", "b.config")));
            Assert.Equal("version=1.0", File.ReadAllText(Path.Combine(dir, ".svn", "c.config")));
            Assert.Equal("version=1.0", File.ReadAllText(Path.Combine(dir, "d.txt")));
            Assert.Equal((byte)'v', File.ReadAllBytes(Path.Combine(dir, "a.config"))[0]);
        }

        [Fact]
        public void WithoutRecursionOnlyTheTopFolderChangesAndTheBomIsWritten()
        {
            // An extension with a leading dot matches the same files as one without.
            FindFileReplace.DoReplace(dir, ".config", "1.0", "2.0", false, false);

            byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "a.config"));
            Assert.Equal(new byte[] { 0xef, 0xbb, 0xbf }, new[] { bytes[0], bytes[1], bytes[2] });
            Assert.Equal("version=2.0", File.ReadAllText(Path.Combine(dir, "a.config")));
            Assert.Equal("version=1.0", File.ReadAllText(Path.Combine(dir, "sub", "b.config")));
        }

        [Fact]
        public void InsertLineAndAppendLine()
        {
            // INSERTLINE and APPENDLINE are markers, not patterns. The text becomes a new first
            // line, or is appended followed by a newline.
            FindFileReplace.DoReplace(dir, "config", "INSERTLINE", "first", false, true);
            FindFileReplace.DoReplace(dir, "config", "APPENDLINE", "last", false, true);

            // The file had no trailing newline, so "last" joins the old last line.
            Assert.Equal("first" + Environment.NewLine + "version=1.0last" + Environment.NewLine,
                File.ReadAllText(Path.Combine(dir, "a.config")));
        }

        [Fact]
        public void MissingFolderThrows()
        {
            // A missing root throws rather than silently changing nothing.
            Assert.Throws<DirectoryNotFoundException>(() =>
                FindFileReplace.DoReplace(Path.Combine(dir, "none"), "config", "a", "b", false, true));
        }
    }
}
