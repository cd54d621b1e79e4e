// Missing type of part 016 (the WPF configurator controls), written from its callers: the view is QuickCodePreview.xaml.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The preview of a quick code shown beside the quick-code box.</summary>
    public partial class QuickCodePreview : UserControl
    {
        private QuickCode m_oQuickCode;

        public QuickCodePreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The quick code shown: its product (the tree's name for it, else the code), description and size
        /// (units wide, width x height). Null hides the preview.
        /// </summary>
        public QuickCode QuickCode
        {
            get { return m_oQuickCode; }
            set
            {
                m_oQuickCode = value;
                Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
                if (value == null)
                {
                    return;
                }
                textBlockName.Text = string.IsNullOrEmpty(value.ProductTreeDisplayName) ? value.Code : value.ProductTreeDisplayName;
                textBlockDescription.Text = value.Description;
                string sSize = value.Width > 0 && value.Height > 0
                    ? value.Width.ToString(CultureInfo.CurrentCulture) + " x " + value.Height.ToString(CultureInfo.CurrentCulture) : string.Empty;
                if (value.NumberWide > 1)
                {
                    sSize = value.NumberWide.ToString(CultureInfo.CurrentCulture) + (sSize.Length > 0 ? " @ " + sSize : string.Empty);
                }
                textBlockSize.Text = sSize;
            }
        }
    }
}
