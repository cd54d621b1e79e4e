/*
 * Pairs an order type, business segment and client with a workflow name, and compares and prints
 * values by those three keys.
 */
using System;

namespace ZALDETIA.CommonLibrary
{
public struct WorkflowAssociation
{
    /// <summary>
    /// OrderType Value
    /// </summary>
    public int OrderType;

    public int BusinessSegment;

    public string WorkflowName;

    public Guid ClientID;

    public override bool Equals(object obj)
    {
		if (!(obj is WorkflowAssociation)) {
			return false;
		}
		WorkflowAssociation wf = (WorkflowAssociation)obj;
        // WorkflowName is left out, so two values that differ only in name are equal.
        if (OrderType == wf.OrderType && BusinessSegment == wf.BusinessSegment && ClientID.Equals(wf.ClientID)) {
			return true;
		}
		return false;
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	public override string ToString()
	{
		// Output looks like "3\t7\t<guid>", also without WorkflowName.
		return OrderType.ToString() + "\t" + BusinessSegment.ToString() + "\t" + ClientID.ToString();
	}

    
};
}
