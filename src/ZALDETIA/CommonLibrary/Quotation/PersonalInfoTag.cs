using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Who made a quote: the user and the machine.
    /// </summary>
    public struct PersonalInfoTag
    {
        public Guid gUserID;
        public Guid gMachineID;
    }
}
