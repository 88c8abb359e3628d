/*
 * Base view model that raises PropertyChanged for a given property name; nothing happens when no
 * listener is attached.
 */
using System.ComponentModel;

namespace BradaTix.ViewModels
{
    public class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
