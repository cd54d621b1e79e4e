/*
 * Makes the pictures of the line-item list. CreateImage uses a line master's stored picture when
 * it has one, unless forceRedraw is set; otherwise it renders the special-order drawing or the
 * drawing primes onto a square bitmap. Either way the bitmap is encoded as PNG into a frozen
 * BitmapImage. CreateFixedSizeImage fits any picture into a box of a given size, and CreateImage
 * uses it for stored pictures.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.Primes;
using RegionImage = ZALDETIA.Controls.RenderControl.Primes.DrawRegion.RegionImage;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Pictures of the line-item list: a line master's drawing and pictures fitted into a square.
    /// </summary>
    public static class ImageHelpers
    {
        /// <summary>
        /// Draws a line master: its stored picture when it has one (unless forceRedraw), else its
        /// special-order drawing, else its drawing primes. blankImage tells that nothing could be
        /// drawn; then null is returned.
        /// </summary>
        public static BitmapImage CreateImage(clsLineItemMaster oLIM, int imageSize, bool hideDimensions, bool hideText, int margin, Color backColor,
            bool allowDrawingsForSpecialOrder, string winDoorConfImagesPath, bool useWireFrame, out bool blankImage, bool forceRedraw)
        {
            blankImage = false;
            Bitmap oBM;
            // The stored-picture path never sets blankImage, so it stays false even when the
            // stored picture turns out empty.
            if (oLIM.Image != null && !forceRedraw)
            {
                oBM = CreateFixedSizeImage(oLIM.GetImage(), imageSize, imageSize, backColor);
            }
            else
            {
                byte[] drawing = null;
                // The special-order bytes win when the line master reports a special-order
                // drawing, or when such drawings are allowed and the bytes are not empty.
                // Otherwise non-empty primes are used.
                if (oLIM.HasSpecialOrderDrawing() || (allowDrawingsForSpecialOrder && oLIM.SpecialUnitDrawingNative != null && oLIM.SpecialUnitDrawingNative.Length > 0))
                    drawing = oLIM.SpecialUnitDrawingNative;
                else if (oLIM.SerializedDrawingPrimesNative != null && oLIM.SerializedDrawingPrimesNative.Length > 0)
                    drawing = oLIM.SerializedDrawingPrimesNative;
                if (drawing == null)
                {
                    blankImage = true;
                    return null;
                }

                // RegionImage.ImageOverRidePath is shared: set for this drawing only.
                string previousPath = RegionImage.ImageOverRidePath;
                oBM = new Bitmap(imageSize, imageSize);
                try
                {
                    // A null path leaves the current override as it is for this drawing.
                    if (winDoorConfImagesPath != null)
                        RegionImage.ImageOverRidePath = winDoorConfImagesPath;
                    var converter = new RenderDrawing();
                    converter.RemoveLeadingSpace = true;
                    converter.HideDimensions = hideDimensions;
                    converter.Margin = margin;
                    converter.HideTextPrimes = hideText;
                    using (Graphics g = Graphics.FromImage(oBM))
                    {
                        g.Clear(backColor);
                        try
                        {
                            // Any error while converting or drawing is swallowed, and the bitmap
                            // then keeps only the cleared background colour.
                            converter.PrimeContainers = new PrimeConverter().ConvertStreamToPrimes(new MemoryStream(drawing));
                            converter.DrawOnMe(g, imageSize, imageSize, true, useWireFrame);
                        }
                        catch { }
                    }
                    // The result counts as blank when no prime containers came out of the bytes,
                    // even though a background-only image is still returned.
                    blankImage = converter.PrimeContainers == null || converter.PrimeContainers.Count == 0;
                }
                finally
                {
                    // The shared path is restored even when an exception leaves the try block.
                    RegionImage.ImageOverRidePath = previousPath;
                }
            }

            // Encoding to PNG and decoding through BitmapImage turns the GDI+ bitmap into a WPF
            // image.
            var stream = new MemoryStream();
            oBM.Save(stream, ImageFormat.Png);
            oBM.Dispose();
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            // Freezing makes the image read-only, so it can be used from threads other than the
            // one that created it.
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The picture scaled to fit a width x height box, kept in proportion and centred on backColor.
        /// </summary>
        public static Bitmap CreateFixedSizeImage(System.Drawing.Image image, int width, int height, Color backColor)
        {
            var result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(backColor);
                // A null picture or one with a zero-sized side gives a bitmap filled only with
                // backColor.
                if (image != null && image.Width > 0 && image.Height > 0)
                {
                    // The smaller ratio wins, so the whole picture fits. For example, a 400×200
                    // picture in a 100×100 box gives scale 0.25, is drawn at 100×50, and sits at
                    // (0, 25).
                    float scale = System.Math.Min((float)width / image.Width, (float)height / image.Height);
                    int w = (int)(image.Width * scale);
                    int h = (int)(image.Height * scale);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
                }
            }
            return result;
        }
    }
}
