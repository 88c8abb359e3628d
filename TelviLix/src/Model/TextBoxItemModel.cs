/*
 * Bindable state for one form field: label, value and hint, plus required, enabled and visible
 * flags. Each setter stores the value and calls OnPropertyChanged with the property name as a
 * string, even when the value is unchanged, so the string must match the property name if the
 * property is renamed. The flags start false, so a new item is disabled and hidden until they are
 * set.
 */
using TelviLix.ViewModel;

namespace TelviLix.Model
{
    internal class TextBoxItemModel : BaseViewModel
    {

        private string _label;
        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        private string _value;
        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }
        private string _hint;

        public string Hint
        {
            get => _hint;
            set
            {
                _hint = value;
                OnPropertyChanged("Hint");
            }
        }
        private bool _isRequired;
        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                OnPropertyChanged("IsRequired");
            }
        }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
    }
}
