/*
 * Gives view models one method that raises PropertyChanged for a named property, which WPF
 * bindings listen to.
 */
using System.ComponentModel;

namespace CsvParser.ViewModels
{
    internal class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
