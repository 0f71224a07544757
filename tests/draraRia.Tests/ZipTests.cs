/*
 * Exercises `ZipManager` against archives built in memory with SharpZipLib and written to fresh
 * temp folders. `Archive` makes zips whose entries hold their own names, either with sizes in the
 * headers or, through `OneWayStream`, with sizes after the data. `Entries` reads an archive back
 * for checking. The tests cover full and selective unpacking, unpacking to a stream, zipping
 * streams and files, and the exceptions raised for a damaged archive or a null stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ralbeVia.Utils.Zip;
using Xunit;

namespace draraRia.Tests
{
    public class ZipTests
    {
        // a stream that cannot seek makes SharpZipLib write each entry's sizes after its data
        private class OneWayStream : MemoryStream
        {
            public override bool CanSeek { get { return false; } }
        }

        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // each entry holds its own name
        private static byte[] Archive(MemoryStream stream, params string[] names)
        {
            // Disposing the `ZipOutputStream` closes the `MemoryStream` too, which is fine because
            // `ToArray` still works on a closed `MemoryStream`.
            using (var zip = new ZipOutputStream(stream))
            {
                foreach (var name in names)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    var bytes = Encoding.ASCII.GetBytes(name);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Maps each entry name to its text; `Add` throws if an archive holds the same name twice.
        /// </summary>
        private static Dictionary<string, string> Entries(string zipFile)
        {
            var entries = new Dictionary<string, string>();
            using (var zip = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    // The `StreamReader` is left undisposed, since disposing it would close the
                    // `ZipInputStream` before the next entry is read.
                    entries.Add(entry.Name, new StreamReader(zip).ReadToEnd());
                }
            }
            return entries;
        }

        [Fact]
        public void UnpacksArchivesWithTrailingSizesAndReportsDamagedOnes()
        {
            var folder = NewFolder();
            var zipFile = Path.Combine(folder, "update.zip");
            File.WriteAllBytes(zipFile, Archive(new OneWayStream(), "setup.txt", "sub/data.txt"));
            var manager = new ZipManager(string.Empty);

            var target = Path.Combine(folder, "target");
            manager.UnzipArchive(zipFile, target + @"\", true);
            Assert.Equal("setup.txt", File.ReadAllText(Path.Combine(target, "setup.txt")));
            Assert.Equal("sub/data.txt", File.ReadAllText(Path.Combine(target, "sub", "data.txt")));

            var selected = Path.Combine(folder, "selected");
            // The selection names the entry with a backslash although it is stored as
            // "sub/data.txt", and the subfolder is expected under the target.
            manager.UnzipFile(new[] { @"sub\data.txt" }, zipFile, selected + @"\", true);
            Assert.Equal("sub/data.txt", File.ReadAllText(Path.Combine(selected, "sub", "data.txt")));

            // a wrong checksum in the first entry's header
            var damaged = Archive(new MemoryStream(), "setup.txt", "sub/data.txt");
            // Byte 14 is where the first local header's CRC-32 starts, after signature 4, version
            // 2, flags 2, method 2, time 2 and date 2 bytes; flipping it breaks the check for
            // "setup.txt".
            damaged[14] ^= 0xFF;
            File.WriteAllBytes(zipFile, damaged);
            Assert.ThrowsAny<Exception>(() => manager.UnzipArchive(zipFile, Path.Combine(folder, "damaged") + @"\", true));
            Assert.ThrowsAny<Exception>(() => manager.UnzipFile(new[] { "setup.txt" }, zipFile, Path.Combine(folder, "damaged") + @"\", true));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UnzipsAFileWithTrailingSizesToAStream()
        {
            var folder = NewFolder();
            var zipFile = Path.Combine(folder, "update.zip");
            File.WriteAllBytes(zipFile, Archive(new OneWayStream(), "setup.txt", "sub/data.txt"));

            // Only the bare file name is given, and the entry under "sub/" is expected to be
            // found.
            using (var stream = new ZipManager(string.Empty).UnzipFileToStream("data.txt", zipFile))
            {
                Assert.Equal("sub/data.txt", new StreamReader(stream).ReadToEnd());
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ZipsStreamsAndReportsAMissingFile()
        {
            var folder = NewFolder();
            var zipFile = Path.Combine(folder, "streams.zip");
            var manager = new ZipManager(string.Empty);

            var streams = new Dictionary<string, MemoryStream>();
            // The key is a full path inside the folder, and the entry is expected to be named
            // relative to it, as "memory.txt".
            streams.Add(folder + @"\memory.txt", new MemoryStream(Encoding.ASCII.GetBytes("memory")));
            manager.ZipStream(folder, streams, zipFile);
            Assert.Equal("memory", Entries(zipFile)["memory.txt"]);

            streams = new Dictionary<string, MemoryStream>();
            // A null stream must make `ZipStream` throw; this call reuses the same zip file path.
            streams.Add(folder + @"\missing.txt", null);
            Assert.ThrowsAny<Exception>(() => manager.ZipStream(folder, streams, zipFile));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ZipsAFileOutsideTheBasePath()
        {
            var folder = NewFolder();
            var basePath = Path.Combine(folder, "base");
            Directory.CreateDirectory(basePath);
            var outside = Path.Combine(folder, "outside.txt");
            File.WriteAllText(outside, "outside");
            var zipFile = Path.Combine(folder, "files.zip");

            // The file is not under `basePath`, so the test fixes only that exactly one entry ends
            // with "outside.txt" and holds its text, not the entry's full name.
            new ZipManager(string.Empty).ZipArchive(basePath, new[] { outside }, zipFile);

            var entries = Entries(zipFile);
            Assert.Equal(1, entries.Count);
            foreach (var entry in entries)
            {
                Assert.EndsWith("outside.txt", entry.Key);
                Assert.Equal("outside", entry.Value);
            }
            Directory.Delete(folder, true);
        }
    }
}
