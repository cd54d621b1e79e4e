// Stand-in for the absent engine's About box (nsoftware.core): a plain dialog showing the licence text
// it is given.
using System.Windows.Forms;

namespace nsoftware.core
{
  internal class ibq42ax : Form
  {
    internal ibq42ax(string text)
    {
      Text = "About";
      Controls.Add(new Label { Text = text ?? "", Dock = DockStyle.Fill });
    }
  }
}
