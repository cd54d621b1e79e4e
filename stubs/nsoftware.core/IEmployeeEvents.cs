// Stand-in for the absent engine's event sink of the employee component (nsoftware.core).
namespace nsoftware.core
{
  internal interface IEmployeeEvents : IComponentEvents
  {
  }
}
