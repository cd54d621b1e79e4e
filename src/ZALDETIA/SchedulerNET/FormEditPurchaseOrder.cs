using System.Windows.Forms;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// The purchase order editor the host opens through DisplayPurchaseOrderHandler; its callers here
    /// use only what every form has (DialogResult, FormClosed, Dispose).
    /// </summary>
    public class FormEditPurchaseOrder : Form
    {
    }
}
