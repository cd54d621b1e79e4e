using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ZALDETIA.CustomUIFramework.Views;

namespace ZALDETIA.CustomUIFramework.Utilities
{
    /// <summary>Puts a module's view on a Windows Forms host: a control as it is, a WPF element in an ElementHost.</summary>
    public static class ViewHostHelper
    {
        public static Control GetHostControl(IView View)
        {
            Control oControl = View as Control;
            return oControl ?? GetElementHost(View);
        }

        // Kept apart so that Windows Forms views don't need WPF loaded (it isn't under Mono).
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Control GetElementHost(IView View)
        {
            System.Windows.UIElement oElement = View as System.Windows.UIElement;
            if (oElement != null)
            {
                return new ElementHost { Child = oElement };
            }
            throw new ArgumentException("A view must be a Windows Forms control or a WPF element.", "View");
        }
    }
}
