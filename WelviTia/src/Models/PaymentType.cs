/*
 * Describes one payment method by its short code and display name. Its IsChecked flag starts false
 * and raises a change notification through BaseViewModel, so a bound selection control can reflect
 * it.
 */
using WelviTia.ViewModels;

namespace WelviTia.Models
{
    public class PaymentType : BaseViewModel
    {
        private bool _isChecked;

        public PaymentType(string shortName, string longName) : base()
        {
            this.ShortName = shortName;
            this.LongName = longName;
            this._isChecked = false;
        }
        public bool IsChecked
        {
            get => this._isChecked;
            set
            {
                this._isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public string ShortName { get; set; }
        public string LongName { get; set; }
    }
}
