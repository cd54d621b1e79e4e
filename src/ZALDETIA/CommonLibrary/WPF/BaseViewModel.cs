using System.ComponentModel;

namespace ZALDETIA.CommonLibrary.WPF
{
    /// <summary>
    /// Base of the WPF view models: raises PropertyChanged for a property by name.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
