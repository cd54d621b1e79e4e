// Stand-in for the ReportPrinting library's ReportDocument: a PrintDocument whose report maker
// adds text that is printed line by line over as many pages as it needs.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace ReportPrinting
{
    public class ReportDocument : PrintDocument
    {
        private readonly List<string> m_lines = new List<string>();
        private int m_next;

        public IReportMaker ReportMaker { get; set; }

        /// <summary>Adds text; each line of it prints on its own line.</summary>
        public void AddText(string text)
        {
            m_lines.AddRange((text ?? string.Empty).Replace("\r\n", "\n").Split('\n'));
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            m_lines.Clear();
            m_next = 0;
            if (ReportMaker != null)
                ReportMaker.MakeDocument(this);
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            using (Font font = new Font(FontFamily.GenericMonospace, 9f))
            {
                float y = e.MarginBounds.Top;
                float h = font.GetHeight(e.Graphics);
                while (m_next < m_lines.Count && y + h <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(m_lines[m_next++], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += h;
                }
            }
            e.HasMorePages = m_next < m_lines.Count;
        }
    }
}
