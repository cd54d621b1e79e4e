/*
 * Shows a dialog with one tab per special-order line item, each holding a SpecialOrderControl
 * whose text becomes that item's special order instructions. After construction, Initialize must
 * be called to build the tabs from standard line items and, when the config allows, their child
 * lines. Each control carries its item's LineItemID in Tag. OK checks that no tab is blank, then
 * writes each tab's text back to the item with that ID. The drawing button reads a DXF file and
 * attaches the converted drawing to top-level special-order items.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.DrawDXF;
using ZALDETIA.Controls.RenderControl.Primes;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.IO;

namespace ZALDETIA.ParadigmPlus
{
	/// <summary>
	/// Form for entering special order instructions for line items.
	/// </summary>
	public class FormSpecialOrder : System.Windows.Forms.Form
	{
        private HelpProvider hpHelpProvider;
        /// <summary>
        /// Compiled help file and topic shown when help is requested on this form.
        /// </summary>
        private const string HELP_FILE_NAME = "BrabeRen.chm";
        private const string HELP_FILE_TOPIC = "BrabeRen/Intro_to_BrabeRen/Introduction_to_BrabeRen.htm";

		/// <summary>
		/// Line-item master the tabs are built from and saved back to; it is enumerated directly in
		/// Initialize and through its LineItems elsewhere.
		/// </summary>
		ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster oLM;
        private ParadigmPlusAppConfig m_oPPAppConfig;

		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.Label lblInstructions;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.Button btnDrawing;
        private TabControl tcMain;
        private PictureBox pbSpecialDrawing;

        /// <summary>
        /// Icon shown in pbSpecialDrawing once a drawing exists; loaded only when custom drawings
        /// are allowed, otherwise it stays null.
        /// </summary>
        private Image m_imgHaveSpecialDrawing;
        /// <summary>
        /// Images folder derived from the assembly location in Initialize.
        /// </summary>
        string m_sRootDir;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="icon">Form icon.</param>
        public FormSpecialOrder(System.Drawing.Icon icon, ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LM, ParadigmPlusAppConfig PPAppConfig)
        {
            // Designer controls must exist before the help settings and fields below are applied
            // to the form.
            InitializeComponent();

            hpHelpProvider = new System.Windows.Forms.HelpProvider();

            this.HelpButton = true;

            hpHelpProvider.HelpNamespace = FormSpecialOrder.HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, FormSpecialOrder.HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);

            this.m_oPPAppConfig = PPAppConfig;
            this.Icon = icon;
            this.oLM = LM;

        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region " Button Handlers  "

        /// <summary>
        /// OK does not close the form itself; SaveData sets DialogResult only after validation
        /// passes, so a blank tab keeps the dialog open.
        /// </summary>
        private void butOK_Click(object sender, System.EventArgs e)
		{
            this.SaveData();
 		}

        /// <summary>
        /// For each tab, scans top-level items until one has the tab's ID and stores the text
        /// there; every non-matching item met before that is passed to the child overload, which
        /// validates again and searches that item's children the same way.
        /// </summary>
        private void SaveData()
        {
            if (this.EditData())
            {
                foreach (TabPage tabPage in this.tcMain.TabPages)
                {
                    SpecialOrderControl soc = (SpecialOrderControl)tabPage.Controls[0];
                    foreach (clsLineItem LI in this.oLM.LineItems)
                    {
                        // Tag holds the boxed LineItemID set in AddTab.
                        if (LI.LineItemID == (Guid)soc.Tag)
                        {
                            LI.SpecialOrderChangesDocument = soc.Document;
                            break;
                        }
                        else
                        {
                            this.SaveData(LI);
                        }
                    }
                }
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Child-level counterpart of SaveData, recursing down the LineItems tree with the same
        /// match-or-descend walk.
        /// </summary>
        private void SaveData(clsLineItem LI)
        {
            if (this.EditData())
            {
                foreach (TabPage tabPage in this.tcMain.TabPages)
                {
                    SpecialOrderControl soc = (SpecialOrderControl)tabPage.Controls[0];
                    // The cast requires LineItems to be a List<clsLineItem> at run time; any other
                    // type throws InvalidCastException.
                    foreach (clsLineItem childLI in ((List<clsLineItem>)LI.LineItems))
                    {
                        if (childLI.LineItemID == (Guid)soc.Tag)
                        {
                            childLI.SpecialOrderChangesDocument = soc.Document;
                            break;
                        }
                        else
                        {
                            this.SaveData(childLI);
                        }
                    }
                }
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns false at the first tab whose text is empty or only whitespace, after one
        /// message; true when every tab has text or there are no tabs.
        /// </summary>
        private bool EditData()
        {
            bool theReturn = true;
            foreach (TabPage tabPage in this.tcMain.TabPages)
            {
                //Validate the document
                if (((SpecialOrderControl)tabPage.Controls[0]).Document.Trim().Length == 0)
                {
                    ZALDETIABox.Show(Strings.InstructionsAreRequired, Strings.Error);
                    theReturn = false;
                    break;
                }
            }
            return theReturn;
        }
		#endregion

        #region " Methods - Public "
        /// <summary>
        /// Intialize the Form
        /// </summary>
        public void Initialize()
        {
            // Takes the assembly's folder, then three more parents, and appends Images. For
            // example, C:\A\B\C\D\x.dll gives C:\A\Images\. A path with too few separators makes
            // Substring throw.
            string sAssemblyPath = typeof(FormSpecialOrder).Assembly.Location;
            this.m_sRootDir = sAssemblyPath.Substring(0, sAssemblyPath.LastIndexOf(Path.DirectorySeparatorChar));
            this.m_sRootDir = this.m_sRootDir.Substring(0, this.m_sRootDir.LastIndexOf(Path.DirectorySeparatorChar));
            this.m_sRootDir = this.m_sRootDir.Substring(0, this.m_sRootDir.LastIndexOf(Path.DirectorySeparatorChar));
            this.m_sRootDir = this.m_sRootDir.Substring(0, this.m_sRootDir.LastIndexOf(Path.DirectorySeparatorChar));
            this.m_sRootDir += Path.DirectorySeparatorChar + "Images" + Path.DirectorySeparatorChar;

            // With custom drawings disabled, the drawing button and indicator are hidden and no
            // icon is loaded.
            if (this.m_oPPAppConfig.AllowCustomSpecialOrderDrawings == false)
            {
                this.btnDrawing.Visible = false;
                this.pbSpecialDrawing.Visible = false;
            }
            else
            {
                this.m_imgHaveSpecialDrawing = Image.FromFile(this.m_sRootDir + "XPOverride.ico");
            }

            // If any item in the master already has a drawing, the indicator shows the icon at
            // once.
            foreach (clsLineItem LI in this.oLM)
            {
                if (LI.SpecialUnitDrawingSet)
                {
                    this.pbSpecialDrawing.Image = this.m_imgHaveSpecialDrawing;
                    break;
                }
            }

            foreach (clsLineItem LI in this.oLM.LineItems)
            {
                // Only standard, numbered items flagged as special order get a tab; their children
                // are scanned only when the config enables child-line comments.
                if (LI.ConfiguratorType == ConfiguratorTypes.Standard && LI.Number != 0 && LI.SpecialOrderUnit)
                {
                    this.AddTab(LI, null);
                    if (this.m_oPPAppConfig.SetSpecialOrderCommentsOnLineItemChildLines && LI.LineItems.Count > 0)
                    {
                        this.Initialize(LI);
                    }
                }
                else if (LI.ConfiguratorType == ConfiguratorTypes.Standard && LI.Number == 0)
                {
                    // A standard item numbered 0 gets no tab, but its children are still scanned
                    // for special-order lines.
                    this.Initialize(LI);
                }
            }
        }


        /// <summary>
        /// Applies the same tab rule to one parent's children, recursing while the config allows
        /// child lines.
        /// </summary>
        private void Initialize(clsLineItem parentLineItem)
        {
            foreach (clsLineItem LI in ((List<clsLineItem>)parentLineItem.LineItems))
            {
                if (LI.ConfiguratorType == ConfiguratorTypes.Standard && LI.Number != 0 && LI.SpecialOrderUnit)
                {
                    this.AddTab(LI, parentLineItem);
                    if (this.m_oPPAppConfig.SetSpecialOrderCommentsOnLineItemChildLines && LI.LineItems.Count > 0)
                    {
                        this.Initialize(LI);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one tab hosting a SpecialOrderControl preloaded with the item's current
        /// instructions.
        /// </summary>
        private void AddTab(clsLineItem lineItem, clsLineItem parentLineItem)
        {
            TabPage tabPage = new TabPage();
            SpecialOrderControl soc = new SpecialOrderControl();

            this.tcMain.SuspendLayout();
            tabPage.SuspendLayout();
            this.SuspendLayout();

            // 
            // soc
            // 
            soc.Name = lineItem.Number.ToString();
            soc.Document = lineItem.SpecialOrderChangesDocument;
            // SaveData and EditData read this ID back to find which line item the tab's text
            // belongs to.
            soc.Tag = lineItem.LineItemID;
            soc.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            // Location and Size are overridden by Dock Fill below; the control fills the tab page.
            soc.Location = this.Location;
            soc.Size = this.Size;
            soc.TabIndex = 0;
            soc.Dock = System.Windows.Forms.DockStyle.Fill;
            soc.Visible = true;

            // 
            // tabPage
            //
            string tabPageName = null;
            if (parentLineItem != null && lineItem.Number < 0 && this.m_oPPAppConfig.SetSpecialOrderCommentsOnLineItemChildLines)
            {
                tabPageName = string.Format("Line {0} - {1}", parentLineItem.Number, lineItem.Description);
            }
            else
            {
                tabPageName = string.Format("Line {0}", lineItem.Number);
            }
            // All tab pages share this name; code finds pages by enumeration, not by name.
            tabPage.Name = "tabPage1";
            tabPage.UseVisualStyleBackColor = true;
            tabPage.ImageIndex = -1;
            tabPage.Text = tabPageName;
            tabPage.Controls.Add(soc);
            this.tcMain.TabPages.Add(tabPage);

            // Resumes the layouts suspended above, forcing a layout pass now that the page and
            // control are added.
            this.tcMain.ResumeLayout(true);
            tabPage.ResumeLayout(true);
            this.ResumeLayout(true);
        }
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSpecialOrder));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pbSpecialDrawing = new System.Windows.Forms.PictureBox();
            this.btnDrawing = new System.Windows.Forms.Button();
            this.butOK = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSpecialDrawing)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblInstructions);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // lblInstructions
            // 
            resources.ApplyResources(this.lblInstructions, "lblInstructions");
            this.lblInstructions.Name = "lblInstructions";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tcMain);
            this.pnlMain.Controls.Add(this.pnlBottom);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // tcMain
            // 
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pbSpecialDrawing);
            this.pnlBottom.Controls.Add(this.btnDrawing);
            this.pnlBottom.Controls.Add(this.butOK);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pbSpecialDrawing
            // 
            resources.ApplyResources(this.pbSpecialDrawing, "pbSpecialDrawing");
            this.pbSpecialDrawing.Name = "pbSpecialDrawing";
            this.pbSpecialDrawing.TabStop = false;
            // 
            // btnDrawing
            // 
            resources.ApplyResources(this.btnDrawing, "btnDrawing");
            this.btnDrawing.Name = "btnDrawing";
            this.btnDrawing.UseVisualStyleBackColor = true;
            this.btnDrawing.Click += new System.EventHandler(this.btnDrawing_Click);
            // 
            // butOK
            // 
            resources.ApplyResources(this.butOK, "butOK");
            this.butOK.Name = "butOK";
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // FormSpecialOrder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlTop);
            this.Name = "FormSpecialOrder";
            this.pnlTop.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbSpecialDrawing)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Loads a user-chosen DXF file and stores its converted drawing on every top-level
        /// special-order line item.
        /// </summary>
        private void btnDrawing_Click(object sender, System.EventArgs e)
        {
            string sFilename = "";

            OpenFileDialog fd = new OpenFileDialog();
            fd.CheckFileExists = false;
            fd.InitialDirectory = "C:\\";
            fd.Filter = "DXF files (*.dxf)|*.dxf";
            fd.FilterIndex = 0;
            fd.RestoreDirectory = true;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                sFilename = fd.FileName;
            }

            // If the dialog is cancelled the file name stays empty, FileInfo throws
            // ArgumentException, and the empty catch turns the click into a no-op.
            try
            {
                FileInfo fi = new FileInfo(sFilename);
                if (fi.Exists == true)
                {
                    StreamReader sr = File.OpenText(sFilename);
                    RenderDXF m = new RenderDXF();
                    ArrayList dxfLines = m.RenderDXFDrawing(sr);

                    // A parse that yields null or no entries leaves the line items unchanged.
                    if (dxfLines != null && dxfLines.Count > 0)
                    {
                        foreach (clsLineItem LI in this.oLM.LineItems)
                        {
                            if (LI.SpecialOrderUnit == true)
                            {
                                // Each matching item gets its own conversion of the same parsed
                                // DXF data.
                                LI.SpecialUnitDrawing = (new PrimeConverter()).ConvertPrimeToStream(dxfLines);
                                LI.SpecialUnitDrawingSet = true;
                                this.pbSpecialDrawing.Image = this.m_imgHaveSpecialDrawing;
                            }
                        }
                    }

                    // Reached only when no exception occurs; an exception jumps to the empty catch
                    // before the reader is closed.
                    sr.Close();
                    sr = null;
                }
            }
            catch
            {
            }
        }

	}

}
