// Stand-in for the VectorDraw (VDStdLib5) type-library interface vdFigure, which the event delegates of
// Interop.VDStdLib5 name. The VectorDraw COM engine is outside code that cannot be had here; no member is called.
namespace VDStdLib5
{
    public interface vdFigure
    {
    }
}
