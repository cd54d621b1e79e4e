using ZALDETIA.CustomUIFramework.Modularity;

namespace ZALDETIA.CustomUIFramework.Views
{
    /// <summary>A module's view: a Windows Forms control or a WPF element.</summary>
    public interface IView
    {
        IModule Module { get; set; }

        string ViewName { get; set; }
    }
}
