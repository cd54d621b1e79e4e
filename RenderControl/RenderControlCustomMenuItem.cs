/*
 * Describes a custom context-menu entry by ID, name and standard action; all three are set once by
 * the constructor and cannot be changed afterwards.
 */
namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// A custom item of the RenderControl's context menu.
    /// </summary>
    public class RenderControlCustomMenuItem
    {
        public RenderControlCustomMenuItem(string ID, string Name, RenderControlCustomMenuItemStandardActions StandardAction)
        {
            this.ID = ID;
            this.Name = Name;
            this.StandardAction = StandardAction;
        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public RenderControlCustomMenuItemStandardActions StandardAction { get; private set; }
    }
}
