/*
 * Writes user-supplied print assets into the configuration folder. The logo is redrawn on a fixed
 * 945×190 white bitmap and saved as BMP. The symbol stream is copied to the target file byte for
 * byte.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace ZALNERO.Spirit.SpiritHardware
{
    class ImageFilesTransfer : IImageFilesTransfer
    {
        public bool CanTransferPrintLogo
        {
            get { return true; }
        }

        public IFileHandler FileHandler { get; set; }

        /// <summary>
        /// The image is decoded and the bitmap allocated before the FileHandler check. A null
        /// FileHandler returns silently without writing anything.
        /// </summary>
        public void TransferPrintLogo(System.IO.Stream imageStream)
        {
            using (var img = Image.FromStream(imageStream))
            {
                using (var newImg = new Bitmap(945, 190, PixelFormat.Format24bppRgb))
                {
                    using (var g = Graphics.FromImage(newImg))
                    {
                        if (FileHandler == null)
                            return;

                        var width = (float)img.Width;
                        var height = (float)img.Height;
                        // The smaller ratio keeps the aspect ratio and fits both dimensions.
                        // Example: a 1890×190 image gives min(190/190, 945/1890) = 0.5, so it is
                        // drawn at 945×95.
                        var scale = Math.Min(newImg.Height/height, newImg.Width/width);

                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        // The white fill covers any area the scaled image does not reach. The
                        // image is anchored at the top-left corner.
                        g.FillRectangle(Brushes.White, 0, 0, newImg.Width, newImg.Height);
                        g.DrawImage(img, 0, 0, width*scale, height*scale);

                        MemoryStream ms = new MemoryStream();
                        newImg.Save(ms, ImageFormat.Bmp);
                        ms.Flush();
                        // Rewinds after saving so that Read copies the BMP from the start.
                        ms.Position = 0;
                        byte[] bytes = new byte[ms.Length];
                        ms.Read(bytes, 0, bytes.Length);

                        var filename = FileHandler.GetFolderPath(DirectoryLocation.CONFIG) + "PrintLogo.bmp";
                        FileHandler.SetFile(filename, bytes);
                    }
                }
            }
        }

        public bool CanTransferSymbols
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stream.Length needs a seekable stream, or it throws NotSupportedException. The bytes are
        /// taken from a single Read call.
        /// </summary>
        public void TransferSymbols(Stream symbolStream)
        {
            var bytes = new Byte[symbolStream.Length];
            symbolStream.Read(bytes, 0, bytes.Length);

            var filename = FileHandler.GetFolderPath(DirectoryLocation.CONFIG) + "User Defined.iasymbin";
            FileHandler.SetFile(filename, bytes);
        }
    }
}
