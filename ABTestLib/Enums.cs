/*
 * Option sets stored on an ABTest. TestMeasurement is a flags set with power-of-two values, so
 * ClosingRate | TotalCustomerPrice is 5. The XML form stores member names, so renaming a member
 * breaks stored tests.
 */
using System;

namespace ABTestLib
{
    [Flags]
    public enum TestMeasurement : long
    {
        None = 0,
        ClosingRate = 1,
        NumberOfQuotesSold = 2,
        TotalCustomerPrice = 4
    }

    public enum TestMetric : byte
    {
        Increase = 0,
        Lift = 1
    }

    public enum ABTestStatus : byte
    {
        Current = 0,
        Complete = 1
    }

    public enum ABTestGroupAssignmentType : byte
    {
        Targeted = 0,
        Random = 1
    }

    public enum ABTestGroup : byte
    {
        None = 0,
        Control = 1,
        Treatment = 2
    }
}
