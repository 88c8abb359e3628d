/*
 * Raises PropertyChanged for the given property name so that WPF bindings on derived view models
 * refresh; when nothing has subscribed, the call does nothing.
 */
using System.ComponentModel;

namespace WelviTia.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
