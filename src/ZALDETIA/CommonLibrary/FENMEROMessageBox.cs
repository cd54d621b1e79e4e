/*
 * Builds a fixed dialog when Show is called, from the caption, text, form icon and the buttons
 * added through AddButton, so buttons must be added before Show. It shows the dialog modally and
 * returns the clicked button's Value, falling back to the cancel button's Value, or null when
 * there is none.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A message box with buttons of the caller's choice; Show returns the Value of the button
    /// clicked (the cancel button's when the box is closed).
    /// </summary>
    public class FENMEROMessageBox
    {
        private readonly List<FENMEROMessageBoxButton> m_oButtons = new List<FENMEROMessageBoxButton>();

        public Icon FormIcon { get; set; }
        public StandardMessageBoxIcons Icon { get; set; }
        public string Caption { get; set; }
        public string Text { get; set; }

        public void AddButton(FENMEROMessageBoxButton Button)
        {
            m_oButtons.Add(Button);
        }

        public string Show()
        {
            string sResult = null;
            using (Form frm = new Form { Text = Caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(440, 140) })
            {
                if (FormIcon != null)
                    frm.Icon = FormIcon;
                Label lbl = new Label { Text = Text, Dock = DockStyle.Fill, Padding = new Padding(10) };
                FlowLayoutPanel pnl = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
                // The panel flows right to left, so adding from the last button to the first
                // leaves them in AddButton order: with A, B, C added, C goes in first at the right
                // edge and A ends up leftmost.
                for (int i = m_oButtons.Count - 1; i >= 0; i--)
                {
                    FENMEROMessageBoxButton oButton = m_oButtons[i];
                    Button btn = new Button { Text = oButton.Text, AutoSize = true };
                    // oButton is declared inside the loop body, so each lambda captures its own
                    // button and reports that button's Value before closing.
                    btn.Click += (s, e) => { sResult = oButton.Value; frm.Close(); };
                    if (!string.IsNullOrEmpty(oButton.HelpText))
                        new ToolTip().SetToolTip(btn, oButton.HelpText);
                    // With several cancel buttons, the last one assigned here, which is the first
                    // added, answers Escape; Find after closing picks that same first one.
                    if (oButton.IsCancelButton)
                        frm.CancelButton = btn;
                    pnl.Controls.Add(btn);
                }
                frm.Controls.Add(lbl);
                frm.Controls.Add(pnl);
                frm.ShowDialog();
            }
            // Escape clicks the cancel button, so a null result here means the dialog closed
            // without any click, such as through the title bar's close box.
            if (sResult == null)
            {
                FENMEROMessageBoxButton oCancel = m_oButtons.Find(b => b.IsCancelButton);
                sResult = oCancel != null ? oCancel.Value : null;
            }
            return sResult;
        }
    }
}
