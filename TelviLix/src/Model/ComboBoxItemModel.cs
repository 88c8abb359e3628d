/*
 * Adds a list of choices and a bindable selected choice to a text box item; only
 * SelectedPosibility raises a change notification, and reassigning Posibilities does not.
 */
using System.Collections.Generic;

namespace TelviLix.Model
{
    internal class ComboBoxItemModel : TextBoxItemModel
    {
        public ComboBoxItemModel(IEnumerable<object> posibilities)
        {
            Posibilities = posibilities;
        }

        public IEnumerable<object> Posibilities { get; set; }

        private object _selectedPosibility;
        public object SelectedPosibility
        {
            get => _selectedPosibility;
            set
            {
                _selectedPosibility = value;
                OnPropertyChanged("SelectedPosibility");
            }
        }
    }
}
