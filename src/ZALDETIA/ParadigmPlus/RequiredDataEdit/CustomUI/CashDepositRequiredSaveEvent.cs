using ZALDETIA.CustomUIFramework.Events;

namespace ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI
{
    /// <summary>Published by the pay terms editor when it saves; the payload is the pay terms' ID.</summary>
    public class CashDepositRequiredSaveEvent : CustomUIEvent<object>
    {
    }
}
