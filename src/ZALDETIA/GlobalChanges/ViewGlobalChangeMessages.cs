/*
 * Shows up to three message texts for one line in a read-only scrolling box. Each non-empty text
 * appears under its heading and empty ones are left out, so with all three empty the box is blank.
 * Enter and Escape both close the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// Shows the messages of one line of a global change: its limitations, the messages of the
    /// update to the latest PK and the error, each under its heading.
    /// </summary>
    public class ViewGlobalChangeMessages : Form
    {
        public ViewGlobalChangeMessages(string Limitations, string PKUpdateMessages, string ErrorMessage, string Title, Icon FormIcon)
        {
            Text = Title;
            Icon = FormIcon;
            // Without an icon the title bar shows none rather than the default form icon.
            ShowIcon = FormIcon != null;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 320);
            MinimizeBox = false;
            MaximizeBox = false;

            // Anchored on all four sides, the box stretches when the form is resized, while the
            // Close button, anchored bottom-right, follows the corner.
            TextBox txtMessages = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Location = new Point(12, 12),
                Size = new Size(496, 262),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Text = Section("Limitations", Limitations) + Section("Update messages", PKUpdateMessages) + Section("Error", ErrorMessage)
            };
            Button butClose = new Button
            {
                Text = "Close",
                DialogResult = DialogResult.OK,
                Location = new Point(428, 284),
                Size = new Size(80, 25),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            Controls.Add(txtMessages);
            Controls.Add(butClose);
            AcceptButton = butClose;
            CancelButton = butClose;
        }

        private static string Section(string Heading, string Text)
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            // Line endings are normalized in two steps, so "a\r\nb\nc" ends up with one
            // Environment.NewLine per break rather than a doubled carriage return. A blank line
            // follows each section.
            return Heading + ":" + Environment.NewLine + Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine) + Environment.NewLine + Environment.NewLine;
        }
    }
}
