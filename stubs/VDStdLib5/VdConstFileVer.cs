// Stand-in for the VectorDraw (VDStdLib5) type-library enumeration VdConstFileVer, which the event delegates of
// Interop.VDStdLib5 name. The VectorDraw COM engine is outside code that cannot be had here; no value is read.
namespace VDStdLib5
{
    public enum VdConstFileVer
    {
    }
}
