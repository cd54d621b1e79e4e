namespace ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI
{
    /// <summary>A custom view of the pay terms editor's cash deposit rules.</summary>
    public interface ICashDepositRulesView
    {
    }
}
