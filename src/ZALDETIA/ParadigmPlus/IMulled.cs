namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A unit that mulls join on its sides (a window of a window group).</summary>
    public interface IMulled
    {
        MullList TopMulls { get; }
        MullList BottomMulls { get; }
        MullList LeftMulls { get; }
        MullList RightMulls { get; }
    }
}
