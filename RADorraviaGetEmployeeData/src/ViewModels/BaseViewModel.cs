/*
 * Base class for the view models, giving them property change notification for WPF bindings.
 */
namespace RADorraviaGetEmployeeData.ViewModels
{
    public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region variables

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        public void OnPropertyChanged(string propertyName)
        {
            // The event stays null until a binding subscribes. Without this check, raising it with
            // no listeners would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
