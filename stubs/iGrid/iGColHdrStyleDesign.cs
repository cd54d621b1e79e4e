// Stand-in for 10Tec's iGrid (TenTec.Windows.iGridLib): the designer's header style holder (the form declares one).
namespace TenTec.Windows.iGridLib
{
    public class iGColHdrStyleDesign : iGColHdrStyle
    {
    }
}
