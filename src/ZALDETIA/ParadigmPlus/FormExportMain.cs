/*
 * Builds a dialog with one tab for each export object of kind Data that an ExportManager supplies,
 * and links the form to a help topic. The constructor runs the designer setup first, which creates
 * the tab control. It then sets up the help provider and stores the manager and icon. It calls
 * LoadControls last, because that method needs both the tab control and the manager. Each Data
 * object is cast to a UserControl, docked into a new tab page named after its display name, and
 * then asked to refresh its data.
 */
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus
{
    using System.Drawing;

    public class FormExportMain : Form
    {
        // Help File
        private System.Windows.Forms.HelpProvider hpHelpProvider;
        private const string HELP_FILE_NAME = "BrabeRen.chm";
        private const string HELP_FILE_TOPIC = @"BrabeRen/The_Tools_Menu/The_Tools_Menu.htm";

        /// <summary>
        /// Constructor of the FormExportMain
        /// </summary>
        public FormExportMain(System.Drawing.Icon icon, ExportManager exportManager)
        {
            // This must run before LoadControls, because it creates tabControl1, which
            // LoadControls adds pages to.
            this.InitializeComponent();
            this.hpHelpProvider = new System.Windows.Forms.HelpProvider();
            this.HelpButton = true;
            this.hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            // With the Topic navigator, help for the form opens the page at HELP_FILE_TOPIC inside
            // HELP_FILE_NAME rather than searching for a keyword.
            this.hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            this.hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            this.hpHelpProvider.SetShowHelp(this, true);
            // This must be assigned before LoadControls, which walks its ExportObjects.
            this.oExportManager = exportManager;
            this.Icon = icon;
            this.LoadControls();
        }

        private ExportManager oExportManager;

        #region Controls

        private TabControl tabControl1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExportMain));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // FormExportMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "FormExportMain";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        /// <summary>
        /// Load controls inside the tab
        /// </summary>
        private void LoadControls()
        {
            // An object whose ObjectType is not Data is skipped and gets no tab.
            foreach (IExportManager importManager in this.oExportManager.ExportObjects)
            {
                ExportObjectType eControlType = importManager.ObjectType;

                if (eControlType == ExportObjectType.Data)
                {
                    // New TabPage
                    TabPage tabpage = new TabPage();
                    // The cast throws InvalidCastException if a Data export object is not a
                    // UserControl.
                    UserControl uc = (UserControl)importManager;

                    this.tabControl1.SuspendLayout();
                    tabpage.SuspendLayout();
                    this.SuspendLayout();

                    //                    
                    // uc
                    //
                    uc.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                                | AnchorStyles.Right;
                    // The control takes the form's location and size, but the Fill docking set
                    // below resizes it to the tab page.
                    uc.Location = this.Location;
                    uc.Size = this.Size;
                    uc.Name = importManager.DisplayName;
                    uc.TabIndex = 0;
                    uc.Dock = System.Windows.Forms.DockStyle.Fill;

                    // 
                    // tabpage
                    // 
                    tabpage.Text = importManager.DisplayName;
                    tabpage.Controls.Add(uc);

                    // 
                    // tabControl1
                    // 
                    this.tabControl1.TabPages.Add(tabpage);

                    // Layout resumes only after the page is added, so the docked control is laid
                    // out in its final parent.
                    this.tabControl1.ResumeLayout(true);
                    tabpage.ResumeLayout(true);
                    this.ResumeLayout(true);

                    // refresh the data of the control
                    ((IExportManager)uc).ReFreshData();
                }
            }
        }
    }
}
