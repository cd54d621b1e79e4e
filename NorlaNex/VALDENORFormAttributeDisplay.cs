/*
 * Shows a quote's attributes in a grid dialog: one row per attribute display row, five fixed
 * columns, then one column per unique attribute name, with a side grid of settings for column
 * inclusion and consistency checks. The constructor fixes the mode: normal view, approval of
 * inconsistencies (attribute data passed in, not sign-off), or sign-off, where grid row 0 holds
 * one checkbox per attribute column. On Load, LoadXMLThread builds the attribute data if none was
 * passed in, then LoadColumns, LoadGrid and the inconsistency check run in that order. Each
 * settings row is keyed by its column's header text and holds that grid column in Tag;
 * UpdateSettings copies these rows into m_oSettings, which is written to XML on close or accept
 * when dirty. Edit maps the chosen row to a line item master index, raises OnLaunchConfigurator,
 * then clears and reloads everything through Resetdata and the Load handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ApplicationObject;
using System.IO;
using System.Text;

using ZALDETIA.Errorhandler;


using ZALDETIA.GeneralUI;
// the resource namespaces the form reads by their short names
using GeneralUIResources = ZALDETIA.GeneralUI.GeneralUIResources;
using CommonLibraryResources = ZALDETIA.CommonLibraryResources;
using ZALDETIA.ApplicationConfiguration;
using System.Security.Principal;
using System.Linq;
using TenTec.Windows.iGridLib;

namespace NorlaNex
{
    public class VALDENORFormAttributeDisplay : System.Windows.Forms.Form , ZALDETIA.CommonLibrary.IAttributeDisplay
    {
        HelpProvider hpHelpProvider;
        private const string HELP_FILE_NAME = "BrabeRen.chm";
        private const string HELP_FILE_TOPIC = "BrabeRen/The_Quote_Header/Attribute_Display_Form.htm";
        /// <summary>
        /// Passed on to AttributeDisplayData when LoadXMLThread builds the data.
        /// </summary>
        private bool m_bShowNonVisible = true;
        private clsQuotation m_oQuote;
        private clsApplicationObject m_oAppObject;
        /// <summary>
        /// Maps each attribute column name to the iGCol that LoadColumns added for it. LoadGrid
        /// finds each record's cell through it, and LoadSettingsXML uses it to show inconsistent
        /// columns. Resetdata clears it.
        /// </summary>
        private Hashtable m_oalCustomColumns;
        /// <summary>
        /// Either passed to the constructor or built by LoadXMLThread. Resetdata sets it to null so
        /// the next load rebuilds it from the quote.
        /// </summary>
        private AttributeDisplayData m_oAdd;
        /// <summary>
        /// Read from data access in the constructor. LoadXMLThread uses it to build the data, and
        /// SetLineItem uses it to pick how a row is matched to a line item master.
        /// </summary>
        private Guid m_gWindowAndDoorConfiguratorID;
        private bool m_GetAllAttributes;
        private string m_sUserName = "";
        /// <summary>
        /// Set by settings-grid edits and by column reordering. SaveSettingsXML writes the file
        /// only while it is true, and the show-inconsistencies handler uses it to decide whether to
        /// refresh settings first.
        /// </summary>
        private bool m_SettingsDirty;
        /// <summary>
        /// Holds any exception thrown on the worker thread, where it could not reach the UI.
        /// FormAttributeDisplay_Load rethrows it wrapped.
        /// </summary>
        private Exception m_ThreadedException;
        private AttributeDisplayConfig m_oSettings;
        /// <summary>
        /// Names of the columns currently treated as inconsistent. FormAttributeDisplay_Load
        /// recomputes it, and ticking or unticking a consistency check adds or removes a name.
        /// </summary>
        private List<string> m_alInconsistentCols;
        /// <summary>
        /// Stays false for the whole constructor, so CheckedChanged raised by setting
        /// chkShowInconsistencies.Checked there is ignored by its handler.
        /// </summary>
        private bool m_bInitialized = false;
        /// <summary>
        /// When true, attribute columns start hidden (see LoadColumns) and the settings XML is not
        /// read.
        /// </summary>
        private bool m_bApproveInconsistency;
        private bool m_bSharedAppFolderForTerminalServices;
        /// <summary>
        /// True while the Load handler runs, so its own change to chkShowInconsistencies.Checked
        /// does not re-filter columns.
        /// </summary>
        private bool m_bFormLoading;
        private bool ProcessPreferences = false;
        /// <summary>
        /// Yellow background given to columns listed as inconsistent.
        /// </summary>
        private iGCellStyle m_oInconsistentColumnStyle = new iGCellStyle();
        private iGCellStyle m_oNotInconsistentColumnStyle = new iGCellStyle();
        private iGColHdrStyle m_oColumnHeaderStyle = new iGColHdrStyle();
        private iGCellStyle m_oParentRowStyle = new iGCellStyle();
        private iGCellStyle m_oNoAttributeRowStyle = new iGCellStyle();
        private iGCellStyle m_oNormalRowStyle = new iGCellStyle();
        /// <summary>
        /// Created only in sign-off mode, both in the constructor and in Resetdata. It is applied
        /// to the row-0 cell of each attribute column.
        /// </summary>
        private iGCellStyle m_oCheckBoxStyle;
        /// <summary>
        /// Kept so LoadSettingsXML can pin this column at display order 0.
        /// </summary>
        iGCol m_oLineNumberColumn;
        /// <summary>
        /// These three indexes are set by LoadColumns and depend on whether the room column comes
        /// right after the line number.
        /// </summary>
        private int m_iDescriptionColIndex;
        private int m_iRoomColIndex;
        private int m_iUnitTypeColIndex;
        /// <summary>
        /// In this mode grid row 0 is a frozen checkbox row, so grid row n shows attribute row n-1.
        /// </summary>
        private bool m_bSignOffMode;
        /// <summary>
        /// Set in the constructor when any line item in the quote has limitation text. Continue
        /// then opens FormLimitationSignOff.
        /// </summary>
        private bool m_bLimitationsExist;
        private bool m_bUseCancelButton;
        private string m_sDisclaimer;
        /// <summary>
        /// CellClick sets it to the clicked grid row (minus one in sign-off mode). SetLineItem then
        /// overwrites it with a line item master index, or -1 when nothing matches.
        /// </summary>
        private int m_iAttributeDisplayRowIndex = 0;
        private bool m_bAllowEditLineItem;
        /// <summary>
        /// Row heights in row order, followed by the header height as the last entry.
        /// </summary>
        private List<int> m_oHeightList;

        private ZALDETIA.CommonLibrary.LaunchConfigurator m_oLaunchDelegate;

        /// <summary>
        /// Set the delegate method to call when launching the configurator.
        /// </summary>
        /// <param name="oLaunchDelegate">The method to be called when launching the configurator.</param>
        void IAttributeDisplay.SetLaunchConfiguratorHandler(ZALDETIA.CommonLibrary.LaunchConfigurator oLaunchDelegate)
        {
            // Delegate.Combine adds to the existing invocation list, so each call to this method
            // adds one more handler and all of them run on launch.
            m_oLaunchDelegate = (ZALDETIA.CommonLibrary.LaunchConfigurator)Delegate.Combine(this.m_oLaunchDelegate, oLaunchDelegate);
            // The event's delegate is reassigned to wrap the combined list, replacing anything
            // attached to it before.
            this.OnLaunchConfigurator = new LaunchConfigurator(this.m_oLaunchDelegate);
        }

        /// <summary>
        /// Raised directly by btnEdit_Click with the line item master index found by SetLineItem
        /// and the quote.
        /// </summary>
        public event LaunchConfigurator OnLaunchConfigurator;


        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.CheckBox chkShowSettings;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private TenTec.Windows.iGridLib.iGrid iGridAttributes;
        private System.Windows.Forms.CheckBox chkShowInconsistencies;
        private TenTec.Windows.iGridLib.iGrid iGridSettings;
        private TenTec.Windows.iGridLib.iGCellStyle iGrid1DefaultCellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle iGrid1DefaultColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle iGrid1RowTextColCellStyle;
        private TenTec.Windows.iGridLib.iGCellStyle iGridSettingsCol0CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle iGridSettingsCol0ColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle iGridSettingsCol1CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyleDesign iGColHdrStyleDesign1;
        private System.Windows.Forms.Button btnContinue;
        private Label lblMessage;
        private IContainer components;
        private ImageList imageList1;
        private Label lblPreferenceMismatch;
        private PictureBox picPreferenceMismatch;
        private Label lblPreferenceMatches;
        private PictureBox picPreferenceMatches;
        private Button btnSelectAllConsistencies;
        private Panel pnlAcceptButton;
        private Panel pnlExportButton;
        private Panel pnlCloseButton;
        private Panel pnlSelectAllIncon;
        private Panel pnlDisclaimer;
        private Label lblDisclaimer;
        private Panel pnlEdit;
        private Button btnEdit;
        private ToolTip ttpIGridEditLineItem;
        private Panel pnlCustom;
        private CheckBox chkExtraLines;

        /// <summary>
        /// Sets up help, row and column styles, and the mode flags. Passing oAttributes outside
        /// sign-off mode makes this an approval dialog with a Cancel button. A null oConfig gets a
        /// config built from the assembly location and user name, and a null column list becomes
        /// empty. No data is loaded here; the Load handler does that.
        /// </summary>
        public VALDENORFormAttributeDisplay(System.Drawing.Icon icon ,ZALDETIA.CommonLibrary.Quotation.clsQuotation oQuote, clsApplicationObject oAppObject, bool GetAll, bool ShowNonVisible,
            AttributeDisplayData oAttributes, AttributeDisplayConfig oConfig, List<string> alInconsistencCols, bool bSharedAppFolderForTerminalServices, bool ProcessPreferences, bool signOffMode)
		{
            m_bInitialized = false;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            #region Fake Help Provider
            // Points the form's help button at a topic in the compiled help file named by the
            // constants.
            hpHelpProvider = new HelpProvider();
            this.HelpButton = true;
            //sets the help provider
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            //sets the topic
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);
            #endregion
            m_oInconsistentColumnStyle.BackColor = Color.Yellow;

            // Header images sit at the right and come from imageList1, where index 0 marks a
            // preference match and 1 a mismatch.
            m_oColumnHeaderStyle.TextFormatFlags = iGStringFormatFlags.NoWrap;
            m_oColumnHeaderStyle.TextTrimming = iGStringTrimming.Word;
            m_oColumnHeaderStyle.TextAlign = iGContentAlignment.MiddleLeft;
            m_oColumnHeaderStyle.ImageAlign = iGContentAlignment.MiddleRight;
            m_oColumnHeaderStyle.ImageList = this.imageList1;
            
            // Given to rows with Level 0; LoadGrid hides these rows.
            m_oParentRowStyle.ImageAlign = iGContentAlignment.TopRight;
            m_oParentRowStyle.ImageList = this.imageList1;
            m_oParentRowStyle.Font = new Font(this.Font, FontStyle.Italic);


            m_oNormalRowStyle.ImageAlign = iGContentAlignment.TopRight;
            m_oNormalRowStyle.ImageList = this.imageList1;
            m_oNormalRowStyle.Font = new Font(this.Font, FontStyle.Regular);


            // Grey background for rows that have no attribute records.
            m_oNoAttributeRowStyle.ImageAlign = iGContentAlignment.TopRight;
            m_oNoAttributeRowStyle.ImageList = this.imageList1;
            m_oNoAttributeRowStyle.BackColor = Color.LightGray;





            this.Icon = icon;
			m_oQuote = oQuote;
            m_oAppObject = oAppObject;
            // Without data access the configurator ID keeps its default value.
            if (m_oAppObject.DataAccess != null)
            {

                m_gWindowAndDoorConfiguratorID = m_oAppObject.DataAccess.GetConfiguratorID(ConfiguratorTypes.WindowAndDoor);
            }
            m_oalCustomColumns = new Hashtable();
            m_GetAllAttributes = GetAll;
            m_bShowNonVisible = ShowNonVisible;
            m_sUserName = m_oAppObject.User.UserName;
            m_bSharedAppFolderForTerminalServices = bSharedAppFolderForTerminalServices;
            // The settings grid stays hidden until chkShowSettings is ticked.
            this.splitContainer1.Panel2Collapsed = true;
            m_bSignOffMode = signOffMode;
            // This security right only decides whether the user sees the extra-lines checkbox. The
            // designer starts it checked, so when it is hidden LoadGrid still drops duplicate
            // extra lines.
            if (m_oAppObject.User.ValidateSecurity("VALDENOR_AllowAttributeDisplayHideExtraLines"))
            {
                chkExtraLines.Visible = true;
                chkExtraLines.Enabled = true;
            }

            else
            {
                chkExtraLines.Visible = false;
                chkExtraLines.Enabled = false;
            }
            // Data passed in outside sign-off mode means the caller wants inconsistencies
            // approved, so the dialog opens in filtered view with Cancel instead of Close.
            if (oAttributes != null && !m_bSignOffMode)
            {
                m_bApproveInconsistency = true;
                chkShowInconsistencies.Checked = true;
                this.Text = GeneralUIResources.Strings.AttributeConsistencyCheckValidation;
                m_bUseCancelButton = true;
            }
            else
            {
                m_bApproveInconsistency = false;
            }

            if (alInconsistencCols == null)
            {
                m_alInconsistentCols = new List<string>();
            }
            else
            {
                m_alInconsistentCols = alInconsistencCols;
            }

            m_oAdd = oAttributes;
			if (oConfig == null)
			{
                m_oSettings = new AttributeDisplayConfig(typeof(VALDENORFormAttributeDisplay).Assembly.Location, m_sUserName);
			}
			else
			{
				m_oSettings = oConfig;
			}


            // Accept shows in approval and sign-off modes. Export shows only in the normal view,
            // and only when app config does not hide it.
            pnlAcceptButton.Visible = m_bApproveInconsistency || m_bSignOffMode;
            pnlExportButton.Visible = !m_bApproveInconsistency && !m_bSignOffMode && !m_oAppObject.AppConfig.HideExportButtonOnConsistencyCheck;            
            this.ProcessPreferences = ProcessPreferences;

            // Sign-off mode adds grid row 0 before any data rows and freezes it; LoadColumns later
            // gives that row a checkbox in each attribute column.
            if (m_bSignOffMode)
            {
                this.Text = GeneralUIResources.Strings.SignOffTitle;
                pnlSelectAllIncon.Visible = true;
                m_bUseCancelButton = true;
                iGridAttributes.Rows.Add();
                m_oCheckBoxStyle = new iGCellStyle();
                m_oCheckBoxStyle.Type = iGCellType.CheckBox;
                m_oCheckBoxStyle.ImageAlign = iGContentAlignment.MiddleCenter;
                m_oCheckBoxStyle.TextAlign = iGContentAlignment.MiddleCenter;
                m_oCheckBoxStyle.SingleClickEdit = iGBool.False;
                iGridAttributes.FrozenArea.RowCount = 1;
                m_sDisclaimer = m_oAppObject.DataAccess.GetAttributeSignOffDisclaimer();
                // Stops both loops at the first line item with limitation text.
                foreach (clsLineItemMaster oMaster in oQuote.LineItemMasters)
                {
                    foreach (clsLineItem oLine in oMaster.LineItems)
                    {
                        if (!String.IsNullOrEmpty(oLine.Limitations))
                        {
                            this.m_bLimitationsExist = true;
                            break;
                        }
                    }
                    if (this.m_bLimitationsExist)
                    {
                        break;
                    }
                }

                // Continue stays disabled until CheckAllAttributesSignedOff finds every row-0
                // checkbox ticked.
                btnContinue.Enabled = false;
                
                // When limitations exist, the disclaimer is passed to FormLimitationSignOff from
                // btnContinue_Click rather than shown in the panel here.
                if (this.m_bLimitationsExist)
                {
                    btnContinue.Text = CommonLibraryResources.Strings.NextButton;
                }
                else if (!String.IsNullOrEmpty(m_sDisclaimer))
                {
                    pnlDisclaimer.Visible = true;
                    lblDisclaimer.Text = m_sDisclaimer;
                }
            }

            if (m_bUseCancelButton)
            {
                buttonClose.Text = GeneralUIResources.Strings.Cancel;
            }
            // Captions for the three settings columns: Name, Include and ConsistencyCheck.
            iGridSettings.Header.Cells[0, 0].Value = GeneralUIResources.Strings.Attribute;
            iGridSettings.Header.Cells[0, 1].Value = GeneralUIResources.Strings.Include;
            iGridSettings.Header.Cells[0, 2].Value = GeneralUIResources.Strings.IncludeinConsistencyCheck;

            m_bInitialized = true;
		}

		/// <summary>
		/// Also called again by btnEdit_Click after Resetdata, so it must be able to rebuild the
		/// grids from empty.
		/// </summary>
		private void FormAttributeDisplay_Load(object sender, System.EventArgs e)
		{

            // In sign-off mode the grid stays editable so the row-0 checkboxes can be ticked.
            if(!m_bSignOffMode)
            {
                iGridAttributes.ReadOnly = true;
            }
            m_bFormLoading = true;
            // LoadXMLThread runs on its own thread. Any exception it stores is checked right
            // after, before columns are built.
            ASITBox.Show(new Thread(this.LoadXMLThread), GeneralUIResources.Strings.LoadingXML, Text);
            if (m_ThreadedException == null)
            {
                LoadColumns(m_oAdd);
            }
            else
            {
                // The worker's exception becomes the InnerException of the new one.
                throw new Exception(GeneralUIResources.Strings.UnhandledExceptionWhileDisplayingAttributeData, m_ThreadedException);
            }
            LoadGrid(m_oAdd);
            // Recomputed from the current settings, replacing any list given to the constructor.
            m_alInconsistentCols = m_oAdd.GetInconsistentCols(m_oSettings.Settings);


            // With inconsistencies, every column listed in the settings grid is hidden, then the
            // line number, room and inconsistent columns are shown again.
            if (m_alInconsistentCols.Count > 0)
            {
                this.lblMessage.Visible = true;
                this.lblMessage.Text = GeneralUIResources.Strings.IncosistenciesExist;
                if (m_bApproveInconsistency && this.pnlAcceptButton.Visible)
                {
                    this.lblMessage.Text += GeneralUIResources.Strings.ClickAcceptToContinue;
                }
                foreach (iGRow row in iGridSettings.Rows)
                {
                    ((iGCol)row.Tag).Visible = false;
                }
                DisplayInconsistentCols();
                // This does not re-filter, because m_bFormLoading is still true.
                chkShowInconsistencies.Checked = true;
            }
            else
            {
                this.lblMessage.Visible = false;
                this.chkShowInconsistencies.Checked = false;
            }
            m_bFormLoading = false;
            // Back to the first row, so Edit without a prior click targets row 0.
            m_iAttributeDisplayRowIndex = 0;
            ShowOrHideEditPanel();

            //Set controls data in the default language.
            this.Text = GeneralUIResources.Strings.AttributeDisplay;
            chkShowInconsistencies.Text = GeneralUIResources.Strings.ShowInconsistenciesOnly;
            chkShowSettings.Text = GeneralUIResources.Strings.ShowSettings;
            lblPreferenceMatches.Text = GeneralUIResources.Strings.PreferenceMatches;
            lblPreferenceMismatch.Text = GeneralUIResources.Strings.PreferenceMismatch;
            btnEdit.Text = GeneralUIResources.Strings.Edit;
            btnExport.Text = GeneralUIResources.Strings.Export;
            btnSelectAllConsistencies.Text = GeneralUIResources.Strings.SelectAllConsistencies;
            btnContinue.Text = GeneralUIResources.Strings.Accept;
            buttonClose.Text = GeneralUIResources.Strings.CloseButton;

        }

        #region Event Handlers
        /// <summary>
        /// Handles committed edits in the settings grid. Column 0 (Name) is ignored. Settings rows
        /// are found by header text, because that is their key.
        /// </summary>
        private void iGridSettings_EditCell(object sender, iGAfterCommitEditEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColIndex > 0)
            {
                iGRow row = iGridSettings.Rows[e.RowIndex];
                if (row != null)
                {
                    iGCell cell = row.Cells[e.ColIndex];
                    if (cell.ColKey == "Include")
                    {
                        iGCol column = (iGCol)row.Tag;
                        //we only need to change the column visibility when we are not showing inconsistent columns only
                        if (!chkShowInconsistencies.Checked)
                        {
                            if (!(bool)iGridSettings.Rows[column.Text.ToString()].Cells["ConsistencyCheck"].Value || !m_oAdd.CheckColumnInconsistent(column.Text.ToString()))
                            {
                                column.Visible = (bool)cell.Value;
                            }

                        }
                        m_SettingsDirty = true;
                    }
                    else if (cell.ColKey == "ConsistencyCheck")
                    {
                        iGCol column = (iGCol)row.Tag;
                        bool visible;
                        iGCellStyle cellStyle = m_oNotInconsistentColumnStyle;
                        // Ticking the check shows the column, colours it yellow if the data is
                        // inconsistent for it, and lists it as inconsistent.
                        if ((bool)cell.Value)
                        {
                            visible = true;
                            if (m_oAdd.CheckColumnInconsistent(column.Text.ToString()))
                            {
                                cellStyle = m_oInconsistentColumnStyle;
                            }
                            this.m_alInconsistentCols.Add(column.Text.ToString());
                        }
                        else
                        {
                            // Unticking shows the column only when the view is not filtered and
                            // Include is ticked.
                            visible = (!chkShowInconsistencies.Checked) && (bool)iGridSettings.Rows[column.Text.ToString()].Cells["Include"].Value;
                            this.m_alInconsistentCols.Remove(column.Text.ToString());
                        }
                        //set the column visibility so that we can hide or show the column as consistency is edited. 
                        column.Visible = visible;
                        column.CellStyle = cellStyle;
                        m_SettingsDirty = true;
                    }
                    ShowOrHideEditPanel();
                }
            }
        }

        private void chkShowSettings_CheckedChanged(object sender, System.EventArgs e)
        {
            this.splitContainer1.Panel2Collapsed = !this.chkShowSettings.Checked;
            ShowOrHideEditPanel();
        }

        /// <summary>
        /// Ticked shows only inconsistent columns; unticked restores each column to its Include
        /// value, using the same rule as iGridSettings_EditCell.
        /// </summary>
        private void chkShowInconsistencies_CheckChanged(object sender, System.EventArgs e)
        {
            if (!m_bInitialized || m_bFormLoading) return;
            if (chkShowInconsistencies.Checked)
            {
                //Update settings if dirty
                if (m_SettingsDirty)
                {
                    UpdateSettings();
                    this.m_alInconsistentCols = m_oAdd.GetInconsistentCols(m_oSettings.Settings);
                }
                //Show only inconsistent columns 
                foreach (iGRow row in iGridSettings.Rows)
                {
                    ((iGCol)row.Tag).Visible = false;
                }
                DisplayInconsistentCols();
            }
            else
            {
                foreach (iGCol column in this.iGridAttributes.Cols)
                {
                    string colName = column.Text.ToString();
                    if (!(bool)iGridSettings.Rows[colName].Cells["ConsistencyCheck"].Value || !m_oAdd.CheckColumnInconsistent(colName))
                    {
                        column.Visible = (bool)iGridSettings.Rows[colName].Cells["Include"].Value;
                    }
                }
            }
            ShowOrHideEditPanel();
        }
        #endregion

        /// <summary>
        /// Load data into the grid
        /// </summary>
        /// <param name="oAdd"></param>
        private void LoadGrid(AttributeDisplayData oAdd)
        {
            // Rows found to be duplicates; only the keys are checked below.
            Dictionary<AttributeDisplayRow, bool> dicAttrRows = new Dictionary<AttributeDisplayRow, bool>();
            // In sign-off mode the checkbox row 0 is kept and only data rows are removed.
            if (m_bSignOffMode && this.iGridAttributes.Rows.Count > 0)
            {
                this.iGridAttributes.Rows.RemoveRange(1, this.iGridAttributes.Rows.Count - 1);
            }
            else
            {
                this.iGridAttributes.Rows.Clear();
            }
            Boolean blnMatches_Preferences = false;

            // The graphics object is only used for screen DPI, to scale the 18-pixel row height.
            // Example: at 144 DPI a row is 18*144/96 = 27 pixels.
            using (Graphics g = this.CreateGraphics())
            {
                #region Remove Duplicate Extra Lines
                // Each row is compared only with the rows right after it that share its line
                // number; the scan stops at the first different number. Two rows count as
                // identical when no DisplayName they share, other than "Unit #", has a different
                // AnswerName, so attributes found in only one row are not compared.
                if (chkExtraLines.Checked)
                {

                    ArrayList alRepeated = new ArrayList();
                    for (int i = 0; i < oAdd.AttributeDisplayRows.Count; i++)
                    {
                        if (!alRepeated.Contains(i))
                        {
                            AttributeDisplayRow oAttrRow1 = oAdd.AttributeDisplayRows[i];

                            for (int j = i + 1; j < oAdd.AttributeDisplayRows.Count; j++)
                            {
                                AttributeDisplayRow oAttrRow2 = oAdd.AttributeDisplayRows[j];
                                // Only consecutive rows with the same line number are compared.
                                if (oAttrRow1.LineNumber != oAttrRow2.LineNumber)
                                {
                                    break;
                                }
                                bool oIsIdentical = true;

                                foreach (AttributeDisplayRecord item1 in oAttrRow1.AttributeDisplay)
                                {
                                    foreach (AttributeDisplayRecord item2 in oAttrRow2.AttributeDisplay)
                                    {
                                        //Let's skip the Unit# here as we are very sure we will always have one for sure.
                                        //The DisplayName will not be translated here as we are comparing for right language.
                                        if (item1.DisplayName != "Unit #" && item1.DisplayName == item2.DisplayName && item1.AnswerName != item2.AnswerName)
                                        {
                                            oIsIdentical = false;
                                            break;
                                        }
                                    }
                                    if (!oIsIdentical)
                                    {
                                        break;
                                    }
                                }


                                // Example: rows i and i+1 both on line "1-2" with Color "White"
                                // make i+1 a duplicate; Color "Brown" on i+1 would keep it. A
                                // marked row is never used as the base of a later comparison.
                                if (oIsIdentical)
                                {
                                    dicAttrRows.Add(oAttrRow2, false);

                                    alRepeated.Add(j);
                                }
                            }
                        }
                    }
                }
                #endregion

                foreach (AttributeDisplayRow item in oAdd.AttributeDisplayRows)
                {
                    bool bRemoveRow = true;
                    if (dicAttrRows.ContainsKey(item))
                    {
                        bRemoveRow = false;
                    }
                    // With the box unticked every row is added; with it ticked, only rows not
                    // marked as duplicates.
                    if (!chkExtraLines.Checked || bRemoveRow)
                    {

                        #region Create new rows in grid and fill data


                        iGRow row = this.iGridAttributes.Rows.Add();
                        row.CellStyle.ReadOnly = iGBool.False;
                        row.Height = Convert.ToInt32(18 * g.DpiY / 96);
                        row.Cells[0].Value = item.LineNumber;
                        row.Cells[m_iUnitTypeColIndex].Value = item.UnitType;
                        // Indented two spaces per level; Level 2 gives four leading spaces.
                        row.Cells[m_iDescriptionColIndex].Value = new string(' ', item.Level * 2) + item.Description;
                        row.Cells[m_iRoomColIndex].Value = item.RoomLocation;
                        // Quantity is column 4 in both layouts.
                        row.Cells[4].Value = item.Quantity;
                        iGCellStyle rowStyle;
                        if (item.Level == 0)
                        {
                            rowStyle = m_oParentRowStyle;
                        }
                        else if (item.AttributeDisplay.Count == 0)
                        {
                            rowStyle = m_oNoAttributeRowStyle;
                        }
                        else
                        {
                            rowStyle = m_oNormalRowStyle;
                            foreach (AttributeDisplayRecord record in item.AttributeDisplay)
                            {
                                // The header name is preferred over the display name. The result
                                // must match a name from GetUnquieColumnNames, because
                                // m_oalCustomColumns is keyed by those names.
                                string attributeName = string.IsNullOrEmpty(record.ColumnHeaderName) ? record.DisplayName :
                                                                record.ColumnHeaderName;
                                iGCol column = (iGCol)m_oalCustomColumns[attributeName];

                                iGCell cell = row.Cells[column.Index];
                                // An answer of "-1" is shown as an empty cell.
                                if (record.AnswerName == "-1")
                                {
                                    cell.Value = string.Empty;
                                }
                                else
                                {
                                    cell.Value = record.AnswerName;
                                }
                                #region Matches Preferences
                                // Records with no preference result get no icon. The cell shows 0
                                // for a match or 1 for a mismatch. The header is set to 1 on any
                                // mismatch and to 0 only if it is not already 1, so one mismatch
                                // flags the whole column. Example: match, mismatch, match gives
                                // header 1.
                                if (record.MatchesPreference != null)
                                {
                                    blnMatches_Preferences = true;
                                    int imageIndex;
                                    int? columnHeaderImageIndex = null;
                                    if (record.MatchesPreference == true)
                                    {
                                        imageIndex = 0;
                                        if (column.ImageIndex != 1)
                                        {
                                            columnHeaderImageIndex = 0;
                                        }
                                    }
                                    else
                                    {
                                        imageIndex = 1;
                                        columnHeaderImageIndex = 1;

                                    }
                                    cell.ImageIndex = imageIndex;
                                    if (columnHeaderImageIndex.HasValue)
                                    {
                                        column.ImageIndex = columnHeaderImageIndex.Value;
                                    }
                                }
                                #endregion
                            }
                        }

                        // Parent rows (Level 0) are still added but hidden, so grid row positions
                        // still line up with AttributeDisplayRows.
                        row.CellStyle = rowStyle;
                        if (rowStyle == m_oParentRowStyle)
                        {
                            row.Visible = false;
                        }
                        #endregion
                    }
                }
            }
            // The legend appears only when at least one record had a preference result.
            if (blnMatches_Preferences)
            {
                DisplayPreferenceLegend();
            }
            ReadOnlyRows();

        }

        /// <summary>
        /// Displays the preference legend at the bottom of the attribute grid.
        /// </summary>
        private void DisplayPreferenceLegend()
        {
            picPreferenceMatches.Visible = true;
            picPreferenceMatches.Image = this.imageList1.Images[0];

            picPreferenceMismatch.Visible = true;
            picPreferenceMismatch.Image = this.imageList1.Images[1];

            lblPreferenceMatches.Visible = true;
            lblPreferenceMismatch.Visible = true;
        }

        /// <summary>
        /// Runs on a worker thread started by the Load handler. It builds the data only when none
        /// exists yet, and stores any exception instead of throwing it.
        /// </summary>
        private void LoadXMLThread()
        {
            bool bIncludeAllConfigurators = false;

            bool bHideParentAttributes = false;
            bool bHideAccessoryAttributes = false;

            // The three display options stay false when there is no application config.
            if (m_oAppObject != null && m_oAppObject.AppConfig != null)
            {
                bIncludeAllConfigurators = m_oAppObject.AppConfig.IncludeAllConfiguratorsInAttributeDisplay;
                bHideParentAttributes = m_oAppObject.AppConfig.HideParentAttributes;
                bHideAccessoryAttributes = m_oAppObject.AppConfig.HideAccessoryAttributes;
            }

            try
            {
                if (m_oAdd == null)
                {
                    m_oAdd = new AttributeDisplayData(m_oQuote, m_gWindowAndDoorConfiguratorID, m_GetAllAttributes, bIncludeAllConfigurators,
                     m_bShowNonVisible, m_oAppObject.User.ValidateSecurity("HideLinesForInaccessibleBrands"), ProcessPreferences,
                     m_oAppObject.AppConfig.HideAdditionalLinesInAttributeDisplay, bHideParentAttributes, bHideAccessoryAttributes);
                }
            }
            catch (Exception err)
            {
                m_ThreadedException = err;
            }
        }

        /// <summary>
        /// Adds one settings row for a grid column. Include starts ticked and ConsistencyCheck
        /// unticked. The row key is the header text so other code can find it by name, and Tag
        /// holds the grid column that UpdateSettings, LoadSettingsXML and the Load handler read
        /// back.
        /// </summary>
        private void AddColumnToSettingsGrid(iGCol Column, string HeaderText)
        {
            iGRow settingsRow = iGridSettings.Rows.Add();
            settingsRow.Cells["Name"].Value = HeaderText;
            settingsRow.Cells["Include"].Value = true;
            settingsRow.Cells["ConsistencyCheck"].Value = false;

            settingsRow.Cells["Name"].ReadOnly = iGBool.False;
            settingsRow.Cells["ConsistencyCheck"].Enabled = iGBool.True;

            settingsRow.Key = HeaderText;
            settingsRow.Tag = Column;
        }

        /// <summary>
        /// Builds the five fixed columns, then one column per unique attribute name, each with a
        /// matching settings row. It then ticks the data's consistency columns, applies saved
        /// settings and resets the approval flag.
        /// </summary>
        private void LoadColumns(AttributeDisplayData oAdd)
        {
            List<string> alAttributeNames = oAdd.GetUnquieColumnNames();

            iGCol oColumn;

            string[] setHeaderText;           

            // Example: with the room column first, the frozen area covers line number and room,
            // giving room 1, line type 2, description 3; otherwise line type 1, description 2,
            // room 3. Quantity is 4 either way.
            if (m_oAppObject.AppConfig.AttributeDisplayRoomColumnAfterLineNumber)
            {
                iGridAttributes.FrozenArea.ColCount = 2;
                setHeaderText = new string[] { GeneralUIResources.Strings.LineNum,  m_oAppObject.AppConfig.CommentRoomFieldTitle , 
                                            GeneralUIResources.Strings.LineType, GeneralUIResources.Strings.Description, GeneralUIResources.Strings.Quantity };
                m_iRoomColIndex = 1;
                m_iUnitTypeColIndex = 2;
                m_iDescriptionColIndex = 3;
            }
            else
            {
                setHeaderText = new string[] { GeneralUIResources.Strings.LineNum,  
                                            GeneralUIResources.Strings.LineType, GeneralUIResources.Strings.Description, m_oAppObject.AppConfig.CommentRoomFieldTitle , GeneralUIResources.Strings.Quantity };
                m_iUnitTypeColIndex = 1;
                m_iDescriptionColIndex = 2;
                m_iRoomColIndex = 3;
            }

            for (int i = 0; i < setHeaderText.Length; i++)
            {
                string s = setHeaderText[i];
                oColumn = iGridAttributes.Cols.Add();
                oColumn.Text = s;
                // The description column is 250 pixels wide, the others 100.
                oColumn.Width = i == m_iDescriptionColIndex ? 250 : 100;
                oColumn.Visible = true;
                oColumn.ColHdrStyle = m_oColumnHeaderStyle;
                AddColumnToSettingsGrid(oColumn, s);
                switch (i)
                {
                    case 0:
                        m_oLineNumberColumn = oColumn;
                        break;
                    default:
                        break;
                }
            }

            foreach (string sName in alAttributeNames)
            {
                oColumn = iGridAttributes.Cols.Add();
                oColumn.Text = sName;
                oColumn.Width = 100;
                // In approval mode attribute columns start hidden; only inconsistent ones are
                // shown later.
                oColumn.Visible = !m_bApproveInconsistency;
                oColumn.ColHdrStyle = m_oColumnHeaderStyle;
                m_oalCustomColumns.Add(sName, oColumn);
                if (m_bSignOffMode)
                {
                    // The sign-off checkbox for this attribute sits in row 0 of its column.
                    iGridAttributes.Rows[0].Cells[oColumn.Index].Style = m_oCheckBoxStyle;
                }
                AddColumnToSettingsGrid(oColumn, sName);
            }
            

            // Each consistency column is ticked. The check is locked (disabled) for manufacturer
            // users, or when the column is not in LockedConsistencyColumns. UpdateSettings records
            // that lock, and LoadSettingsXML restores the saved value only for locked rows.
            foreach (string s in oAdd.ConsistencyColumns)
            {
                iGridSettings.Rows[s].Cells["ConsistencyCheck"].Value = true;
                if (m_oAppObject.User.Manufacturer || !oAdd.LockedConsistencyColumns.Contains(s))
                {
                    iGridSettings.Rows[s].Cells["ConsistencyCheck"].Enabled = iGBool.False;
                }
            }
            // Runs while m_bApproveInconsistency still holds the constructor's value, so that
            // value decides whether the XML file is read.
            LoadSettingsXML();
            // m_oAdd has already been used above, so outside sign-off mode this sets the flag to
            // true. A reload through btnEdit_Click therefore skips reading the XML.
            if (m_oAdd != null && !m_bSignOffMode)
            {
                m_bApproveInconsistency = true;
            }
            else
            {
                m_bApproveInconsistency = false;
            }
            if (!m_bApproveInconsistency)
            {
                m_alInconsistentCols = m_oAdd.GetInconsistentCols(m_oSettings.Settings);
            }
        }

        /// <summary>
        /// Shows the line number column, the room column when it comes first, and every
        /// inconsistent column, and restyles all columns. It hides nothing, so callers hide columns
        /// first.
        /// </summary>
        private void DisplayInconsistentCols()
        {
            this.iGridAttributes.Cols[0].Visible = true;
            if (m_oAppObject.AppConfig.AttributeDisplayRoomColumnAfterLineNumber)
            {
                // In this layout m_iRoomColIndex is 1, so both lines show the same room column.
                this.iGridAttributes.Cols[1].Visible = true;
                this.iGridAttributes.Cols[m_iRoomColIndex].Visible = true;
            }
            
            foreach (iGCol column in this.iGridAttributes.Cols)
            {
                iGCellStyle cellStyle;
                if (m_alInconsistentCols.Contains(column.Text.ToString()))
                {
                    cellStyle = m_oInconsistentColumnStyle;
                    column.Visible = true;
                }
                else
                {
                    cellStyle = m_oNotInconsistentColumnStyle;
                }
                column.CellStyle = cellStyle;
            }
        }

        /// <summary>
        /// Save the current column information in m_oSettings
        /// </summary>
        private void UpdateSettings()
        {

            m_oSettings.ClearSettings();
            foreach (iGRow row in this.iGridSettings.Rows)
            {
                AttributeConfigSetting setting = new AttributeConfigSetting();
                iGCol column = (iGCol)row.Tag;
                setting.Name = row.Cells[0].Text;
                setting.Enabled = (bool)row.Cells[1].Value;
                setting.Order = column.Order;
                setting.CheckConsistency = (bool)row.Cells[2].Value;
                // A locked consistency cell is recorded so LoadSettingsXML will restore its saved
                // value.
                if(row.Cells[2].Enabled == iGBool.False)
                {
                    setting.ConsistnecyCheckEnabled = true;
                }
                if (column.Index == this.m_iRoomColIndex )
                {
                    setting.ColumnWidth = column.Width;
                }
                m_oSettings.AddSetting(setting);
            }
        }

        /// <summary>
        /// Load the xml Settings and load the information in the grid.
        /// </summary>
        private void LoadSettingsXML()
        {
            try
            {
                if (!this.m_bApproveInconsistency)
                {
                    m_oSettings.LoadSettingsXML(this.m_bSharedAppFolderForTerminalServices, m_oAppObject.AppConfig.TerminalServerDatabaseDirectory);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler oErrorHandler = new ErrorHandler(ex);
                oErrorHandler.ShowDialog();
                oErrorHandler.Dispose();
                return;
            }
            foreach (AttributeConfigSetting setting in m_oSettings.Settings)
            {
                iGRow row = null;
                if (iGridSettings.Rows.KeyExists(setting.Name))
                {
                    row = iGridSettings.Rows[setting.Name];
                }
                if (row != null)
                {
                    iGCol column = (iGCol)row.Tag;
                    row.Cells["Name"].Value = setting.Name;
                    row.Cells["Include"].Value = setting.Enabled;
                    column.Visible = setting.Enabled;
                    try
                    {
                        // The line number column is pinned at order 0, and every other column gets
                        // at least 1. Example: a saved order 0 for "Color" becomes 1. Exceptions
                        // from setting the order are dropped.
                        if (setting.Order >= 0)
                        {
                            column.Order = (column == m_oLineNumberColumn) ? 0 : Math.Max(setting.Order, 1);
                        }
                    }
                    catch
                    {
                    }
                    // Only locked consistency cells saved as locked take the saved value.
                    if (row.Cells["ConsistencyCheck"].Enabled == iGBool.False && setting.ConsistnecyCheckEnabled)
                    {
                        row.Cells["ConsistencyCheck"].Value = setting.CheckConsistency;
                    }
                    if (setting.ColumnWidth > 0)
                    {
                        column.Width = setting.ColumnWidth;
                    }
                }
            }
            // In approval mode the constructor's inconsistent names are looked up among attribute
            // columns only and forced visible.
            if (m_bApproveInconsistency)
            {
                foreach (string s in this.m_alInconsistentCols)
                {
                    iGCol col = (iGCol)m_oalCustomColumns[s];
                    col.Visible = true;
                }
            }
            // Syncs m_oSettings with the grid as it now stands.
            UpdateSettings();

        }

        /// <summary>
        /// Writes settings only when something changed; errors are shown in a dialog and not
        /// rethrown.
        /// </summary>
        private void SaveSettingsXML()
        {
            if (m_SettingsDirty)
            {
                try
                {
                    UpdateSettings();
                    m_oSettings.SaveSettingsXML(this.m_bSharedAppFolderForTerminalServices, m_oAppObject.AppConfig.TerminalServerDatabaseDirectory);
                }
                catch (Exception ex)
                {
                    ErrorHandler oErrorHandler = new ErrorHandler(ex);
                    oErrorHandler.ShowDialog();
                    oErrorHandler.Dispose();
                    return;
                }
            }
        }



        /// <summary>
        /// Check if all attributes are signed off and enable the continue button
        /// </summary>
        private void CheckAllAttributesSignedOff()
        {
            bool blnAllSignedOff = true;
            foreach (iGCell cell in this.iGridAttributes.Rows[0].Cells)
            {
                if (cell.Type == iGCellType.CheckBox)
                {
                    if (cell.Value == null || !(bool)cell.Value)
                    {
                        blnAllSignedOff = false;
                        break;
                    }
                }
            }
            btnContinue.Enabled = blnAllSignedOff;
        }

        /// <summary>
        /// Writes the visible columns of every grid row, hidden parent rows included, as
        /// comma-separated text. Each line ends with a trailing comma.
        /// </summary>
        private void btnExport_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog oSFD = new SaveFileDialog();
            oSFD.Filter = "*.csv|*.csv|*.*|*.*";
            if (oSFD.ShowDialog(this) == DialogResult.OK)
            {
                string sFileName = oSFD.FileName;
                string sData = "";
                // ASCII uses one byte per character, so sData.Length is the byte count passed to
                // Write. Characters outside ASCII are written as '?'.
                ASCIIEncoding oEnc = new ASCIIEncoding();
                FileStream fs = null;
                try
                {
                    fs = new FileStream(sFileName, FileMode.Create, FileAccess.Write);
                }
                catch (Exception cancelex)
                {
                    ErrorHandler oError = new ErrorHandler(cancelex);
                    oError.ShowDialog();
                    oError.Dispose();
                    return;
                }
                // Output the column headers.
                foreach (iGCol column in iGridAttributes.Cols)
                {
                    if (column.Visible)
                    {
                        string columnName = column.Text.ToString();
                        if (columnName.Contains(","))
                        {
                            columnName = "\"" + columnName + "\"";
                        }
                        sData += columnName + ",";
                    }
                }
                sData += Environment.NewLine;
                fs.Write(oEnc.GetBytes(sData), 0, sData.Length);

                // Output the data.
                foreach (iGRow row in iGridAttributes.Rows)
                {
                    sData = "";
                    foreach (iGCol column in iGridAttributes.Cols)
                    {
                        if (column.Visible)
                        {
                            string strValue = "";
                            object oValue = iGridAttributes.Cells[row.Index, column.Index].Value;
                            if (oValue != null)
                            {
                                strValue = oValue.ToString();
                                // Line breaks and tabs become spaces so each grid row stays on one
                                // line.
                                strValue = strValue.Replace(Environment.NewLine, " ");
                                strValue = strValue.Replace("\t", " ");
                            }
                            // Values containing a comma are quoted, with inner double quotes
                            // turned into two single quotes. Example: He said "hi", ok becomes "He
                            // said ''hi'', ok".
                            if (strValue.Contains(","))
                            {
                                strValue = "\"" + strValue.Replace("\"", "''") + "\"";
                            }
                            sData += strValue + ",";
                        }
                    }
                    sData += Environment.NewLine;
                    fs.Write(oEnc.GetBytes(sData), 0, sData.Length);
                }
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult OK. In Cancel mode the form closes without
        /// saving; otherwise settings are saved before it closes with OK.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (m_bUseCancelButton)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                SaveSettingsXML();
                this.DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// The designer gives this button DialogResult OK, which WinForms applies to the form
        /// before this handler runs. In sign-off mode with limitations, the second form's result
        /// decides the outcome.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            if(m_bSignOffMode && m_bLimitationsExist)
            {
                FormLimitationSignOff oForm = new FormLimitationSignOff();
                oForm.Initialize(m_sDisclaimer, m_oQuote ,this.Icon);
                DialogResult oResult = oForm.ShowDialog(this);
                if(oResult == DialogResult.OK)
                {
                    this.DialogResult = oResult;
                }
                else if(oResult == DialogResult.Abort)
                {
                    // Abort keeps this form open by resetting its result to None.
                    this.DialogResult = DialogResult.None;
                    //Don't save right now but wait until we aren't aborting.
                }
                else if(oResult == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            // Settings are saved only when the form is about to close.
            if (DialogResult != DialogResult.None)
            {
                SaveSettingsXML();
            }
        }

        /// <summary>
        /// Column order is saved through UpdateSettings, so a drag must mark settings dirty.
        /// </summary>
        private void iGridAttributes_ColOrderChanged(object sender, iGColOrderChangedEventArgs e)
        {
            m_SettingsDirty = true;
        }
        
        /// <summary>
        /// Ticks every row-0 checkbox except those in inconsistent columns, then re-evaluates
        /// Continue. With no rows at all, Continue is enabled directly.
        /// </summary>
        private void btnSelectAllConsistencies_Click(object sender, System.EventArgs e)
        {
            if (iGridAttributes.Rows.Count > 0)
            {
                iGRow row = iGridAttributes.Rows[0];
                foreach (iGCol column in iGridAttributes.Cols)
                {
                    if (row.Cells[column.Index].Type == iGCellType.CheckBox && !m_alInconsistentCols.Contains(column.Text.ToString()))
                    {
                        row.Cells[column.Index].Value = true;
                    }
                }
                CheckAllAttributesSignedOff();
            }
            else
            {
                this.btnContinue.Enabled = true;
            }
        }

        /// <summary>
        /// Only commits on the sign-off row 0 can change whether Continue is enabled.
        /// </summary>
        private void iGridAttributes_AfterCommitEdit(object sender, iGAfterCommitEditEventArgs e)
        {
            if(e.RowIndex == 0)
            {
                iGCell cell = iGridAttributes.Cells[e.RowIndex, e.ColIndex];
                if (cell != null && cell.Type == iGCellType.CheckBox)
                {
                    CheckAllAttributesSignedOff();
                }
            }
        }

        /// <summary>
        /// Works only when at most one cell is selected. SetLineItem turns the remembered row into
        /// a line item master index before the configurator is launched.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (iGridAttributes.SelectedCells.Count <= 1)
            {
                int oldRow = m_iAttributeDisplayRowIndex;
                SaveHeightOfAttributeDisplayRows();

                SetLineItem();
                if (m_iAttributeDisplayRowIndex > -1)
                {
                    OnLaunchConfigurator(m_iAttributeDisplayRowIndex, m_oQuote);
                }
                else
                {
                    ZALDETIABox.Show(GeneralUIResources.Strings.ThisLineItemCannotBeEdited,
                        GeneralUIResources.Strings.EditLineItems, MessageBoxButtons.OK);
                }
                // Restores the grid row index, because SetLineItem replaced it with a master index
                // or -1.
                m_iAttributeDisplayRowIndex = oldRow;
                Resetdata();
                // Re-running the Load handler on the emptied grids rebuilds m_oAdd from the quote
                // on the worker thread, so edits made in the configurator show up.
                FormAttributeDisplay_Load(sender, e);
                ResetHeightOfAttribueDisplayRows();
            }
            else
            {
                MessageBox.Show(GeneralUIResources.Strings.YouHaveSelectedMultipleLineItems,
                       GeneralUIResources.Strings.EditLineItems, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        private void iGridAttributes_CellDoubleClick(object sender, EventArgs e)
        {
            btnEdit_Click(sender, e);
        }

        private void iGridAttributes_CellMouseEnter(object sender, EventArgs e)
        {
            // The tooltip only appears when editing line items is allowed.
            if (AllowEditLineItem)
            {
                ttpIGridEditLineItem.ShowAlways = true;
                ttpIGridEditLineItem.SetToolTip(this.iGridAttributes, GeneralUIResources.Strings.DoubleClickOnaLineItemToEdit);
            }
        }

        private void iGridAttributes_CellClick(object sender, EventArgs e)
        {
            // The grid row index is kept; in sign-off mode one is subtracted to skip the checkbox
            // row, so it matches the AttributeDisplayRows position when no rows are dropped.
            m_iAttributeDisplayRowIndex = this.iGridAttributes.CurRow.Index;
            if (m_bSignOffMode)
            {
                m_iAttributeDisplayRowIndex = m_iAttributeDisplayRowIndex - 1;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether configurator is allowed to edit line item from attribute display.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [allow edit line item]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowEditLineItem
        {
            get { return m_bAllowEditLineItem; }
            set { m_bAllowEditLineItem = value; }
        }

        /// <summary>
        /// Resets the data.
        /// </summary>
        private void Resetdata()
        {
            // Empties the data, both grids and the column map. In sign-off mode it recreates row 0
            // and its checkbox style, as the constructor does. Exceptions are swallowed.
            try
            {
                m_oAdd = null;
                iGridAttributes.Rows.RemoveRange(0, iGridAttributes.Rows.Count);
                iGridAttributes.Cols.RemoveRange(0, iGridAttributes.Cols.Count);
                m_oalCustomColumns.Clear();
                iGridSettings.Rows.RemoveRange(0, iGridSettings.Rows.Count);
                if (m_bSignOffMode)
                {
                    iGridAttributes.Rows.Add();
                    m_oCheckBoxStyle = new iGCellStyle();
                    m_oCheckBoxStyle.Type = iGCellType.CheckBox;
                    m_oCheckBoxStyle.ImageAlign = iGContentAlignment.MiddleCenter;
                    m_oCheckBoxStyle.TextAlign = iGContentAlignment.MiddleCenter;
                    m_oCheckBoxStyle.SingleClickEdit = iGBool.False;
                    iGridAttributes.FrozenArea.RowCount = 1;
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Sets the line item.
        /// </summary>
        private void SetLineItem()
        {
            // Turns the remembered row into an AttributeDisplayRow, then into the index of its
            // line item master, or -1. With extra lines ticked, rows may have been dropped, so the
            // line number text in column 0 is used instead of the position, taking the first data
            // row with that number.
            if (m_iAttributeDisplayRowIndex < 0) return;
            AttributeDisplayRow dr = null;
            //If only extra lines are shown, show no of line item corresponding with selected row
            if (this.chkExtraLines.Checked)
            {
                string selectedLineNumber = iGridAttributes.Rows[m_iAttributeDisplayRowIndex].Cells[0].Value.ToString();

                for (int i = 0; i < m_oAdd.AttributeDisplayRows.Count; i++)
                {
                    if (selectedLineNumber == m_oAdd.AttributeDisplayRows[i].LineNumber)
                    {
                        dr = m_oAdd.AttributeDisplayRows[i];
                        break;
                    }
                }
            }
            else
            {
                dr = m_oAdd.AttributeDisplayRows[m_iAttributeDisplayRowIndex];
            }
            // Reset first so that -1 remains when no master matches.
            m_iAttributeDisplayRowIndex = -1;

            for (int j = 0; j < m_oQuote.LineItemMasterCount(); j++)
            {
                clsLineItemMaster oLineItemMaster = m_oQuote.LineItemMasters[j];
                // Most masters match on "NumberForDisplay-ItemNumber", for example master 3, item
                // 2 gives "3-2". Window-and-door masters whose first item is numbered 0 use the
                // value-add and nested searches below instead.
                if (!(oLineItemMaster.ConfiguratorID == m_gWindowAndDoorConfiguratorID && oLineItemMaster.LineItems.Count > 0 && oLineItemMaster.LineItems[0].Number == 0))
                {
                    foreach (clsLineItem oItem in oLineItemMaster)
                    {
                        if (dr.LineNumber == oLineItemMaster.NumberForDisplay.ToString() + "-" + oItem.Number.ToString())
                        {
                            m_iAttributeDisplayRowIndex = j;
                            break;
                        }
                    }
                }
                else
                {
                    bool bValueAdd = false;
                    if (oLineItemMaster.LineItems.Count > 0)
                    {
                        if (dr.Level == 0)
                        {
                            HasValueAddRow(dr, oLineItemMaster.LineItems[0], oLineItemMaster.NumberForDisplay, ref bValueAdd);
                        }
                    }
                    if (bValueAdd)
                    {
                        m_iAttributeDisplayRowIndex = j;
                    }
                    else
                    {
                        // A top-level row matches the master's own number, for example "3"; deeper
                        // rows are searched among nested items.
                        if (dr.Level == 0)
                        {
                            if (dr.LineNumber == oLineItemMaster.NumberForDisplay.ToString())
                            {
                                m_iAttributeDisplayRowIndex = j;
                            }
                        }
                        else
                        {
                            bool bExists = false;
                            RowExistsInLI(dr, oLineItemMaster.LineItems[0], ref bExists);
                            if (bExists)
                            {
                                m_iAttributeDisplayRowIndex = j;
                            }
                        }
                    }
                }
                // The first matching master wins.
                if (m_iAttributeDisplayRowIndex > -1)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Determines whether selected row exists in selected line item
        /// </summary>
        /// <param name="AttrRow"></param>
        /// <param name="LI"></param>
        /// <param name="Exists"></param>
        private void RowExistsInLI(AttributeDisplayRow AttrRow, clsLineItem LI, ref bool Exists)
        {
            if (Exists) return;
            foreach (clsLineItem Li in LI.LineItems)
            {
                if (AttrRow.LineNumber == Li.Number.ToString().PadLeft(3, '0'))
                {
                    Exists = true;

                }
                else
                {
                    RowExistsInLI(AttrRow, Li, ref Exists);
                }
            }
        }

        /// <summary>
        /// Check if the selected row is a value add row
        /// </summary>
        /// <param name="AttrRow">The attribute display row</param>
        /// <param name="lineItem">The line item</param>
        /// <param name="LineNumber">The line number</param>
        /// <param name="valueAddRowExists">True, if a value add row exists</param>
        private void HasValueAddRow(AttributeDisplayRow AttrRow, clsLineItem lineItem, int LineNumber, ref bool valueAddRowExists)
        {
            if (lineItem.ConfiguratorType == ConfiguratorTypes.ValueAdd)
            {
                if (AttrRow.LineNumber == LineNumber.ToString() + "-" + lineItem.Number.ToString())
                {
                    valueAddRowExists = true;
                    return;
                }
            }
            foreach (clsLineItem Li in lineItem.LineItems)
            {
                HasValueAddRow(AttrRow, Li, LineNumber, ref valueAddRowExists);
                if (valueAddRowExists)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Saves the height of attribute display rows.
        /// </summary>
        private void SaveHeightOfAttributeDisplayRows()
        {
            m_oHeightList = new List<int>() ;
            for (int i = 0; i < iGridAttributes.Rows.Count; i++)
            {
                m_oHeightList.Add(iGridAttributes.Rows[i].Height);
            }
           m_oHeightList.Add(iGridAttributes.Header.Height);

        }
        
        /// <summary>
        /// Resets the height of attribue display rows.
        /// </summary>
        private void ResetHeightOfAttribueDisplayRows()
        {
            if (iGridAttributes.Rows.Count + 1 != m_oHeightList.Count)
            {
                SaveHeightOfAttributeDisplayRows();
            }
            for (int i = 0; i < m_oHeightList.Count-1; i++)
            {
                iGridAttributes.Rows[i].Height = m_oHeightList[i];
            }
            iGridAttributes.Header.Height = m_oHeightList[m_oHeightList.Count-1];
        }

        /// <summary>
        /// Sign off is possible on alsmost every rows in grid except zeroth row which has the signoff for whole attributes.
        /// </summary>
        private void ReadOnlyRows()
        {
            if (m_bSignOffMode)
            {
                for (int i = 1; i < iGridAttributes.Rows.Count; i++)
                {
                    iGridAttributes.Rows[i].CellStyle.ReadOnly = iGBool.False;
                }
            }
        }
        /// <summary>
        /// Shows or hides the edit panel.
        /// </summary>
        private void ShowOrHideEditPanel()
        {
            bool bShowEditButton = false;
            if(iGridAttributes.Rows.Count > 0)
            if (AllowEditLineItem)
            {
                foreach (iGCol Col in iGridAttributes.Cols)
                {
                    if (Col.Visible)
                    {
                        bShowEditButton = true;
                        break;
                    }
                }
            }
            if (bShowEditButton)
            {
                iGridAttributes.Cursor = Cursors.Hand;
                pnlEdit.Visible = true;
            }
            else
            {
                iGridAttributes.Cursor = Cursors.Default;
                pnlEdit.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds only the rows from the data already loaded; columns and their visibility stay
        /// as they are.
        /// </summary>
        private void chkExtraLines_CheckedChanged(object sender, EventArgs e)
        {
            LoadGrid(m_oAdd);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VALDENORFormAttributeDisplay));
            iGColPattern iGColPattern1 = new TenTec.Windows.iGridLib.iGColPattern();
            iGColPattern iGColPattern2 = new TenTec.Windows.iGridLib.iGColPattern();
            iGColPattern iGColPattern3 = new TenTec.Windows.iGridLib.iGColPattern();
            this.iGridSettingsCol0CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.iGridSettingsCol0ColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.iGridSettingsCol1CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.iGridAttributes = new TenTec.Windows.iGridLib.iGrid();
            this.iGridSettings = new TenTec.Windows.iGridLib.iGrid();
            this.iGrid1DefaultCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.iGrid1DefaultColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.pnlDisclaimer = new System.Windows.Forms.Panel();
            this.lblDisclaimer = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkExtraLines = new System.Windows.Forms.CheckBox();
            this.pnlCustom = new System.Windows.Forms.Panel();
            this.pnlEdit = new System.Windows.Forms.Panel();
            this.btnEdit = new System.Windows.Forms.Button();
            this.pnlSelectAllIncon = new System.Windows.Forms.Panel();
            this.btnSelectAllConsistencies = new System.Windows.Forms.Button();
            this.pnlAcceptButton = new System.Windows.Forms.Panel();
            this.btnContinue = new System.Windows.Forms.Button();
            this.pnlExportButton = new System.Windows.Forms.Panel();
            this.btnExport = new System.Windows.Forms.Button();
            this.pnlCloseButton = new System.Windows.Forms.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.lblPreferenceMismatch = new System.Windows.Forms.Label();
            this.picPreferenceMismatch = new System.Windows.Forms.PictureBox();
            this.lblPreferenceMatches = new System.Windows.Forms.Label();
            this.picPreferenceMatches = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.chkShowInconsistencies = new System.Windows.Forms.CheckBox();
            this.chkShowSettings = new System.Windows.Forms.CheckBox();
            this.iGrid1RowTextColCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.iGColHdrStyleDesign1 = new TenTec.Windows.iGridLib.iGColHdrStyleDesign();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ttpIGridEditLineItem = new System.Windows.Forms.ToolTip(this.components);
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iGridAttributes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iGridSettings)).BeginInit();
            this.pnlDisclaimer.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlEdit.SuspendLayout();
            this.pnlSelectAllIncon.SuspendLayout();
            this.pnlAcceptButton.SuspendLayout();
            this.pnlExportButton.SuspendLayout();
            this.pnlCloseButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreferenceMismatch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreferenceMatches)).BeginInit();
            this.SuspendLayout();
            // 
            // iGridSettingsCol0CellStyle
            // 
            this.iGridSettingsCol0CellStyle.ValueType = typeof(string);
            // 
            // iGridSettingsCol1CellStyle
            // 
            this.iGridSettingsCol1CellStyle.SingleClickEdit = TenTec.Windows.iGridLib.iGBool.False;
            this.iGridSettingsCol1CellStyle.Type = TenTec.Windows.iGridLib.iGCellType.CheckBox;
            this.iGridSettingsCol1CellStyle.ValueType = typeof(bool);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Controls.Add(this.pnlDisclaimer);
            this.panel3.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.iGridAttributes);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.iGridSettings);
            // 
            // iGridAttributes
            // 
            this.iGridAttributes.BackColorEvenRows = System.Drawing.Color.White;
            this.iGridAttributes.BackColorOddRows = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(255)))), ((int)(((byte)(234)))));
            resources.ApplyResources(this.iGridAttributes, "iGridAttributes");
            this.iGridAttributes.FrozenArea.ColCount = 1;
            this.iGridAttributes.Name = "iGridAttributes";
            this.iGridAttributes.RowResizeMode = TenTec.Windows.iGridLib.iGRowResizeMode.Enabled;
            this.iGridAttributes.RowSelectionInCellMode = TenTec.Windows.iGridLib.iGRowSelectionInCellModeTypes.FocusedCell;
            this.iGridAttributes.RowTextStartColNear = 1;
            this.iGridAttributes.SelectionMode = TenTec.Windows.iGridLib.iGSelectionMode.MultiRangeExtended;
            this.iGridAttributes.AfterCommitEdit += new TenTec.Windows.iGridLib.iGAfterCommitEditEventHandler(this.iGridAttributes_AfterCommitEdit);
            this.iGridAttributes.CellMouseEnter += new TenTec.Windows.iGridLib.iGCellMouseEnterLeaveEventHandler(this.iGridAttributes_CellMouseEnter);
            this.iGridAttributes.CellDoubleClick += new TenTec.Windows.iGridLib.iGCellDoubleClickEventHandler(this.iGridAttributes_CellDoubleClick);
            this.iGridAttributes.CellClick += new TenTec.Windows.iGridLib.iGCellClickEventHandler(this.iGridAttributes_CellClick);
            this.iGridAttributes.ColOrderChanged += new TenTec.Windows.iGridLib.iGColOrderChangedEventHandler(this.iGridAttributes_ColOrderChanged);
            // 
            // iGridSettings
            // 
            iGColPattern1.CellStyle = this.iGridSettingsCol0CellStyle;
            iGColPattern1.ColHdrStyle = this.iGridSettingsCol0ColHdrStyle;
            iGColPattern1.Key = "Name";
            resources.ApplyResources(iGColPattern1, "iGColPattern1");
            iGColPattern2.CellStyle = this.iGridSettingsCol1CellStyle;
            iGColPattern2.ColHdrStyle = this.iGridSettingsCol0ColHdrStyle;
            iGColPattern2.Key = "Include";
            resources.ApplyResources(iGColPattern2, "iGColPattern2");
            iGColPattern3.CellStyle = this.iGridSettingsCol1CellStyle;
            iGColPattern3.ColHdrStyle = this.iGridSettingsCol0ColHdrStyle;
            iGColPattern3.Key = "ConsistencyCheck";
            resources.ApplyResources(iGColPattern3, "iGColPattern3");
            this.iGridSettings.Cols.AddRange(new TenTec.Windows.iGridLib.iGColPattern[] {
            iGColPattern1,
            iGColPattern2,
            iGColPattern3});
            this.iGridSettings.DefaultCol.CellStyle = this.iGrid1DefaultCellStyle;
            this.iGridSettings.DefaultCol.ColHdrStyle = this.iGrid1DefaultColHdrStyle;
            resources.ApplyResources(this.iGridSettings, "iGridSettings");
            this.iGridSettings.Header.Height = ((int)(resources.GetObject("iGridSettings.Header.Height")));
            this.iGridSettings.Name = "iGridSettings";
            this.iGridSettings.RowSelectionInCellMode = TenTec.Windows.iGridLib.iGRowSelectionInCellModeTypes.FocusedCell;
            this.iGridSettings.AfterCommitEdit += new TenTec.Windows.iGridLib.iGAfterCommitEditEventHandler(this.iGridSettings_EditCell);
            // 
            // pnlDisclaimer
            // 
            resources.ApplyResources(this.pnlDisclaimer, "pnlDisclaimer");
            this.pnlDisclaimer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlDisclaimer.Controls.Add(this.lblDisclaimer);
            this.pnlDisclaimer.Name = "pnlDisclaimer";
            // 
            // lblDisclaimer
            // 
            resources.ApplyResources(this.lblDisclaimer, "lblDisclaimer");
            this.lblDisclaimer.Name = "lblDisclaimer";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkExtraLines);
            this.panel2.Controls.Add(this.pnlCustom);
            this.panel2.Controls.Add(this.pnlEdit);
            this.panel2.Controls.Add(this.pnlSelectAllIncon);
            this.panel2.Controls.Add(this.pnlAcceptButton);
            this.panel2.Controls.Add(this.pnlExportButton);
            this.panel2.Controls.Add(this.pnlCloseButton);
            this.panel2.Controls.Add(this.lblPreferenceMismatch);
            this.panel2.Controls.Add(this.picPreferenceMismatch);
            this.panel2.Controls.Add(this.lblPreferenceMatches);
            this.panel2.Controls.Add(this.picPreferenceMatches);
            this.panel2.Controls.Add(this.lblMessage);
            this.panel2.Controls.Add(this.chkShowInconsistencies);
            this.panel2.Controls.Add(this.chkShowSettings);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // chkExtraLines
            // 
            resources.ApplyResources(this.chkExtraLines, "chkExtraLines");
            this.chkExtraLines.Checked = true;
            this.chkExtraLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExtraLines.Name = "chkExtraLines";
            this.chkExtraLines.UseVisualStyleBackColor = true;
            this.chkExtraLines.CheckedChanged += new System.EventHandler(this.chkExtraLines_CheckedChanged);
            // 
            // pnlCustom
            // 
            resources.ApplyResources(this.pnlCustom, "pnlCustom");
            this.pnlCustom.Name = "pnlCustom";
            // 
            // pnlEdit
            // 
            this.pnlEdit.Controls.Add(this.btnEdit);
            resources.ApplyResources(this.pnlEdit, "pnlEdit");
            this.pnlEdit.Name = "pnlEdit";
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // pnlSelectAllIncon
            // 
            this.pnlSelectAllIncon.Controls.Add(this.btnSelectAllConsistencies);
            resources.ApplyResources(this.pnlSelectAllIncon, "pnlSelectAllIncon");
            this.pnlSelectAllIncon.Name = "pnlSelectAllIncon";
            // 
            // btnSelectAllConsistencies
            // 
            resources.ApplyResources(this.btnSelectAllConsistencies, "btnSelectAllConsistencies");
            this.btnSelectAllConsistencies.Name = "btnSelectAllConsistencies";
            this.btnSelectAllConsistencies.UseVisualStyleBackColor = true;
            this.btnSelectAllConsistencies.Click += new System.EventHandler(this.btnSelectAllConsistencies_Click);
            // 
            // pnlAcceptButton
            // 
            this.pnlAcceptButton.Controls.Add(this.btnContinue);
            resources.ApplyResources(this.pnlAcceptButton, "pnlAcceptButton");
            this.pnlAcceptButton.Name = "pnlAcceptButton";
            // 
            // btnContinue
            // 
            resources.ApplyResources(this.btnContinue, "btnContinue");
            this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // pnlExportButton
            // 
            this.pnlExportButton.Controls.Add(this.btnExport);
            resources.ApplyResources(this.pnlExportButton, "pnlExportButton");
            this.pnlExportButton.Name = "pnlExportButton";
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // pnlCloseButton
            // 
            this.pnlCloseButton.Controls.Add(this.buttonClose);
            resources.ApplyResources(this.pnlCloseButton, "pnlCloseButton");
            this.pnlCloseButton.Name = "pnlCloseButton";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // lblPreferenceMismatch
            // 
            resources.ApplyResources(this.lblPreferenceMismatch, "lblPreferenceMismatch");
            this.lblPreferenceMismatch.Name = "lblPreferenceMismatch";
            // 
            // picPreferenceMismatch
            // 
            resources.ApplyResources(this.picPreferenceMismatch, "picPreferenceMismatch");
            this.picPreferenceMismatch.Name = "picPreferenceMismatch";
            this.picPreferenceMismatch.TabStop = false;
            // 
            // lblPreferenceMatches
            // 
            resources.ApplyResources(this.lblPreferenceMatches, "lblPreferenceMatches");
            this.lblPreferenceMatches.Name = "lblPreferenceMatches";
            // 
            // picPreferenceMatches
            // 
            resources.ApplyResources(this.picPreferenceMatches, "picPreferenceMatches");
            this.picPreferenceMatches.Name = "picPreferenceMatches";
            this.picPreferenceMatches.TabStop = false;
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.BackColor = System.Drawing.SystemColors.Control;
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Name = "lblMessage";
            // 
            // chkShowInconsistencies
            // 
            resources.ApplyResources(this.chkShowInconsistencies, "chkShowInconsistencies");
            this.chkShowInconsistencies.Name = "chkShowInconsistencies";
            this.chkShowInconsistencies.UseVisualStyleBackColor = true;
            this.chkShowInconsistencies.CheckedChanged += new System.EventHandler(this.chkShowInconsistencies_CheckChanged);
            // 
            // chkShowSettings
            // 
            resources.ApplyResources(this.chkShowSettings, "chkShowSettings");
            this.chkShowSettings.Name = "chkShowSettings";
            this.chkShowSettings.UseVisualStyleBackColor = true;
            this.chkShowSettings.CheckedChanged += new System.EventHandler(this.chkShowSettings_CheckedChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "XPMatchesPreference.png");
            this.imageList1.Images.SetKeyName(1, "XPDoesNotMatchPreference.png");
            // 
            // VALDENORFormAttributeDisplay
            // 
            this.AcceptButton = this.btnContinue;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.panel3);
            this.Name = "VALDENORFormAttributeDisplay";
            this.Load += new System.EventHandler(this.FormAttributeDisplay_Load);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iGridAttributes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iGridSettings)).EndInit();
            this.pnlDisclaimer.ResumeLayout(false);
            this.pnlDisclaimer.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlEdit.ResumeLayout(false);
            this.pnlSelectAllIncon.ResumeLayout(false);
            this.pnlAcceptButton.ResumeLayout(false);
            this.pnlExportButton.ResumeLayout(false);
            this.pnlCloseButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreferenceMismatch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreferenceMatches)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        
    }
}
