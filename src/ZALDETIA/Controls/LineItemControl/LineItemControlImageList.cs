/*
 * Loads each icon of the line-item list on first request from a PNG file named after its enum
 * value, and keeps it in a dictionary for later requests. A missing file is cached as null, so
 * later requests also return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The icons of the line-item list, read once each from a folder of PNG files named after
    /// LineItemControlImages (e.g. LINotesYes.png). A missing file gives no picture.
    /// </summary>
    public class LineItemControlImageList
    {
        private readonly string m_sFolder;
        private readonly Dictionary<LineItemControlImages, BitmapImage> m_oImages = new Dictionary<LineItemControlImages, BitmapImage>();

        public LineItemControlImageList(string folder)
        {
            m_sFolder = folder;
        }

        public BitmapImage GetLineItemImage(LineItemControlImages type)
        {
            // The lock lets several threads ask at once without loading an icon twice or
            // corrupting the dictionary.
            lock (m_oImages)
            {
                BitmapImage image;
                if (!m_oImages.TryGetValue(type, out image))
                {
                    // The enum value's name becomes the file name. A null folder makes the path
                    // relative to the current directory.
                    string path = Path.Combine(m_sFolder ?? string.Empty, type + ".png");
                    if (File.Exists(path))
                    {
                        image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad reads the whole file during EndInit, so the file is not held open
                        // afterwards.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.UriSource = new Uri(Path.GetFullPath(path));
                        image.EndInit();
                        image.Freeze();
                    }
                    // A null result is stored too, so a missing file is checked only once.
                    m_oImages[type] = image;
                }
                return image;
            }
        }
    }
}
