/*
 * Five icon kinds coded 1 to 5; they are not flags, since X | LeftArrow equals LeftArrowFilled.
 */
namespace QuaneniaSoftware.Controls {

    internal enum TabStripPanelIconType {
        X = 0x1,
        LeftArrow = 0x2,
        LeftArrowFilled = 0x3,
        RightArrow = 0x4,
        RightArrowFilled = 0x5,
    }
}
