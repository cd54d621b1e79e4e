using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.AutoloaderLib;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ClientApplication.Helpers;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.VersionInfo;
using ZALDETIA.UpdatePK;

namespace ZALDETIA.ParadigmPlus.ClientApplication
{
    /// <summary>
    /// The main window's state and the members its menu and quote handling call.
    /// </summary>
    public partial class Form1
    {
        /// <summary>Most quote tabs open at once.</summary>
        private const int MAX_OPEN_QUOTES = 20;

        private readonly AProgrammingPoints m_oProgrammingPoints;
        /// <summary>The open quotes by quote ID.</summary>
        private readonly Dictionary<Guid, CurrentQuote> m_oCQ = new Dictionary<Guid, CurrentQuote>();
        /// <summary>Loads the quote controls while the new quote form shows.</summary>
        private Thread m_oPreLoadDisplayQuote = new Thread(() => { });
        /// <summary>True once this session found the newest catalogue versions installed.</summary>
        private bool m_bLatestPKVersionIsValid;
        private ZALDETIA.IDataAccess.IDataAccess oDataAccess;

        public Form1(clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints)
        {
            this.AppObject = AppObject;
            this.m_oProgrammingPoints = ProgrammingPoints;
            InitializeComponent();
            this.Text = AppObject.AppConfig.ApplicationName;
            if (AppObject.AppConfig.ApplicationIconActual != null)
            {
                this.Icon = AppObject.AppConfig.ApplicationIconActual;
            }
            this.statusUser.Text = AppObject.User.UserName + (AppObject.User.LocalMode ? " (offline)" : string.Empty);
            this.oDataAccess = AppObject.DataAccess;
            this.projectControl1.Initialize(AppObject, this.m_oQuoteControl);
            this.m_oQuoteControl.ProgrammingPoints = ProgrammingPoints;
            this.toolBarButtonCustomIntegration.Visible = ProgrammingPoints.CustomIntegrationButtonVisible(AppObject);
            this.toolBarButtonCustomIntegration.Image = ProgrammingPoints.CustomIntegrationButtonImage(AppObject);
            UpdateCustomIntegrationButton(null);
            // the title and the customisation's button follow the quote in front when another tab is picked
            this.m_oQuoteControl.SelectedQuoteChanged += (s, e) => Form_UpdateTheWorld(this.m_oQuoteControl.SelectedQuote);
        }

        /// <summary>The customisation's button takes its caption, tool tip and state for the quote in front.</summary>
        private void UpdateCustomIntegrationButton(clsQuotation Quote)
        {
            // off while the hooks answer, so a hook that fails leaves no state of the quote before
            this.toolBarButtonCustomIntegration.Enabled = false;
            this.toolBarButtonCustomIntegration.Text = m_oProgrammingPoints.CustomIntegrationButtonCaption(AppObject, Quote);
            this.toolBarButtonCustomIntegration.ToolTipText = m_oProgrammingPoints.CustomIntegrationButtonToolTip(AppObject, Quote);
            this.toolBarButtonCustomIntegration.Enabled = m_oProgrammingPoints.CustomIntegrationButtonEnabled(AppObject, Quote);
        }

        /// <summary>Runs the customisation's integration on the quote in front (e.g. SKU quick order entry).</summary>
        private void toolBarButtonCustomIntegration_Click(object sender, EventArgs e)
        {
            clsQuotation oQuote = m_oQuoteControl.SelectedQuote;
            if (oQuote == null)
                return;
            RunCustomIntegrationData oData = new RunCustomIntegrationData(AppObject, oQuote);
            m_oProgrammingPoints.RunCustomIntegration(oData);
            if (oData.QuoteDirtyStatus != null)
                oQuote.OnSetQuoteDirty(true, oQuote);
            Form_UpdateTheWorld(oQuote);
        }

        /// <summary>The open quotes' projects pane.</summary>
        public ZALDETIA.ParadigmPlus.ClientApplication.UserControls.ProjectControl ProjectControl
        {
            get { return this.projectControl1; }
        }

        /// <summary>The quote tabs.</summary>
        public ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl QuoteControl
        {
            get { return this.m_oQuoteControl; }
        }

