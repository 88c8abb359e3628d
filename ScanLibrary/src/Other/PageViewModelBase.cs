/*
 * Base class that gives view models INotifyPropertyChanged, so WPF bindings refresh when a derived
 * class calls OnPropertyChanged with a property name.
 */
using System.ComponentModel;

namespace ScanLibrary.Other
{
    public abstract class PageViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
