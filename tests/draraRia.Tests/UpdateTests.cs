/*
 * Tests the update helpers: one test checks how `UpdateManager` delays the next update check by
 * its interval, and another builds a small zip with SharpZipLib and unpacks it through
 * `ZipManager`.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ralbeVia.Utils.Updater;
using ralbeVia.Utils.Zip;
using Xunit;

namespace draraRia.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void NoCheckUntilTheIntervalHasPassed()
        {
            var manager = new UpdateManager();
            manager.UpdateCheckInterval = 7;
            // With an interval of 7, the check date should land about seven days ahead, so the
            // assertion below only asks for more than six days.
            manager.SetNextCheckDate();

            Assert.False(manager.NeedsChecking());
            Assert.True(manager.DontCheckUntil > DateTime.Now.AddDays(6));

            // Moving the date one minute into the past must make a check due again.
            manager.DontCheckUntil = DateTime.Now.AddMinutes(-1);
            Assert.True(manager.NeedsChecking());
        }

        [Fact]
        public void UnpacksAnUpdateArchive()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var zipFile = Path.Combine(folder, "update.zip");
            using (var zip = new ZipOutputStream(File.Create(zipFile)))
            {
                foreach (var name in new[] { "setup.txt", "sub/data.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    var bytes = Encoding.ASCII.GetBytes(name);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }

            var manager = new ZipManager(string.Empty);
            // The entry is stored as "sub/data.txt", but the match is expected back with a
            // backslash; "setup.txt" does not fit the pattern.
            Assert.Equal(new[] { @"sub\data.txt" }, manager.GetFilesInZip(zipFile, "*data.txt"));
            var target = Path.Combine(folder, "target");
            // The target is given with a trailing backslash, and the entry's subfolder is expected
            // to be created beneath it.
            manager.UnzipArchive(zipFile, target + @"\", true);

            Assert.Equal("setup.txt", File.ReadAllText(Path.Combine(target, "setup.txt")));
            Assert.Equal("sub/data.txt", File.ReadAllText(Path.Combine(target, "sub", "data.txt")));
            Directory.Delete(folder, true);
        }
    }
}
