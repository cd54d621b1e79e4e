/*
 * Three button states, with None as the zero default value.
 */
namespace QuaneniaSoftware.Controls {

    internal enum TabStripPanelButtonState {
        None = 0,
        Hover = 1,
        Pressed = 2
    }
}
