/*
 * Offers the caller's ValidRotationAngles, with 0 added, in a drop-down list. RotationAngle is
 * read on load to preselect an entry and is overwritten only when OK parses the chosen text, so
 * Cancel leaves it as it was.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Lets the user pick the angle, in degrees clockwise, to show the drawing at, from the valid angles.
    /// </summary>
    public class FormRotationAngle : Form
    {
        private ComboBox cboAngle;
        private Button btnOK;
        private Button btnCancel;
        private float m_fRotationAngle;

        public FormRotationAngle()
        {
            InitializeComponent();
            ValidRotationAngles = new ArrayList();
        }

        /// <summary>
        /// The angles (float) offered; 0 is always offered.
        /// </summary>
        public ArrayList ValidRotationAngles { get; set; }

        public float RotationAngle
        {
            get { return m_fRotationAngle; }
            set { m_fRotationAngle = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ArrayList alAngles = new ArrayList(ValidRotationAngles);
            if (!alAngles.Contains(0f))
                alAngles.Insert(0, 0f);
            foreach (float fAngle in alAngles)
                cboAngle.Items.Add(fAngle.ToString(CultureInfo.CurrentCulture));
            // IndexOf gives -1 for an angle that is not offered, and then the first entry is
            // chosen; e.g. angles {90, 180} with RotationAngle 45 become {0, 90, 180} and "0" is
            // selected.
            cboAngle.SelectedIndex = Math.Max(0, alAngles.IndexOf(m_fRotationAngle));
        }

        private void InitializeComponent()
        {
            this.cboAngle = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.cboAngle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAngle.SetBounds(12, 12, 166, 21);
            this.cboAngle.Name = "cboAngle";
            this.btnOK.SetBounds(22, 44, 75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.SetBounds(103, 44, 75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(190, 78);
            this.Controls.Add(this.cboAngle);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FormRotationAngle";
            this.Text = "Rotation";
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            float fAngle;
            // The text is parsed back with the same culture it was written in; if parsing fails
            // the angle stays unchanged but the dialog still closes with OK.
            if (cboAngle.SelectedItem != null && float.TryParse((string)cboAngle.SelectedItem, NumberStyles.Float, CultureInfo.CurrentCulture, out fAngle))
                m_fRotationAngle = fAngle;
            this.DialogResult = DialogResult.OK;
        }
    }
}
