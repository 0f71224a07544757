/*
 * Calls ImageHelper through reflection to check that SetImage marks a JPEG's content as image/png,
 * names the attachment after the file when a path is given, keeps the existing name when none is,
 * and fills the thumbnail.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using draraRia.DBLayer;
using Xunit;

namespace draraRia.Tests
{
    public class ImageHelperTests
    {
        // ImageHelper is internal to the program
        private static object Call(string method, params object[] args)
        {
            var type = Type.GetType("draraRia.Lib.BOL.ImageHelper, draraRia", true);
            // Only static non-public methods are found, and the true passed to GetType makes a
            // missing type throw instead of giving null.
            return type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        [Fact]
        public void SetImage_NamesThePngContent_WithOrWithoutFileName()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".JPG");
            using (var bitmap = new Bitmap(20, 10))
            {
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            var content = (byte[])Call("GetBytesFromImageFile", file);
            // The file is gone before SetImage runs, so the expected name comes from the path
            // string, not from reading the file.
            File.Delete(file);

            var image = new Attachments();
            Call("SetImage", image, file, content);
            Assert.Equal(Path.GetFileName(file), image.Name);
            Assert.Equal("image/png", image.MimeType);
            Assert.Equal("image/png", image.ThumbMimeType);

            var clipboardImage = new Attachments { Name = "kept" };
            Call("SetImage", clipboardImage, null, content);
            Assert.Equal("kept", clipboardImage.Name);
            Assert.Equal("image/png", clipboardImage.MimeType);
            Assert.NotNull(clipboardImage.Thumb);
        }
    }
}
