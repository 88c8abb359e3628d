using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelviLix.ViewModel
{
    /// <summary>
    /// view model with notify property changed
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// call this mehtod to notify about changed property
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
