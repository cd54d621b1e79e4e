// Missing type written from its callers (the customer programming points PeldaRo, part 041: the lead-time web call's progress window).
using System.Drawing;
using System.Windows.Forms;

namespace AlviLin
{
    /// <summary>A small window with a message and a progress bar, shown while a background call runs.</summary>
    public class VALDENORProgressBar : Form
    {
        public ProgressBar progressBar;
        public Label Message;

        public VALDENORProgressBar()
        {
            progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 23, Minimum = 0, Maximum = 100 };
            Message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(Message);
            Controls.Add(progressBar);
            ClientSize = new Size(360, 80);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }
    }
}
