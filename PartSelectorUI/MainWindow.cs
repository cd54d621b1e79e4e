using System.Windows;
using Solvotia.Parts.Library;

namespace PartSelectorUI
{
    /// <summary>
    /// The part selector's window: hosts PartsMainControl, which closes it with the dialog result on Accept/Cancel.
    /// </summary>
    public class MainWindow : Window
    {
        public MainWindow(PartSelectorMainContext context)
        {
            PartsMainControl partsMainControl = new PartsMainControl();
            partsMainControl.Initialize(this);
            DataContext = context;
            Content = partsMainControl;
        }
    }
}
