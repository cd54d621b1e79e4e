using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ClientApplication.UserControls
{
    /// <summary>
    /// The projects pane of the main window: each project with its open quotes. Opening found
    /// quotes loads them and gives each a tab.
    /// </summary>
    public class ProjectControl : UserControl
    {
        private readonly TreeView tvProjects = new TreeView { Dock = DockStyle.Fill, Name = "tvProjects", HideSelection = false };
        private clsApplicationObject m_oAppObject;
        private QuoteControl m_oQuoteControl;

        public ProjectControl()
        {
            this.Controls.Add(tvProjects);
            tvProjects.AfterSelect += (s, e) =>
            {
                clsQuotation oQuote = e.Node.Tag as clsQuotation;
                if (oQuote != null && m_oQuoteControl != null)
                    m_oQuoteControl.SelectQuoteTab(oQuote.QuotationID);
            };
        }

        /// <summary>Joins the pane to the session and to the quote tabs it opens quotes in.</summary>
        public void Initialize(clsApplicationObject AppObject, QuoteControl QuoteControl)
        {
            m_oAppObject = AppObject;
            m_oQuoteControl = QuoteControl;
        }

        /// <summary>The names of the projects of the open quotes.</summary>
        public List<string> Projects
        {
            get { return tvProjects.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList(); }
        }

        /// <summary>The open quotes.</summary>
        public List<clsQuotation> OpenQuotes
        {
            get { return tvProjects.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => (clsQuotation)n.Tag).ToList(); }
        }

        public void AddOpenQuote(clsQuotation Quote)
        {
            string sProject = string.IsNullOrEmpty(Quote.ProjectName) ? "(no project)" : Quote.ProjectName;
            TreeNode oProject = tvProjects.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == sProject) ?? tvProjects.Nodes.Add(sProject);
            TreeNode oQuote = oProject.Nodes.Add(Quote.QuotationName);
            oQuote.Tag = Quote;
            oProject.Expand();
        }

        public void RemoveOpenQuote(clsQuotation Quote)
        {
            foreach (TreeNode oProject in tvProjects.Nodes.Cast<TreeNode>().ToList())
            {
                foreach (TreeNode oQuote in oProject.Nodes.Cast<TreeNode>().Where(n => n.Tag == Quote).ToList())
                    oQuote.Remove();
                if (oProject.Nodes.Count == 0)
                    oProject.Remove();
            }
        }

        /// <summary>
        /// Opens the quotes found: one already open is brought to front, any other is loaded from
        /// the quote data, passed to the programming points' BeforeQuoteOpen (which may refuse it),
        /// given its allowed brands and passed to AfterQuoteOpen, and gets a tab.
        /// </summary>
        public void FindQuote(QuoteArchiveBaseList Quotes, bool ImportQuote, bool UseQuoteCache, bool ImportQuoteInfoOnly)
        {
            foreach (QuoteArchiveBase oFound in Quotes)
            {
                clsQuotation oOpen = OpenQuotes.FirstOrDefault(q => q.QuotationID == oFound.QuotationID);
                if (oOpen != null)
                {
                    m_oQuoteControl.SelectQuoteTab(oOpen.QuotationID);
                    continue;
                }
                clsQuotation oQuote = new clsQuotation();
                oQuote.QuotationID = oFound.QuotationID;
                ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints oPoints = m_oQuoteControl.ProgrammingPoints;
                if (m_oAppObject.DataAccess.LoadQuote(ref oQuote) && (oPoints == null || oPoints.BeforeQuoteOpen(oQuote, m_oAppObject)))
                {
                    // as a new quote, an opened one carries the brands the user's brand filter allows
                    ZALDETIA.HelperClasses.QuoteServiceOrderHelper.ApplyBrandFiltering(m_oAppObject, oQuote);
                    if (oPoints != null)
                        oPoints.AfterQuoteOpen(oQuote, m_oAppObject);
                    AddOpenQuote(oQuote);
                    m_oQuoteControl.AddQuoteTab(oQuote, m_oAppObject.Clone(), false, m_oAppObject.DataAccess.GetUserClientSecurity(oQuote.ClientID), false, null);
                }
            }
        }
    }
}
