// Stand-in for the ADODB interop library (Microsoft ActiveX Data Objects), which no registry serves:
// the autoloader (006) imports its namespace and uses none of its types, so the namespace alone is
// declared. Compiled into CommonLibrary (see CommonLibrary.csproj).
namespace ADODB
{
}
