namespace ZALDETIA.SchedulerNET
{
	#region NegativeQtyInventoryAdjustmentAlertType 
	
	/// <summary>Indicates how A negative quantity inventory adjustment generates an alert.</summary>
	public enum NegativeQtyInventoryAdjustmentAlertType 
	{
		/// <summary>None</summary>
		None = 0, 
		/// <summary>Soft stop</summary>
		SoftStop = 1, 
		/// <summary>Hard stop</summary>
		HardStop = 2, 
	}
	#endregion // NegativeQtyInventoryAdjustmentAlertType
	#region ScanAssemblyToShipmentLoadChildAssembliesVisibilityValues 
	
	/// <summary>Child off FG assemblies visibility values.</summary>
	public enum ScanAssemblyToShipmentLoadChildAssembliesVisibilityValues 
	{
		/// <summary>Visible</summary>
		Visible = 0, 
		/// <summary>Locked</summary>
		Locked = 1, 
		/// <summary>Hidden</summary>
		Hidden = 2, 
	}
	#endregion // ScanAssemblyToShipmentLoadChildAssembliesVisibilityValues
	#region ScanAssemblyToShipmentLoadChildDefaultValues 
	
	/// <summary>Child off FG assemblies default values.</summary>
	public enum ScanAssemblyToShipmentLoadChildDefaultValues 
	{
		/// <summary>Checked</summary>
		Checked = 0, 
		/// <summary>Unchecked</summary>
		Unchecked = 1, 
	}
	#endregion // ScanAssemblyToShipmentLoadChildDefaultValues
}
