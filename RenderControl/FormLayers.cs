/*
 * Shows the caller's LayerTag objects as a check list. The list reference is kept rather than
 * copied, so ticking an entry sets that shared tag's fVisible at once and raises LayersChanged,
 * and listeners can redraw while the window stays open.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Lets the user choose which layers of the drawing are shown. Each check or uncheck changes the
    /// LayerTag at once and raises LayersChanged.
    /// </summary>
    public class FormLayers : Form
    {
        public delegate void LayersChangedHandler();

        /// <summary>
        /// Raised after a layer was shown or hidden.
        /// </summary>
        public event LayersChangedHandler LayersChanged;

        private readonly ArrayList m_alLayers;
        private CheckedListBox lstLayers;
        private Button btnOK;

        public FormLayers(ref ArrayList Layers)
        {
            m_alLayers = Layers ?? new ArrayList();
            InitializeComponent();
            // Every element must be a LayerTag, or the foreach cast throws.
            foreach (LayerTag oTag in m_alLayers)
                lstLayers.Items.Add(oTag, oTag.fVisible);
            // The handler is hooked only after filling, so no check state set while adding items
            // reaches it.
            lstLayers.ItemCheck += lstLayers_ItemCheck;
        }

        private void InitializeComponent()
        {
            this.lstLayers = new CheckedListBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.lstLayers.CheckOnClick = true;
            this.lstLayers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstLayers.SetBounds(8, 8, 224, 220);
            this.lstLayers.Name = "lstLayers";
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.SetBounds(157, 236, 75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(240, 267);
            this.Controls.Add(this.lstLayers);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FormLayers";
            this.Text = "Layers";
            this.ResumeLayout(false);
        }

        private void lstLayers_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((LayerTag)lstLayers.Items[e.Index]).fVisible = (e.NewValue == CheckState.Checked);
            if (LayersChanged != null)
                LayersChanged();
        }
    }
}
