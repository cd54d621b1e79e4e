/*
 * Declares a component type whose constructor hands its id and implementation object unchanged to
 * the base constructor.
 */
namespace nsoftware.core {
	using System.Drawing.Design;

	internal class CoreComponent : CoreComponentBase {
		internal CoreComponent(int id, nsoftware.core.j2cs.CoreComponent impl) : base(id, impl) {
		}
	}
}