        /// <summary>While the quote-open progress dialog shows, the window keeps it in front.</summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            this.SizeChanged -= Form1_SizeChanged;
            toolBarButtonNewQuote.Enabled = true;
        }

        /// <summary>Shows the quote in front in the title and status bar.</summary>
        private void Form_UpdateTheWorld(clsQuotation Quote)
        {
            this.Text = AppObject.AppConfig.ApplicationName + (Quote == null ? string.Empty : " - " + Quote.ProjectName + " / " + Quote.QuotationName);
            this.toolBarButtonNewQuote.Enabled = true;
            UpdateCustomIntegrationButton(Quote);
        }

        /// <summary>Full search of the stored quotes; the quotes picked open in tabs.</summary>
        private void FindQuote()
        {
            using (FormFindQuote frmFind = new FormFindQuote(AppObject, this.Icon))
            {
                if (frmFind.ShowDialog(this) == DialogResult.OK && CanOpenQuote())
                {
                    projectControl1.FindQuote(frmFind.SelectedQuotes, false, false, false);
                    Form_UpdateTheWorld(m_oQuoteControl.SelectedQuote);
                }
            }
        }

        /// <summary>Quick search of the stored quotes; the quote picked opens in a tab.</summary>
        private void QuickFindQuote()
        {
            using (FormQuickFind frmQuick = new FormQuickFind(AppObject, this.Icon))
            {
                if (frmQuick.ShowDialog(this) == DialogResult.OK && CanOpenQuote())
                {
                    QuoteArchiveBaseList oQuotes = new QuoteArchiveBaseList();
                    oQuotes.Add(frmQuick.SelectedQuote);
                    projectControl1.FindQuote(oQuotes, false, false, false);
                    Form_UpdateTheWorld(m_oQuoteControl.SelectedQuote);
                }
            }
        }

        /// <summary>False (with a message) when the most quote tabs are already open.</summary>
        private bool CanOpenQuote()
        {
            if (m_oQuoteControl.Quotes.Count >= MAX_OPEN_QUOTES)
            {
                MessageBox.Show(this, "Close a " + AppObject.AppConfig.SystemNameRetailQuoteSingular + " before opening another (at most " + MAX_OPEN_QUOTES + " are open at once).", this.Text);
                return false;
            }
            return true;
        }

        /// <summary>Starts loading the quote data for the new quote's tab while the new quote form shows.</summary>
        private void PreLoadDisplayQuote()
        {
            if (m_oPreLoadDisplayQuote.ThreadState == ThreadState.Unstarted || !m_oPreLoadDisplayQuote.IsAlive)
            {
                clsApplicationObject oAppObject = this.AppObject;
                m_oPreLoadDisplayQuote = new Thread(() => oAppObject.LocalDataAccess.GetAllConfigurators(true, true)) { IsBackground = true, Name = "PreLoadDisplayQuote" };
                m_oPreLoadDisplayQuote.Start();
            }
        }

