/*
 * Shows a fixed-size dialog that summarizes one error and lets the user copy, save or print it.
 * The error comes either from a live exception or from an XML error text. Every constructor runs
 * the designer setup, attaches the help file, then calls an Initialize overload. That overload
 * finds the library's directory, builds ErrorConfig and ErrorInformation, and passes the result to
 * GeneralInformationControl. Copy, Save, Print and the close-time record all read the
 * serialization of that one ErrorInformation object. Closing the form writes an encrypted copy
 * under BaseCampFiles whenever UserID is set.
 */
namespace ZALDETIA.Errorhandler
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using System.Drawing.Printing;
	using System.Resources;

	using ReportPrinting;

    using Microsoft.Win32;

    using ZALDETIA.CommonLibrary;
	using ZALDETIA.CommonLibrary.PerformanceData;

	/// <summary>
	/// Description: Highest level Error Handling class that greets external applications
	/// a User Interface in which they can send exceptions in which the details of the exceptions
	/// will be displayed using tabs.
	/// </summary>
	public class ErrorHandler : System.Windows.Forms.Form
	{
        #region " Data Members"
        /// <summary>
        /// Created in each constructor after InitializeComponent rather than by the designer, so
        /// the help settings are applied to a form whose controls already exist.
        /// </summary>
        private System.Windows.Forms.HelpProvider hpHelpProvider;
        private const string HELP_FILE_NAME = "BrabeRen.chm";
        private const string HELP_FILE_TOPIC = "BrabeRen/Intro_to_BrabeRen/Introduction_to_BrabeRen.htm";
        private string m_sAppPath;
		/// <summary>
		/// Set only by the dump constructor, and before Initialize, because ErrorInformation
		/// receives it when it is built; the other constructors leave it null.
		/// </summary>
		private object[] m_oObjects;
		private ErrorConfig m_oErrorConfig;
		private ErrorInformation m_oErrorInformation;
		/// <summary>
		/// These three stay empty unless the four-argument constructor is used; they are passed,
		/// followed by true, to the connectivity test type's constructor.
		/// </summary>
		private string m_sFENMEROUsername = string.Empty;
		private string m_sFENMEROPassword = string.Empty;
		private string m_sFENMEROApplicationName = string.Empty;

		/// <summary>
		///  Sets the UserID -- this is used to Save Error Information to local
		//   Base Camp
		/// </summary>
		public static Guid UserID { get; set; } = Guid.Empty;
		
		private const int m_iDefaultWidth = 72;
        #endregion
        #region " Windows Form Designer supported code "
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Button butPrint;
		private System.Windows.Forms.Button butCopy;
		private System.Windows.Forms.Button butSave;
		private System.Windows.Forms.PrintDialog myPrintDialog;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
        private System.Windows.Forms.LinkLabel lnkFENMEROConnectivityTests;
		private System.Windows.Forms.FlowLayoutPanel flpnlButtons;
        private SplitContainer spnlBottom;
        private GeneralInformationControl generalInformationControl1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        #region " Constructors"
        /// <summary>
        /// Assembly.GetCallingAssembly is evaluated here, in the public constructor, so it names
        /// the assembly of the code that created the form rather than this library;
        /// ErrorInformation.Initialize receives it.
        /// </summary>
        public ErrorHandler(System.Exception err)
		{
			// InitializeComponent must come first, because DisplayData reaches
			// generalInformationControl1 and the link label, which exist only after it.
			this.InitializeComponent();

            hpHelpProvider = new HelpProvider();
			this.HelpButton = true;

			hpHelpProvider.HelpNamespace = ErrorHandler.HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, ErrorHandler.HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);

            Initialize(err, Assembly.GetCallingAssembly());
		}

		public ErrorHandler(System.Drawing.Icon icon, System.Exception err)
		{
			this.InitializeComponent();

            hpHelpProvider = new HelpProvider();
			this.HelpButton = true;

			hpHelpProvider.HelpNamespace = ErrorHandler.HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, ErrorHandler.HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);
		
			// A null icon keeps the icon applied from the form's resources.
			if(icon != null) 
				this.Icon = icon;
			
			Initialize(err, Assembly.GetCallingAssembly());
		}

        
		public ErrorHandler(System.Drawing.Icon icon, System.Exception err, object[] dump)
		{
			this.InitializeComponent();

            hpHelpProvider = new HelpProvider();
			this.HelpButton = true;

			hpHelpProvider.HelpNamespace = ErrorHandler.HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, ErrorHandler.HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);
		

			if(icon != null) 
				this.Icon = icon;

			m_oObjects = dump;

			Initialize(err, Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// This path writes nothing to Error.log, passes no calling assembly, and its Initialize
		/// has no try/catch, so a failure there reaches the code constructing the form.
		/// </summary>
		public ErrorHandler(System.Drawing.Icon icon, string XMLError)
		{
			this.InitializeComponent();

            hpHelpProvider = new HelpProvider();
			this.HelpButton = true;

			hpHelpProvider.HelpNamespace = ErrorHandler.HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, ErrorHandler.HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);
		
			if(icon != null) this.Icon = icon;

            Initialize(XMLError);
		}

        /// <summary>
        /// The report is already built when these fields are set; they are
        /// only read when the connectivity link is clicked.
        /// </summary>
        public ErrorHandler(System.Exception err, string fenmeroApplicationName, string fenmeroUsername, string fenmeroPassword)
        {
            this.InitializeComponent();

            hpHelpProvider = new HelpProvider();
            this.HelpButton = true;

            hpHelpProvider.HelpNamespace = ErrorHandler.HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, ErrorHandler.HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);

            // The credentials are assigned after Initialize; nothing during report building reads
            // them.
            Initialize(err, Assembly.GetCallingAssembly());

            this.m_sFENMEROApplicationName = fenmeroApplicationName;
            this.m_sFENMEROUsername = fenmeroUsername;
            this.m_sFENMEROPassword = fenmeroPassword;
        }
        #endregion
        #region " Methods"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the report from an XML error text instead of an exception; m_oObjects is always
		/// null here, since no XML constructor sets it.
		/// </summary>
		private void Initialize(string XMLError)
		{
			m_sAppPath = GetAppPath();
			m_oErrorConfig = new ErrorConfig();

			m_oErrorInformation = new ErrorInformation(m_oErrorConfig, m_oObjects, m_sAppPath);
			
			m_oErrorInformation.Initialize(XMLError);

			DisplayData();
		}

		/// <summary>
		/// Logging runs before ErrorConfig is created, so the log entry is written even if building
		/// or showing the report later throws. A failure shows message, source and stack trace run
		/// together, and leaves the form partly filled.
		/// </summary>
		private void Initialize(System.Exception err, Assembly Parent)
		{
			try
			{
					m_sAppPath = GetAppPath();

					ErrorLogging.WriteToErrorLog(err, m_sAppPath);

					m_oErrorConfig = new ErrorConfig();

					m_oErrorInformation = new ErrorInformation(m_oErrorConfig, m_oObjects, m_sAppPath);
			
					m_oErrorInformation.Initialize(err, Parent);

					DisplayData();
				
			}
			catch(Exception e)
			{
				MessageBox.Show(this, e.Message + e.Source + e.StackTrace);
			}
		}

		/// <summary>
		/// Hiding the link when the test DLL is absent means the link handler is reachable only
		/// when the file existed at display time.
		/// </summary>
		private void DisplayData()
		{			
            generalInformationControl1.Initialize(m_oErrorInformation);

			// Looks in the same directory that GetAppPath returns, which is the directory of this
			// library's assembly.
			if(!System.IO.File.Exists(m_sAppPath + "\\FENMEROConnectivityTests.dll"))
				lnkFENMEROConnectivityTests.Visible = false;
		}
		#endregion

		#region " Designer Generated Code"
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorHandler));
			this.flpnlButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.butSave = new System.Windows.Forms.Button();
			this.butCopy = new System.Windows.Forms.Button();
			this.butPrint = new System.Windows.Forms.Button();
			this.lnkFENMEROConnectivityTests = new System.Windows.Forms.LinkLabel();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.myPrintDialog = new System.Windows.Forms.PrintDialog();
			this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			this.spnlBottom = new System.Windows.Forms.SplitContainer();
			this.generalInformationControl1 = new GeneralInformationControl();
			this.flpnlButtons.SuspendLayout();
			this.pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spnlBottom)).BeginInit();
			this.spnlBottom.Panel1.SuspendLayout();
			this.spnlBottom.Panel2.SuspendLayout();
			this.spnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// flpnlButtons
			// 
			this.flpnlButtons.Controls.Add(this.butSave);
			this.flpnlButtons.Controls.Add(this.butCopy);
			this.flpnlButtons.Controls.Add(this.butPrint);
			resources.ApplyResources(this.flpnlButtons, "flpnlButtons");
			this.flpnlButtons.Name = "flpnlButtons";
			// 
			// butSave
			// 
			resources.ApplyResources(this.butSave, "butSave");
			this.butSave.Name = "butSave";
			this.butSave.Click += new System.EventHandler(this.butSave_Click);
			// 
			// butCopy
			// 
			resources.ApplyResources(this.butCopy, "butCopy");
			this.butCopy.Name = "butCopy";
			this.butCopy.Click += new System.EventHandler(this.butCopy_Click);
			// 
			// butPrint
			// 
			resources.ApplyResources(this.butPrint, "butPrint");
			this.butPrint.Name = "butPrint";
			this.butPrint.Click += new System.EventHandler(this.butPrint_Click);
			// 
			// lnkFENMEROConnectivityTests
			// 
			resources.ApplyResources(this.lnkFENMEROConnectivityTests, "lnkFENMEROConnectivityTests");
			this.lnkFENMEROConnectivityTests.Name = "lnkFENMEROConnectivityTests";
			this.lnkFENMEROConnectivityTests.TabStop = true;
			this.lnkFENMEROConnectivityTests.Click += new System.EventHandler(this.lnkFENMEROConnectivityTests_Click);
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.generalInformationControl1);
			resources.ApplyResources(this.pnlMain, "pnlMain");
			this.pnlMain.Name = "pnlMain";
			// 
			// printPreviewDialog1
			// 
			resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
			this.printPreviewDialog1.Name = "printPreviewDialog1";
			// 
			// spnlBottom
			// 
			resources.ApplyResources(this.spnlBottom, "spnlBottom");
			this.spnlBottom.Name = "spnlBottom";
			// 
			// spnlBottom.Panel1
			// 
			this.spnlBottom.Panel1.Controls.Add(this.lnkFENMEROConnectivityTests);
			// 
			// spnlBottom.Panel2
			// 
			this.spnlBottom.Panel2.Controls.Add(this.flpnlButtons);
			// 
			// generalInformationControl1
			// 
			resources.ApplyResources(this.generalInformationControl1, "generalInformationControl1");
			this.generalInformationControl1.Name = "generalInformationControl1";
			// 
			// ErrorHandler
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.spnlBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "ErrorHandler";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ErrorHandler_FormClosed);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ErrorHandler_Layout);
			this.flpnlButtons.ResumeLayout(false);
			this.flpnlButtons.PerformLayout();
			this.pnlMain.ResumeLayout(false);
			this.spnlBottom.Panel1.ResumeLayout(false);
			this.spnlBottom.Panel1.PerformLayout();
			this.spnlBottom.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spnlBottom)).EndInit();
			this.spnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region " Events"
		/// <summary>
		/// Passing true to SetDataObject keeps the text on the clipboard after the application
		/// exits.
		/// </summary>
		private void butCopy_Click(object sender, System.EventArgs e)
		{
			Clipboard.SetDataObject(m_oErrorInformation.GetSerialization(), true);
		}

        /// <summary>
        /// Writes the same serialization that Copy places on the clipboard; the dialog proposes
        /// error.xml and asks before overwriting.
        /// </summary>
        private void butSave_Click(object sender, System.EventArgs e)
        {
            using (System.Windows.Forms.SaveFileDialog SaveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                SaveFileDialog.InitialDirectory = ".";
                SaveFileDialog.Filter = "XML files (*.XML)|*.XML";
                SaveFileDialog.FilterIndex = 1;
                SaveFileDialog.OverwritePrompt = true;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes, so the relative "." start folder is not shifted by the user's browsing.
                SaveFileDialog.RestoreDirectory = true;
                SaveFileDialog.FileName = "error.xml";

                if (SaveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    CommonFunctions.WriteFile(SaveFileDialog.FileName, m_oErrorInformation.GetSerialization());
                }
            }
        }

		/// <summary>
		/// ReportCreator lays out the pages from the ErrorInformation; the document prints only if
		/// the user confirms the print dialog.
		/// </summary>
		private void butPrint_Click(object sender, System.EventArgs e)
		{
			ReportCreator oReportCreator = new ReportCreator(m_oErrorInformation);
			ReportPrinting.ReportDocument oReportDocument = new ReportDocument();
			oReportDocument.ReportMaker = oReportCreator;

			myPrintDialog.Document = oReportDocument;

			if(myPrintDialog.ShowDialog() == DialogResult.OK)
			{
				oReportDocument.Print();
			}
		}

		/// <summary>
		/// Shows the same message, source and stack trace text as the Initialize failure path.
		/// </summary>
		private void OnThreadException(object sender,  ThreadExceptionEventArgs e)
		{
			MessageBox.Show(this, e.Exception.Message + e.Exception.Source + e.Exception.StackTrace);			
		}	
		
		/// <summary>
		/// Loads the test assembly from the app directory and creates the named type with
		/// (application name, username, password, true). It then calls
		/// RunAllTests(Action&lt;bool&gt;, Action&lt;int[]&gt;) by reflection, passing null for the
		/// first callback and SaveConnectivityTestData for the second. A missing file, type or
		/// method ends in the catch, which shows a message box.
		/// </summary>
		private void lnkFENMEROConnectivityTests_Click(object sender, System.EventArgs e)
		{
			try 
			{
				Assembly assembly = Assembly.LoadFile(m_sAppPath + @"\FENMEROConnectivityTests.dll");
				object connectivityTests = assembly.CreateInstance("ZALDETIA.FENMEROConnectivityTests.FENMEROConnectivityTests", false, BindingFlags.CreateInstance, null, new object[] {this.m_sFENMEROApplicationName, this.m_sFENMEROUsername, this.m_sFENMEROPassword, true}, null, null);

				MethodInfo method = typeof(ErrorHandler).GetMethod("SaveConnectivityTestData", BindingFlags.NonPublic | BindingFlags.Instance);
				// The delegate type is taken from a throwaway Action<int[]>, so the delegate
				// matches the second parameter type that RunAllTests is looked up with.
				Delegate dele = Delegate.CreateDelegate((new Action<int[]>(SaveConnectivityTestData)).GetType(), this, method);

				connectivityTests.GetType().GetMethod("RunAllTests", new Type[] { typeof(Action<bool>), typeof(Action<int[]>) }).Invoke(connectivityTests, new object[] { null, dele });
			} 
			catch(Exception ex) 
			{
				MessageBox.Show("Unable to launch the tests." + Environment.NewLine + ex.Message, "FENMERO Connectivity Tests");
			}
		}

		/// <summary>
		/// Records one performance entry per code, casting each int to OperationType. For {3, 5},
		/// InsertPerformanceRecordOperationTotals runs twice, with (OperationType)3 and then
		/// (OperationType)5. Nothing happens when the performance object or the array is null.
		/// </summary>
		private void SaveConnectivityTestData(int[] errorCodes)
		{
			if(AddPerformanceDataStatic.AddPerformanceDataObject != null && errorCodes != null)
			{
				for(int i = 0; i < errorCodes.Length; i++)
				{
					OperationType operationType = (OperationType)errorCodes[i];
					AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals(operationType, true, ConfiguratorTypes.GetAll, null, false, string.Empty);
				}
			}
		}

        /// <summary>
        /// Does nothing while UserID is Guid.Empty. Otherwise it ensures
        /// BaseCampFiles\&lt;UserID&gt;\Errors exists under the app directory, creating each
        /// missing level as hidden. It then writes the encrypted serialization to a new file and
        /// applies file security. Every exception is swallowed, so a failure to save never disturbs
        /// the form closing.
        /// </summary>
        public void SaveErrorRecord()
        {
            try
            {
                Guid userID = ErrorHandler.UserID;
                if (userID != Guid.Empty)
                {
                    string basePath = Path.Combine(m_sAppPath, "BaseCampFiles");
                    if (!System.IO.Directory.Exists(basePath))
                    {
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(basePath);
                        di.Create();
                        // The hidden attribute is set after Create, so it applies only to folders
                        // created here; folders that already exist keep their attributes.
                        di.Attributes = System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory;
                    }
                    basePath = Path.Combine(basePath, userID.ToString());
                    if (!System.IO.Directory.Exists(basePath))
                    {
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(basePath);
                        di.Create();
                        di.Attributes = System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory;
                    }
                    basePath = Path.Combine(basePath, "Errors");
                    if (!System.IO.Directory.Exists(basePath))
                    {
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(basePath);
                        di.Create();
                        di.Attributes = System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory;
                    }
                    // Checked again in case creation did not leave the folder in place; without it
                    // the file is not written.
                    if (System.IO.Directory.Exists(basePath))
                    {
                        // The new GUID makes each file name unique; the invariant-culture date
                        // suffix is always eight digits, month, day then year.
                        var fileName = Guid.NewGuid().ToString() + "_" + DateTime.Now.ToString("MMddyyyy", System.Globalization.CultureInfo.InvariantCulture);
                        fileName = Path.Combine(basePath, fileName);
                        var checkSumEncryption = new BaseCampEncryption();
                        // GetSerialization(true) is used here, while Copy and Save use the
                        // parameterless call.
                        var encryptedContents = checkSumEncryption.Encrypt(m_oErrorInformation.GetSerialization(true));
                        
                        // Create the Binary Writer
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Open(fileName, System.IO.FileMode.Create));

                        // Writes the contents to the file
                        bw.Write(encryptedContents);

                        // Closes the File Stream
                        bw.Close();

                        BaseCampSharedFunctions.SetFileSecurity(fileName);
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Runs on every close, whichever constructor built the form, including the XML path.
		/// </summary>
		private void ErrorHandler_FormClosed(object sender, FormClosedEventArgs e)
		{
            SaveErrorRecord();
		}

		/// <summary>
		/// Adjusts the size of the buttons on the error handler to accommodate the different sizes of the 
		/// Spanish text.  Basically it removes any whitespace from the end of the text to chop off any extra
		/// space that can make the English and Spanish text different sizes.
		/// </summary>

		private void AdjustButtonsLayout()
		{
			// Runs on every Layout event of the form; after the first pass the texts are already
			// trimmed, so later calls assign equal strings.
			butPrint.Text = butPrint.Text.Trim();
			butCopy.Text  = butCopy.Text.Trim();
			butSave.Text  = butSave.Text.Trim();
		}

		#endregion

		/// <summary>
		/// Gets the location of the fenmero application file
		/// </summary>
		/// <returns></returns>
		internal static string GetAppPath()
		{
			// Returns the directory of the assembly that contains ErrorHandler, which may differ
			// from the host executable's folder; the log, the test DLL and BaseCampFiles are all
			// resolved from it.
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		private void ErrorHandler_Layout(object sender, LayoutEventArgs e)
		{
			AdjustButtonsLayout();
		}
	}
}
