using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Finds the styles of the line-item list in its resource dictionary. A key names the kind
    /// (Base or Custom), the target element, the place (header or row), optionally one or two
    /// columns, and the view, e.g. "Base_TextBlock_Header_Price_Full".
    /// </summary>
    public static class StyleHelper
    {
        public enum StyleTypes
        {
            Base,
            Custom
        }

        public enum StyleTargets
        {
            Border,
            ColumnDefinition,
            GridSplitter,
            Image,
            TextBlock
        }

        public enum StyleLocations
        {
            Header,
            Row
        }

        public static string CreateStyleKeyName(StyleTypes type, StyleTargets target, StyleLocations location, LineItemControlViews view)
        {
            return type + "_" + target + "_" + location + "_" + view;
        }

        public static string CreateStyleKeyName(StyleTypes type, StyleTargets target, StyleLocations location, LineItemDisplayColumns column, LineItemControlViews view)
        {
            return type + "_" + target + "_" + location + "_" + column + "_" + view;
        }

        public static string CreateStyleKeyName(StyleTypes type, StyleTargets target, StyleLocations location, LineItemDisplayColumns column, LineItemDisplayColumns subColumn, LineItemControlViews view)
        {
            return type + "_" + target + "_" + location + "_" + column + "_" + subColumn + "_" + view;
        }

        /// <summary>
        /// The keys go from general to specific: the last one the dictionary holds wins. Null when
        /// none is found (the element keeps its default look).
        /// </summary>
        public static Style GetStyle(ResourceDictionary styles, params string[] keys)
        {
            Style found = null;
            if (styles == null)
                return null;
            foreach (string key in keys)
            {
                Style style = styles.Contains(key) ? styles[key] as Style : null;
                if (style != null)
                    found = style;
            }
            return found;
        }

        public static void ApplyImageStyle(ResourceDictionary styles, Image image, LineItemDisplayColumns column, LineItemControlViews view, StyleLocations location)
        {
            Style style = GetStyle(styles,
                CreateStyleKeyName(StyleTypes.Base, StyleTargets.Image, location, view),
                CreateStyleKeyName(StyleTypes.Base, StyleTargets.Image, location, column, view),
                CreateStyleKeyName(StyleTypes.Custom, StyleTargets.Image, location, view),
                CreateStyleKeyName(StyleTypes.Custom, StyleTargets.Image, location, column, view));
            if (style != null)
                image.Style = style;
        }

        /// <summary>
        /// Brand logos are looked up under the icon's name in place of a column ("..._BrandsIcon_...").
        /// </summary>
        public static void ApplyBrandImageStyle(ResourceDictionary styles, Image image, IconTypes icon, LineItemControlViews view, StyleLocations location)
        {
            Style style = GetStyle(styles,
                CreateStyleKeyName(StyleTypes.Base, StyleTargets.Image, location, view),
                StyleTypes.Base + "_" + StyleTargets.Image + "_" + location + "_" + icon + "_" + view,
                CreateStyleKeyName(StyleTypes.Custom, StyleTargets.Image, location, view),
                StyleTypes.Custom + "_" + StyleTargets.Image + "_" + location + "_" + icon + "_" + view);
            if (style != null)
                image.Style = style;
        }
    }
}
