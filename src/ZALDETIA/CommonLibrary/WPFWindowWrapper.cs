using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A WPF window of the program (base of its WPF dialogs) that can take the Windows Forms icon the forms use.</summary>
    public class WPFWindowWrapper : Window
    {
        /// <summary>Shows the Windows Forms icon as this window's icon; no icon leaves it as it is.</summary>
        protected void SetIconFromWinFormsIcon(System.Drawing.Icon FormIcon)
        {
            if (FormIcon != null)
            {
                Icon = Imaging.CreateBitmapSourceFromHIcon(FormIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }
    }
}
