/*
 * Backs the product selection step. The user picks a pay parent from the main view model's
 * catalog, marks hardware rows to buy with amounts, attaches item IDs and chooses a payment type.
 * Checkbox and amount-text events from the view recompute the running totals with and without VAT,
 * and these totals are formatted with the first row's currency sign. Picked item IDs are kept on
 * each Hardware as one string separated by a comma and a space. AddItemId, BuyAmountChanged and
 * Reset move IDs between that string and the row's ItemId pool. Continue validates the cart; when
 * it finds no errors, it copies the selection, payment type, language, total and validation type
 * to the main view model and navigates to personal data entry.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System;
using System.Reflection;
using log4net;
using WelviTia.Views;
using WelviTia.Models;
using WelviTia.Utils;
using WelviTia.Enums;

namespace WelviTia.ViewModels
{
    public class ChooseProductsViewModel : BaseViewModel
    {
        /// <summary>
        /// Logger named after this class. It records pay parent changes and the exceptions that
        /// Reset and AddItemId catch and swallow.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private MainWindowViewModel _vmMainWin;
        private ChooseProductsView _chooseProductView;
        private ObservableCollection<Hardware> _hardwareStore;
        private PayParent _selectedPayParent;
        private string _currentPriceWithoutVat;
        private string _currentPriceWithVat;
        private bool _beforeSendIsVisible;
        private bool _afterSendIsVisible;
        /// <summary>
        /// The row currently selected in the hardware list. AddItemId and the ID trimming in
        /// BuyAmountChanged act only on this row.
        /// </summary>
        private Hardware _selectedItemInHardwareStore;


        /// <summary>
        /// Wires the three commands to their methods and pre-checks the first payment type, so
        /// GetSelectedPaymentType returns that type until the user picks another. Both price
        /// strings stay null until a checkbox or amount event first computes them.
        /// </summary>
        public ChooseProductsViewModel(MainWindowViewModel vmMainWin, ChooseProductsView chooseProductsView)
        {
            _vmMainWin = vmMainWin;
            _chooseProductView = chooseProductsView;
            CommandContinue = new CommandGeneric(Continue);
            CommandReset = new CommandGeneric(Reset);
            CommandAddItemId = new CommandGeneric(AddItemId);
            // This assignment keeps a reference to the main view model's catalog collection, so a
            // selection made here uses the same PayParent objects that the main view model holds.
            PayParents = _vmMainWin.HardwareCatalog;
            PaymentTypes = PaymentTypesUtils.PaymentTypes;
            PaymentTypes[0].IsChecked = true;
            _currentPriceWithoutVat = null;
            _currentPriceWithVat = null;
            _beforeSendIsVisible = true;
            _afterSendIsVisible = false;
        }

        public ObservableCollection<PayParent> PayParents { get; set; }

        public ObservableCollection<Hardware> HardwareStore
        {
            get { return _hardwareStore; }
            set
            {
                _hardwareStore = value;
                OnPropertyChanged("HardwareStore");
            }
        }

        /// <summary>
        /// Switching the pay parent first runs Reset against the previous store, which returns its
        /// picked IDs to their pools and clears amounts, and only then replaces the store. The new
        /// value must not be null, because its Name, Id and HardwareStore are read right away.
        /// </summary>
        public PayParent SelectedPayParent
        {
            get { return _selectedPayParent; }
            set
            {
                Reset();
                _selectedPayParent = value;
                OnPropertyChanged("SelectedPayParent");
                log.Info($"Selected PayParent set to {_selectedPayParent.Name} (Id {_selectedPayParent.Id}). Updating HardwareStore.");
                HardwareStore = _selectedPayParent.HardwareStore;
                if (_selectedPayParent.HardwareStore.Count > 0)
                {
                    // VAT columns are hidden when the first row's WithoutVat is 1 and shown for
                    // any other value; for example, WithoutVat 0 shows them. With an empty store,
                    // the previous visibility is kept.
                    WithVatIsVisible = _selectedPayParent.HardwareStore[0].WithoutVat == 1 ? false : true;
                }
                // WithVatIsVisible is an auto-property that raises no notification itself, so its
                // change is announced here by hand.
                OnPropertyChanged("WithVatIsVisible");
                OnPropertyChanged("HardwareStore");
                log.Info("HardwareStore successfully changed");
            }
        }

        public string CurrentPriceWithoutVat
        {
            get { return _currentPriceWithoutVat; }
            set
            {
                _currentPriceWithoutVat = value;
                OnPropertyChanged("CurrentPriceWithoutVat");
            }
        }

        public string CurrentPriceWithVat
        {
            get { return _currentPriceWithVat; }
            set
            {
                _currentPriceWithVat = value;
                OnPropertyChanged("CurrentPriceWithVat");
            }
        }

        public bool BeforeSendIsVisible
        {
            get { return _beforeSendIsVisible; }
            set
            {
                _beforeSendIsVisible = value;
                OnPropertyChanged("BeforeSendIsVisible");
            }
        }
        public bool AfterSendIsVisible
        {
            get { return _afterSendIsVisible; }
            set
            {
                _afterSendIsVisible = value;
                OnPropertyChanged("AfterSendIsVisible");
            }
        } 

        /// <summary>
        /// Only the SelectedPayParent setter raises change notification for this property.
        /// </summary>
        public bool WithVatIsVisible { get; set; } = false;

        public ObservableCollection<PaymentType> PaymentTypes { get; set; }

        public List<Language> Languages
        {
            get
            {
                return LanguagesUtils.Languages;
            }
        }

        /// <summary>
        /// Stays null until the view binds a choice, and Continue passes it to the main view model
        /// unchanged.
        /// </summary>
        public Language InvoiceLanguage { get; set; } = null;

        public Hardware SelectedItemInHardwareStore
        {
            get { return _selectedItemInHardwareStore; }
            set
            {
                _selectedItemInHardwareStore = value;
                OnPropertyChanged("SelectedItemInHardwareStore");
            }
        }

        public ICommand CommandContinue { get; set; }

        public ICommand CommandReset { get; set; }

        public ICommand CommandAddItemId { get; set; }

        /// <summary>
        /// Collects every validation problem into one message instead of stopping at the first one:
        /// nothing marked to buy, per-row amount and ID problems, and no payment type chosen.
        /// errorMessage starts as null, and C# string concatenation treats null as empty, so the
        /// first += works.
        /// </summary>
        public void Continue()
        {
            string errorMessage = null;
            bool isAnythingChecked = false;
            // A null store means no pay parent has been chosen yet. This case is reported on its
            // own, and the method returns early.
            if (HardwareStore == null)
            {
                Messages.MsgError(Properties.Resources.ChooseProductsVM_CantContinueOnStep2_Part1 + "\n" + Properties.Resources.ChooseProductsVM_HardwareStoreNull + "\n" + Properties.Resources.ChooseProductsVM_CantContinueOnStep2_Part2);
                return;
            }
            foreach (Hardware hardware in HardwareStore)
            {
                if (hardware.Buy == true)
                {
                    isAnythingChecked = true;
                    break;
                }
            }
            if (!isAnythingChecked)
            {
                errorMessage += Properties.Resources.ChooseProductsVM_NoProductInserted + "\n";
            }
            errorMessage += CheckHardwareStoreInputValues();
            PaymentType selectedPaymentType = GetSelectedPaymentType();
            if (selectedPaymentType == null)
            {
                errorMessage += Properties.Resources.ChooseProductsVM_NoPaymentType + "\n";
            }
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                SelectedPayParent.HardwareStore = HardwareStore;
                _vmMainWin.SelectedPayParent = SelectedPayParent;
                _vmMainWin.SelectedPaymentType = selectedPaymentType;
                _vmMainWin.InvoiceLanguage = InvoiceLanguage;
                // The total is recovered from the displayed text by removing the first row's
                // currency sign. For example, "125.50 €" becomes "125.50 ", which decimal.Parse
                // accepts because it allows trailing whitespace by default. Parsing uses the
                // current culture, the same one decimal.ToString used to produce the text.
                _vmMainWin.TotalPriceWithoutVat = decimal.Parse(CurrentPriceWithoutVat.Replace(HardwareStore[0].CurrencySign, null));
                // CheckWhatValidate reads SelectedPaymentType and TotalPriceWithoutVat from the
                // main view model, so both must be assigned above before this call.
                _vmMainWin.ValidationType = CheckWhatValidate();
                _vmMainWin.ButtonInsertPersonalDataIsEnabled = true;

                _vmMainWin.GoUcInsertPersonalData();
            }
            else
            {
                Messages.MsgError(Properties.Resources.ChooseProductsVM_CantContinueOnStep2_Part1 + $":\n{errorMessage}\n" + Properties.Resources.ChooseProductsVM_CantContinueOnStep2_Part2);
            }
        }

        /// <summary>
        /// Clears every row of the current store: amounts and row totals go to zero, Buy is
        /// unchecked, and each picked ID is split off the string and added back to that row's
        /// ItemId pool. Exceptions are logged and swallowed, so a failure can leave the store
        /// partly reset. The displayed price strings are not recalculated here.
        /// </summary>
        public void Reset()
        {
            try
            {
                if (HardwareStore != null)
                {
                    foreach (Hardware hardware in HardwareStore)
                    {
                        hardware.BuyAmount = 0;
                        hardware.TotalPriceWithoutVat = 0;
                        if (!string.IsNullOrWhiteSpace(hardware.PickedItemIds))
                        {
                            // Replaces ", " with "," before splitting, so "A1, B2" yields A1 and
                            // B2 without leading spaces.
                            var takenHardwareVariableArray = hardware.PickedItemIds.Replace(", ", ",").Split(',');
                            foreach (string takenHardwareVariable in takenHardwareVariableArray)
                            {
                                hardware.ItemId.Add(takenHardwareVariable);
                            }
                        }
                        hardware.PickedItemIds = null;
                        hardware.Buy = false;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error($"Reseting shopping cart failed. Exception message - {e.Message}. Exception stack trace - {e.StackTrace}");
            }
        }

        /// <summary>
        /// Appends one item ID to the selected row's picked list. An ID chosen from the row's pool
        /// takes priority over a manually typed one. The chosen ID is removed from the pool; a
        /// typed ID is not. The row must be marked Buy with a positive amount, and an ID is
        /// appended only while fewer than BuyAmount are already picked.
        /// </summary>
        public void AddItemId()
        {
            try
            {
                if (SelectedItemInHardwareStore != null)
                {
                    if (SelectedItemInHardwareStore.Buy == true)
                    {
                        if (SelectedItemInHardwareStore.BuyAmount <= 0)
                        {
                            Messages.MsgError(Properties.Resources.ChooseProductsVM_BuyAmountNotInserted_Part1 + " " + SelectedItemInHardwareStore.Description + ". " + Properties.Resources.ChooseProductsVM_BuyAmountNotInserted_Part2);
                            return;
                        }
                        if (!string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.SelectedItemId))
                        {
                            // The first ID needs no count check, because BuyAmount has already
                            // been confirmed to be at least 1.
                            if (string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.PickedItemIds))
                            {
                                SelectedItemInHardwareStore.PickedItemIds += SelectedItemInHardwareStore.SelectedItemId;
                                SelectedItemInHardwareStore.ItemId.Remove(SelectedItemInHardwareStore.SelectedItemId);
                                // Writes the row back into the collection so that bound lists
                                // refresh.
                                UpdateHardwareStore();
                            }
                            else if (SelectedItemInHardwareStore.PickedItemIds.Replace(", ", ",").Split(',').Length < SelectedItemInHardwareStore.BuyAmount)
                            {
                                if (!string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.PickedItemIds))
                                {
                                    SelectedItemInHardwareStore.PickedItemIds += ", ";
                                }
                                // Example: with BuyAmount 2 and PickedItemIds "A1", the count is
                                // 1, which is below 2, so B2 is appended to give "A1, B2". A third
                                // attempt reports that there would be more IDs than the buy
                                // amount.
                                SelectedItemInHardwareStore.PickedItemIds += SelectedItemInHardwareStore.SelectedItemId;
                                SelectedItemInHardwareStore.ItemId.Remove(SelectedItemInHardwareStore.SelectedItemId);
                                UpdateHardwareStore();
                            }
                            else
                            {
                                Messages.MsgError(Properties.Resources.ChooseProductsVM_MoreItemIdThanBuyAmount);
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.ManualInputItemId))
                        {
                            if (string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.PickedItemIds))
                            {
                                SelectedItemInHardwareStore.PickedItemIds += SelectedItemInHardwareStore.ManualInputItemId;
                            }
                            else if (SelectedItemInHardwareStore.PickedItemIds.Replace(", ", ",").Split(',').Length < SelectedItemInHardwareStore.BuyAmount)
                            {
                                if (!string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.PickedItemIds))
                                {
                                    SelectedItemInHardwareStore.PickedItemIds += ", ";
                                }
                                SelectedItemInHardwareStore.PickedItemIds += SelectedItemInHardwareStore.ManualInputItemId;
                                UpdateHardwareStore();
                            }
                            else
                            {
                                Messages.MsgError(Properties.Resources.ChooseProductsVM_MoreItemIdThanBuyAmount);
                            }
                        }
                    }
                    else
                    {
                        Messages.MsgError(Properties.Resources.ChooseProductsVM_BuyNotChecked);
                    }
                }
                else
                {
                    Messages.MsgError(Properties.Resources.ChooseProductsVM_NoItemIdSelected + " " + SelectedItemInHardwareStore?.Description);
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, and no message is shown to the user.
                log.Error("Failed to add item Id for Product " + SelectedItemInHardwareStore?.Description + ". Exception details - " + e.ToString());
            }
        }

        /// <summary>
        /// Runs on every change to an amount text. It recomputes both totals as the sum of
        /// BuyAmount times unit price over rows marked Buy, then trims the selected row's picked
        /// IDs if the amount dropped below their count. The total text uses the first row's
        /// currency sign, so the store must hold at least one row.
        /// </summary>
        public void BuyAmountChanged(object sender, TextChangedEventArgs e)
        {
            if (HardwareStore != null)
            {
                decimal currentPriceWithoutVat = new decimal();
                decimal currentPriceWithVat = new decimal();
                foreach (var item in HardwareStore)
                {
                    if (item.Buy == true)
                    {
                        // Example: two bought rows, 2 × 10 and 1 × 5, give a total of 25 without
                        // VAT.
                        currentPriceWithoutVat = currentPriceWithoutVat + (item.BuyAmount * item.PriceWithoutVat);
                        currentPriceWithVat = currentPriceWithVat + (item.BuyAmount * item.PriceWithVat);
                    }
                }
                CurrentPriceWithoutVat = currentPriceWithoutVat.ToString() + " " + HardwareStore[0].CurrencySign;
                CurrentPriceWithVat = currentPriceWithVat.ToString() + " " + HardwareStore[0].CurrencySign;
                if (SelectedItemInHardwareStore != null)
                {
                    if (!string.IsNullOrWhiteSpace(SelectedItemInHardwareStore.PickedItemIds))
                    {
                        string[] takenHardwareVariables = SelectedItemInHardwareStore.PickedItemIds.Replace(", ", ",").Split(',');
                        // Example: picked "A, B, C" with BuyAmount now 1 keeps "A" and returns B
                        // and C to the ItemId pool. Only the selected row is trimmed.
                        if (takenHardwareVariables.Length > SelectedItemInHardwareStore.BuyAmount)
                        {
                            SelectedItemInHardwareStore.PickedItemIds = null;
                            for (int i = 0; i < takenHardwareVariables.Length; i++)
                            {
                                if (i < SelectedItemInHardwareStore.BuyAmount)
                                {
                                    // A separator goes before every kept ID except the first.
                                    if (i != 0)
                                    {
                                        SelectedItemInHardwareStore.PickedItemIds += ", ";
                                    }
                                    SelectedItemInHardwareStore.PickedItemIds += takenHardwareVariables[i];
                                }
                                else
                                {
                                    SelectedItemInHardwareStore.ItemId.Add(takenHardwareVariables[i]);
                                }
                            }
                            UpdateHardwareStore();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes both totals in the same way as BuyAmountChanged, without touching any picked
        /// IDs.
        /// </summary>
        public void CheckBoxChecked(object sender, RoutedEventArgs e)
        {
            if (HardwareStore != null)
            {
                decimal currentPriceWithoutVat = new decimal();
                decimal currentPriceWithVat = new decimal();
                foreach (var item in HardwareStore)
                {
                    if (item.Buy == true)
                    {
                        currentPriceWithoutVat = currentPriceWithoutVat + (item.BuyAmount * item.PriceWithoutVat);
                        currentPriceWithVat = currentPriceWithVat + (item.BuyAmount * item.PriceWithVat);
                    }
                }
                CurrentPriceWithoutVat = currentPriceWithoutVat.ToString() + " " + HardwareStore[0].CurrencySign;
                CurrentPriceWithVat = currentPriceWithVat.ToString() + " " + HardwareStore[0].CurrencySign;
            }                
        }

        /// <summary>
        /// Recomputes the totals, which already exclude the unchecked row because its Buy is false,
        /// and then sets that row's BuyAmount to zero. The row is taken from the DataContext of the
        /// element that raised the event; if that is not a Hardware, nothing is zeroed.
        /// </summary>
        public void CheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            if (HardwareStore != null)
            {
                decimal currentPriceWithoutVat = new decimal();
                decimal currentPriceWithVat = new decimal();
                foreach (var item in HardwareStore)
                {
                    if (item.Buy == true)
                    {
                        currentPriceWithoutVat = currentPriceWithoutVat + (item.BuyAmount * item.PriceWithoutVat);
                        currentPriceWithVat = currentPriceWithVat + (item.BuyAmount * item.PriceWithVat);
                    }
                }
                CurrentPriceWithoutVat = currentPriceWithoutVat.ToString() + " " + HardwareStore[0].CurrencySign;
                CurrentPriceWithVat = currentPriceWithVat.ToString() + " " + HardwareStore[0].CurrencySign;
                Hardware uncheckedHardware = (e.OriginalSource as FrameworkElement)?.DataContext as Hardware;
                if (uncheckedHardware != null)
                {
                    uncheckedHardware.BuyAmount = 0;
                }
            }
        }
        
        /// <summary>
        /// Pushes the current cart, payment type and validation type to the main view model,
        /// without the checks that Continue runs and without updating the total. CheckWhatValidate
        /// uses the payment type set on the line before and the total the main view model already
        /// holds. Any exception makes the method return false instead of propagating.
        /// </summary>
        public bool UpdateBoughtItems()
        {
            try
            {
                SelectedPayParent.HardwareStore = HardwareStore;
                _vmMainWin.SelectedPayParent = SelectedPayParent;
                _vmMainWin.SelectedPaymentType = GetSelectedPaymentType();
                _vmMainWin.ValidationType = CheckWhatValidate();
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Finds the first row whose HardwareTypeId and Description match the selected item and
        /// writes the selected object back into that slot. Assigning through the
        /// ObservableCollection indexer raises a replace notification, so bound lists redraw the
        /// row with its changed IDs. Both HardwareStore and SelectedItemInHardwareStore must be
        /// non-null.
        /// </summary>
        private void UpdateHardwareStore()
        {
            for (int i = 0; i < HardwareStore.Count; i++)
            {
                if (HardwareStore[i].HardwareTypeId == SelectedItemInHardwareStore.HardwareTypeId &&
                    HardwareStore[i].Description == SelectedItemInHardwareStore.Description)
                {
                    HardwareStore[i] = SelectedItemInHardwareStore;
                    break;
                }
            }
        }
        /// <summary>
        /// Builds one line per problem for rows marked Buy, and returns an empty string when it
        /// finds none. A zero amount is reported as a missing amount, or as nothing on storage when
        /// CountOnStorage is zero. Rows with MandatoryItemId 1 need at least BuyAmount picked IDs;
        /// other rows are checked against the storage count.
        /// </summary>
        private string CheckHardwareStoreInputValues()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Hardware hardware in HardwareStore)
            {
                if (hardware.Buy == true)
                {
                    if (hardware.Buy == true && hardware.BuyAmount == 0)
                    {
                        if (hardware.CountOnStorage != 0)
                        {
                            sb.AppendLine(hardware.Description + " - " +
                                Properties.Resources.ChooseProductsVM_NoBuyAmountInserted);
                        }
                        else
                        {
                            sb.AppendLine(hardware.Description + " - " +
                                Properties.Resources.ChooseProductsVM_ZeroOnStorage);
                        }
                    }
                    // Number of picked IDs; a null list counts as zero.
                    int takenHardwareVariableAmount = hardware.PickedItemIds != null ? hardware.PickedItemIds.Replace(", ", ",").Split(',').Length : 0;
                    if (hardware.MandatoryItemId == 1)
                    {
                        if (hardware.PickedItemIds != null)
                        {
                            if (hardware.PickedItemIds.Replace(", ", ",").Split(',').Length < hardware.BuyAmount)
                            {
                                sb.AppendLine(hardware.Description + " - " +
                                    Properties.Resources.ChooseProductsVM_NeedMoreItemIds);
                            }
                        }
                        else
                        {
                            sb.AppendLine(hardware.Description + " - " +
                                Properties.Resources.ChooseProductsVM_NoItemIdInserted);
                        }

                    }
                    else if (hardware.CountOnStorage - hardware.BuyAmount < hardware.ItemId.Count)
                    {
                        // This branch is reached when the storage count minus the amount is less
                        // than the number of free IDs in the pool. Example: CountOnStorage 10, 9
                        // free IDs, none picked and BuyAmount 3 gives 7 < 9. The message then
                        // reports 10 − 9 = 1, then 3, then 3 − 1 − 0 = 2.
                        sb.AppendLine(hardware.Description + " - " +
                            Properties.Resources.ChooseProductsVM_AddMoreItemId_Part1 + " " +
                            (hardware.CountOnStorage - (hardware.ItemId.Count + takenHardwareVariableAmount)) + " " +
                            Properties.Resources.ChooseProductsVM_AddMoreItemId_Part2 + " - " +
                            hardware.BuyAmount + ". " +
                            Properties.Resources.ChooseProductsVM_AddMoreItemId_Part3 + " - " +
                            (hardware.BuyAmount - (hardware.CountOnStorage - (hardware.ItemId.Count + takenHardwareVariableAmount)) - takenHardwareVariableAmount));
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Chooses how much buyer data the next step validates, based on the main view model's
        /// payment type short name, compared case-sensitively. "card" needs only name and surname.
        /// "invoice" with a zero total without VAT uses the pay parent's billing data plus name and
        /// surname. Anything else, including an invoice with a non-zero total, needs all personal
        /// data. The main view model's SelectedPaymentType must be non-null.
        /// </summary>
        private ValidationTypes CheckWhatValidate()
        {
            if (_vmMainWin.SelectedPaymentType.ShortName == "card")
            {
                return ValidationTypes.OnlyNameAndSurname;
            }
            if (_vmMainWin.SelectedPaymentType.ShortName == "invoice" && _vmMainWin.TotalPriceWithoutVat == 0)
            {
                return ValidationTypes.FillPayParentBillingDataNameAndSurname;
            }
            return ValidationTypes.InsertAllDataAboutPerson;
        }

        /// <summary>
        /// Returns the first checked payment type, or null when none is checked; Continue reports
        /// the null case as an error.
        /// </summary>
        private PaymentType GetSelectedPaymentType()
        {
            foreach (PaymentType paymentType in PaymentTypes)
            {
                if (paymentType.IsChecked == true)
                {
                    return paymentType;
                }
            }
            return null;
        }
    }
}
