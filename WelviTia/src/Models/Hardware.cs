/*
 * Represents one purchasable hardware item as a bindable object. It inherits BaseViewModel to
 * raise property-change notifications, holds catalog data such as prices, currency and the
 * available item IDs, and tracks whether the user buys the item and how many. Setting BuyAmount
 * checks the amount against CountOnStorage, recomputes the line total without VAT and raises
 * notifications for both the amount and the total. An amount above stock shows an error message
 * and resets both values to zero.
 */
using WelviTia.Utils;
using WelviTia.ViewModels;
using System.Collections.ObjectModel;

namespace WelviTia.Models
{
    public class Hardware : BaseViewModel
    {
        /// <summary>
        /// Writing this public field directly goes around BuyAmount, so the stock check, the total
        /// recalculation and the notifications are all skipped.
        /// </summary>
        public int _buyAmount;
        bool _buy;
        int _countOnStorage;
        string _selectedItemId;
        string _pickedItemIds;
        decimal _totalPriceWithoutVat;

        /// <summary>
        /// countOnStorage goes straight to the backing field, so no change notification fires
        /// during construction. The selection state starts empty: no picked IDs, a zero total, a
        /// zero amount and not bought.
        /// </summary>
        public Hardware(string hardwareTypeId, string description, decimal priceWithVat, decimal priceWithoutVat, string currency,
            string currencySign, int countOnStorage, ObservableCollection<string> itemId, int isCard, int mandatoryItemId, int withoutVat)
        {
            this.HardwareTypeId = hardwareTypeId;
            this.Description = description;
            this.PriceWithVat = priceWithVat;
            this.PriceWithoutVat = priceWithoutVat;
            this.Currency = currency;
            this.CurrencySign = currencySign;
            this._countOnStorage = countOnStorage;
            this.ItemId = itemId;
            this.IsCard = isCard;
            this.MandatoryItemId = mandatoryItemId;
            this.WithoutVat = withoutVat;

            this._pickedItemIds = null;
            this._totalPriceWithoutVat = 0;
            this._buyAmount = 0;
            this._buy = false;
        }

        public string HardwareTypeId { get; set; }
        public string Description { get; set; }
        public decimal PriceWithVat { get; set; }
        public decimal PriceWithoutVat { get; set; }
        public string Currency { get; set; }
        public string CurrencySign { get; set; }
        public int CountOnStorage
        {
            get { return this._countOnStorage; }
            set
            {
                this._countOnStorage = value;
                OnPropertyChanged("CountOnStorage");
            }
        }
        /// <summary>
        /// The setter is plain, so replacing the whole collection raises no notification; only
        /// changes inside the ObservableCollection are observed.
        /// </summary>
        public ObservableCollection<string> ItemId { get; set; }

        public string SelectedItemId
        {
            get { return this._selectedItemId; }
            set
            {
                this._selectedItemId = value;
                OnPropertyChanged("SelectedItemId");
            }
        }

        public string ManualInputItemId { get; set; }

        public string PickedItemIds
        {
            get { return this._pickedItemIds; }
            set
            {
                this._pickedItemIds = value;
                OnPropertyChanged("PickedItemIds");
            }
        }

        public int IsCard { get; set; }
        public int MandatoryItemId { get; set; }
        public int WithoutVat { get; set; }

        public decimal TotalPriceWithoutVat
        {
            get { return this._totalPriceWithoutVat; }
            set
            {
                this._totalPriceWithoutVat = value;
                OnPropertyChanged("TotalPriceWithoutVat");
            }
        }

        public int BuyAmount
        {
            get { return this._buyAmount; }
            set
            {
                // Example: with 5 in stock and PriceWithoutVat 12.50, setting 3 stores 3 and a
                // total of 37.50, while setting 6 shows the error and resets both the amount and
                // the total to 0.
                if(value <= this.CountOnStorage)
                {
                    this._buyAmount = value;
                    // The total is written to its backing field rather than through
                    // TotalPriceWithoutVat, so its notification is raised by hand on the next
                    // line.
                    this._totalPriceWithoutVat = this._buyAmount * this.PriceWithoutVat;
                    OnPropertyChanged("TotalPriceWithoutVat");
                    OnPropertyChanged("BuyAmount");
                }
                else
                {
                    // The text is built from two localized resource fragments placed around the
                    // stock count, followed by the item description.
                    Messages.MsgError(string.Format("{0} {1} {2} {3}",
                        Properties.Resources.Hardware_BuyAmount_Part1, this.CountOnStorage, Properties.Resources.Hardware_BuyAmount_Part2,
                        this.Description));

                    // Resetting to 0 also makes the total 0. Both notifications fire so bound
                    // views drop the rejected value.
                    this._buyAmount = 0;
                    this._totalPriceWithoutVat = this._buyAmount * this.PriceWithoutVat;
                    OnPropertyChanged("TotalPriceWithoutVat");
                    OnPropertyChanged("BuyAmount");
                }
            }
        }

        public bool Buy
        {
            get { return this._buy; }
            set
            {
                this._buy = value;
                OnPropertyChanged("Buy");
            }
        }
    }
}
