/*
 * Turns images from files or the clipboard into PNG bytes and fills an attachment with the
 * content, name, MIME type and a PNG thumbnail. Also checks a file-size limit and converts a
 * bitmap handle into a WPF bitmap.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using draraRia.DBLayer;

namespace draraRia.Lib.BOL
{
    class ImageHelper
    {
        #region helpers
        /// <summary>
        /// Reads any format System.Drawing can load and encodes it again as PNG. Any failure, such
        /// as a missing file or a non-image file, returns null instead of throwing.
        /// </summary>
        internal static byte[] GetBytesFromImageFile(string fileName)
        {
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    return memoryStream.ToArray();
                }
            }
            catch 
            {
                return null;
            } 
        }

        /// <summary>
        /// Accepts only files strictly smaller than 50 MiB (52,428,800 bytes); a file of exactly
        /// that size is rejected.
        /// </summary>
        internal static bool IsFileSizeOK(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Length < 50 * 1024 * 1024)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name changes only when fileName is given, and the MIME type names PNG, the format
        /// the content was encoded in. The thumbnail is scaled to exactly 100×100 whatever the
        /// source's aspect ratio.
        /// </summary>
        internal static void SetImage(Attachments image, string fileName, byte[] fileContent)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                image.Name = Path.GetFileName(fileName);
            }
            image.Content = fileContent;
            image.MimeType = "image/png";
            using (var thumbStream = new MemoryStream())
            using (var imageStream = new MemoryStream(fileContent))
            using (var grabbedImage = System.Drawing.Image.FromStream(imageStream))
            using (var thumbImage = grabbedImage.GetThumbnailImage(100, 100, null, IntPtr.Zero))
            {
                thumbImage.Save(thumbStream, System.Drawing.Imaging.ImageFormat.Png);
                image.Thumb = thumbStream.ToArray();
                image.ThumbMimeType = "image/png";
            }

        }

        internal static BitmapSource CreateBitmap(IntPtr handle)
        {
            // Builds a BitmapSource of the whole bitmap from the handle, with no palette and no
            // size change.
            return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }




        #endregion //helpers

        internal static byte[] GetBytesFromClipboardImage()
        {
            // Uses the WPF clipboard for the check and the Windows Forms clipboard to read an
            // image that System.Drawing can save; returns null when no image is present.
            if (!System.Windows.Clipboard.ContainsImage()) return null;
            using (var memoryStream = new System.IO.MemoryStream())
            using (System.Drawing.Image image = System.Windows.Forms.Clipboard.GetImage())
            {
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                return memoryStream.ToArray();
            }

        }
    }
}
