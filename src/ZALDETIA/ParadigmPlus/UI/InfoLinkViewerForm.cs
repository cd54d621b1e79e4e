// Missing type of part 016 (the WPF configurator controls), written from its callers: shows an answer's or
// question's info link (a web page, or a file of the brand's configurator images).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class InfoLinkViewerForm : Form
    {
        private InfoLinkViewerForm(Uri Address, Icon FormIcon)
        {
            Icon = FormIcon;
            Text = Address.ToString();
            Size = new Size(900, 700);
            StartPosition = FormStartPosition.CenterParent;
            WebBrowser oBrowser = new WebBrowser { Dock = DockStyle.Fill };
            Controls.Add(oBrowser);
            oBrowser.Navigate(Address);
        }

        /// <summary>Opens the link: a full address as it is, otherwise a file relative to the brand's configurator images folder.</summary>
        public static void LaunchInfoLinkViewerForm(string InfoLinkURL, ParadigmPlusAppConfig AppConfig, object Owner, Icon FormIcon, string ConfiguratorImagesPath,
            System.Windows.Window ParentWindow)
        {
            if (string.IsNullOrEmpty(InfoLinkURL))
                return;
            Uri oAddress;
            if (!Uri.TryCreate(InfoLinkURL, UriKind.Absolute, out oAddress))
            {
                string sFile = string.IsNullOrEmpty(ConfiguratorImagesPath) ? InfoLinkURL : Path.Combine(ConfiguratorImagesPath, InfoLinkURL);
                if (!File.Exists(sFile))
                    return;
                oAddress = new Uri(Path.GetFullPath(sFile));
            }
            using (InfoLinkViewerForm oForm = new InfoLinkViewerForm(oAddress, FormIcon))
            {
                oForm.ShowDialog();
            }
        }
    }
}