        /// <summary>
        /// The catalogue versions (with brands) a quote's lines use; a line counts by the version
        /// of its configurator recorded on the line.
        /// </summary>
        private PKBrandedVersionInfoList BuildUsedPKVersionList(clsQuotation Quote)
        {
            PKBrandedVersionInfoList oList = new PKBrandedVersionInfoList();
            List<ConfiguratorStruct> oConfigurators = AppObject.LocalDataAccess.GetAllConfigurators(false, true);
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                foreach (ConfiguratorStruct oConfigurator in oConfigurators.Where(c => c.ConfiguratorID == oLIM.ConfiguratorVersion))
                {
                    if (!oList.Any(v => v.ConfiguratorType == oConfigurator.ConfiguratorType && v.PKVersion == oConfigurator.PKVersion))
                    {
                        oList.Add(new PKBrandedVersionInfo { ConfiguratorType = oConfigurator.ConfiguratorType, PKVersion = oConfigurator.PKVersion, Brands = AppObject.LocalDataAccess.GetBrandIDs(oConfigurator.ConfiguratorType, oConfigurator.PKVersion) });
                    }
                }
            }
            return oList;
        }

        /// <summary>
        /// The catalogue versions a configurator's version depends on whose files are missing; a
        /// dependency found missing asks for a check again after the download.
        /// </summary>
        private List<PKBrandDependencies> CheckMissingPKDependencies(Guid ConfiguratorID, int PKVersion, ref bool NeedsDependencyRecheck, List<int> BrandIDs, bool RespectUserBrandAccess)
        {
            List<PKBrandDependencies> oMissing = new List<PKBrandDependencies>();
            foreach (PKBrandDependencies oDependency in AppObject.LocalDataAccess.GetPKDependencies(ConfiguratorID, PKVersion))
            {
                CPBrandList oBrands;
                if (!AppObject.LocalDataAccess.PKFolderExists(ConfiguratorID, oDependency.PKVersion, BrandIDs, RespectUserBrandAccess, out oBrands, true))
                {
                    oMissing.Add(oDependency);
                    NeedsDependencyRecheck = true;
                }
            }
            return oMissing;
        }

        /// <summary>
        /// Gets from the update service (the update engine's PK path) the files of each missing
        /// catalogue version of the configurator; without the service, or when it has no files of
        /// a version, the operation fails with the message.
        /// </summary>
        private void FillPKVersionData(PKDownloadInfoList InfoList, Guid ConfiguratorID, ref bool OperationComplete, ref string Message, bool ShowProgress)
        {
            foreach (PKDownloadInfo oInfo in InfoList.Where(i => i.ConfiguratorID == ConfiguratorID && i.Files == null))
            {
                FileStructList oFiles = new FileStructList();
                try
                {
                    if (!AppObject.NetworkIsAvailable)
                    {
                        Message = "The missing catalogue (PK) files cannot be downloaded: the server is not available.";
                    }
                    else if (!PKAutoloader.GetPKUpdateFiles(oInfo.PKNumber, oFiles)
                        && !(PKAutoloader.DoLogin(AppObject.User.UserName, AppObject.User.Password) == DialogResult.OK && PKAutoloader.GetPKUpdateFiles(oInfo.PKNumber, oFiles)))
                    {
                        Message = "The update service has no files of catalogue (PK) version " + oInfo.PKNumber + ".";
                    }
                }
                catch (System.Net.WebException)
                {
                    Message = "The missing catalogue (PK) files cannot be downloaded: the update service is not available.";
                }
                if (oFiles.Count == 0)
                {
                    OperationComplete = false;
                    return;
                }
                oInfo.Files = oFiles;
            }
        }

        /// <summary>The update engine the missing catalogue files are fetched through, signed in with the session's user.</summary>
        private ZALDETIA.Autoloader.Autoloader PKAutoloader
        {
            get
            {
                if (m_oPKAutoloader == null)
                {
                    m_oPKAutoloader = new ZALDETIA.Autoloader.Autoloader(AppObject.AppPath, true);
                    m_oPKAutoloader.UseSession(AppObject.User.SessionCookie == null ? string.Empty : AppObject.User.SessionCookie.SessionID, AppObject.User.UserID, AppObject.User.UserName, AppObject.User.Password);
                }
                return m_oPKAutoloader;
            }
        }
        private ZALDETIA.Autoloader.Autoloader m_oPKAutoloader;

        /// <summary>
        /// Downloads the listed catalogue files through the update engine into the program folder;
        /// true when every listed version (and, when asked, each dependency) is then installed.
        /// </summary>
        private bool DoDownloadPK(clsQuotation Quote, ref CurrentQuote CurrentQuote, PKDownloadInfoList InfoList, bool NeedsDependencyRecheck, bool RespectUserBrandAccess)
        {
            Cursor oCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                foreach (PKDownloadInfo oInfo in InfoList)
                {
                    CPBrandList oBrands;
                    if (oInfo.Files == null || !PKAutoloader.DownloadPKUpdate(oInfo.Files)
                        || ((!oInfo.IsDependency || NeedsDependencyRecheck) && !AppObject.LocalDataAccess.PKFolderExists(oInfo.ConfiguratorID, oInfo.PKNumber, oInfo.Brands, RespectUserBrandAccess, out oBrands, oInfo.IsDependency)))
                    {
                        ZALDETIABox.Show("The catalogue (PK) version " + oInfo.PKNumber + " could not be downloaded.", Strings.PKDownload, MessageBoxButtons.OK);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is System.Net.WebException || ex is IOException)
            {
                ZALDETIABox.Show("The catalogue (PK) download failed: " + ex.Message, Strings.PKDownload, MessageBoxButtons.OK);
                return false;
            }
            finally
            {
                this.Cursor = oCursor;
            }
        }

        /// <summary>The application object of the signed-in session.</summary>
        public clsApplicationObject AppObject { get; private set; }

        private void mnuNewQuote_Click(object sender, EventArgs e)
        {
            Current_NewQuote(Guid.Empty, true);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>The main window closes the program: the programming points hear of it first.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            m_oProgrammingPoints.BeforeApplicationClosing(new BeforeApplicationClosingParam(AppObject));
            base.OnFormClosing(e);
        }

        /// <summary>Tools - Manage Stock Units: the stock units on the server database.</summary>
        private void mnuManageStockUnits_Click(object sender, EventArgs e)
        {
            if (AppObject.RemoteDataAccessSQL == null)
                AppObject.CreateRemoteDataAccessSQL();
            using (ZALDETIA.StockUnitManagement.frmManageStockUnits frmStockUnits = new ZALDETIA.StockUnitManagement.frmManageStockUnits(AppObject))
            {
                frmStockUnits.ShowDialog(this);
            }
        }

        /// <summary>Tools - Backlog Report: the scheduler's backlog from the server database.</summary>
        private void mnuBacklogReport_Click(object sender, EventArgs e)
        {
            ZALDETIA.SchedulerNET.BaseDataAccess oDA = new ZALDETIA.SchedulerNET.BaseDataAccess(new ZALDETIA.SchedulerNET.SchedulerConfiguration { FENMEROConnectionString = AppObject.AppConfig.SQLServerConnectionString });
            using (ZALDETIA.SchedulerNET.FormBacklogReport frmBacklog = new ZALDETIA.SchedulerNET.FormBacklogReport(oDA, this.Icon, AppObject))
            {
                frmBacklog.ShowDialog(this);
            }
        }

        /// <summary>Tools - Export: the export window with the QuickBooks panel.</summary>
        private void mnuExport_Click(object sender, EventArgs e)
        {
            ZALDETIA.ParadigmPlus.ExportManager oExportManager = new ZALDETIA.ParadigmPlus.ExportManager();
            oExportManager.ExportObjects.Add(new ZALDETIA.ParadigmPlus.Export { AppObject = AppObject, DisplayName = "QuickBooks", ObjectType = ZALDETIA.ParadigmPlus.ExportObjectType.Data });
            using (ZALDETIA.ParadigmPlus.FormExportMain frmExport = new ZALDETIA.ParadigmPlus.FormExportMain(this.Icon, oExportManager))
            {
                frmExport.ShowDialog(this);
            }
        }

        /// <summary>Tools - Cash Deposits: the payments of the quote in front; nothing without an open quote.</summary>
        private void mnuCashDeposits_Click(object sender, EventArgs e)
        {
            clsQuotation oQuote = m_oQuoteControl.SelectedQuote;
            if (oQuote == null)
                return;
            using (ZALDETIA.ParadigmPlus.CashDeposits frmDeposits = new ZALDETIA.ParadigmPlus.CashDeposits(this.Icon, oQuote.QuotePayments, AppObject, oQuote))
            {
                if (frmDeposits.ShowDialog(this) == DialogResult.OK)
                    oQuote.OnSetQuoteDirty(true, oQuote);
            }
        }

        /// <summary>Help - About: the versions, with the licence text button.</summary>
        private void mnuAbout_Click(object sender, EventArgs e)
        {
            using (FormAbout frmAbout = new FormAbout())
            {
                ConfiguratorStructList alConfigurators = new ConfiguratorStructList();
                alConfigurators.AddRange(AppObject.LocalDataAccess.GetAllConfigurators(true, true));
                frmAbout.Initialize(AppObject, AppObject.ConfiguratorLatestVersions, alConfigurators, AppObject.User.Manufacturer, AppObject.AppConfig.ApplicationName, null);
                frmAbout.EnableEULAButton();
                frmAbout.Icon = this.Icon;
                frmAbout.ShowDialog(this);
            }
        }
    }
}
