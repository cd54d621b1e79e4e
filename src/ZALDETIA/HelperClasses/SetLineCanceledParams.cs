using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using System;
using System.Drawing;

namespace ZALDETIA.HelperClasses
{
	/// <summary>
	/// Inputs and outputs for canceling a line item master. FailureMessage and HardDeleted are
	/// filled in as results.
	/// </summary>
	public class SetLineCanceledParams
	{
		/// <summary>
        /// The Quote
        /// </summary>
        public clsQuotation Quote { get; set; }
        /// <summary>
        /// The Line Item Master
        /// </summary>
        public clsLineItemMaster LIM { get; set; }
        /// <summary>
        /// The canceled status to set.
        /// </summary>
        public CanceledStatus CancelledStatus { get; set; }
        /// <summary>
        /// Flag determining whether to supress UI Warnings
        /// </summary>
        public bool SuppressUI { get; set; }
        /// <summary>
        /// Out value of custom failure messages.
        /// </summary>
        public String FailureMessage { get; set; }
        /// <summary>
        /// Method to call to show confirm fee dialog.
        /// </summary>
        public Func<Icon, double, double> ShowCancelFee { get; set; }
        /// <summary>
        /// Out value determining whether this was hard deleted.
        /// </summary>
        public bool HardDeleted { get; set; }
        public bool CustomerCancel { get; set; }
        /// <summary>
        /// App Object
        /// </summary>
        public clsApplicationObject AppObject { get; set; }
        /// <summary>
        /// Programming points.
        /// </summary>
        public AProgrammingPoints ProgrammingPoints { get; set; }
        /// <summary>
        /// line Item Master holding the cancel fee.
        /// </summary>
        public clsLineItemMaster CanceledFeeLIM { get; set; }
        public bool SecondMeasure { get; set; }
        /// <summary>
        /// The value to preset in the show cancel fee window.
        /// </summary>
        public double? PresetCancelFee { get; set; }
	}
}
