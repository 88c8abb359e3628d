/*
 * Backs the form where the buyer enters personal data and, optionally, company billing data, and
 * validates it through IDataErrorInfo. Bindings query the indexer per property, which runs the
 * matching Validator check chosen by the main window's ValidationType and by BuyOnCompany. The
 * indexer records or clears the message in a shared error dictionary that IsValid reads. Continue
 * copies the fields into a BillingInformation on MainWindowViewModel and moves to the send-order
 * step. Most properties are plain auto-properties, so each method that changes them raises
 * OnPropertyChanged itself, which refreshes the bindings and reruns validation.
 */
using WelviTia.Enums;
using WelviTia.Models;
using WelviTia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace WelviTia.ViewModels
{
    public class InsertPersonalDataViewModel : BaseViewModel, IDataErrorInfo
    {
        #region fields
        /// <summary>
        /// Owning main window view model. It supplies ValidationType and the selected pay parent,
        /// and it receives BuyerInformation and the navigation calls.
        /// </summary>
        private MainWindowViewModel _vmMainWin;

        private bool _buyOnCompany;
        private bool _beforeSendIsVisible;
        private bool _afterSendIsVisible;

        /// <summary>
        /// Maps a property name to its current error message. It changes only when the indexer
        /// runs, so it reflects the last validation the bindings requested rather than the current
        /// field values.
        /// </summary>
        private Dictionary<string, string> _errorCollection = new Dictionary<string, string>();
        #endregion // fields

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region constructors
        public InsertPersonalDataViewModel(MainWindowViewModel vmMainWin)
        {
            FirstInicialization = true;

            // Assigned before anything that reads it, because FillCompanyData at the end of the
            // constructor dereferences it.
            _vmMainWin = vmMainWin;

            CommandContinue = new CommandGeneric(Continue, null);
            CommandResetInputData = new CommandGeneric(ResetInputData, null);
            CommandGoBack = new CommandGeneric(GoBack, null);

            // Set without a change notification, which is not needed before the view binds.
            IndexOfCountry = 0;

            // default values
            _buyOnCompany = false;

            // The form starts in its before-send state: the entry part is shown and the after-send
            // part is hidden.
            _beforeSendIsVisible = true;
            _afterSendIsVisible = false;

            // fill company data if it is nessesary
            FillCompanyData();
        }
        #endregion // constructors

        #region properties
        #region private
        private bool FirstInicialization { get; set; }
        #endregion // private 

        #region public
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public CountryItem Country { get; set; }
        public int IndexOfCountry { get; set; }
        public string Email { get; set; }

        public string CompanyName { get; set; }
        public string CompanyStreet { get; set; }
        public string CompanyStreetNumber { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyZipCode { get; set; }
        public CountryItem CompanyCountry { get; set; }
        public int IndexOfCompanyCountry { get; set; }
        public string CompanyRegistrationNumber { get; set; }
        public string CompanyVat { get; set; }
        public string CompanyRnVat { get; set; }

        /// <summary>
        /// The setter clears all company fields on every assignment, even when the value is
        /// unchanged. Code that fills company data must therefore set BuyOnCompany first.
        /// </summary>
        public bool BuyOnCompany
        {
            get { return _buyOnCompany; }
            set
            {
                _buyOnCompany = value;
                OnPropertyChanged("BuyOnCompany");

                // CompanyCountry is not among the fields cleared.
                ResetCompanyInputData();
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
        /// Every read returns a newly parsed list from CountriesUtils, so items from two reads are
        /// separate CountryItem instances.
        /// </summary>
        public List<CountryItem> Countries
        {
            get { return CountriesUtils.Countries; }
        }

        /// <summary>
        /// Holds a color string from Colors. FillCompanyData sets it, with a notification,
        /// according to the validation mode.
        /// </summary>
        public string TextBoxBackgroundColor { get; set; }
        #endregion // public
        #endregion // properties

        #region commands
        /// <summary>
        /// Command for proceed
        /// </summary>
        public ICommand CommandContinue { get; set; }
        /// <summary>
        /// Command for reset input data
        /// </summary>
        public ICommand CommandResetInputData { get; set; }
        /// <summary>
        /// Command for back
        /// </summary>
        public ICommand CommandGoBack { get; set; }
        #endregion // commands

        #region command methods
        /// <summary>
        /// Continue if is input data valid
        /// </summary>
        public void Continue()
        {
            // IsValid only knows the errors recorded by the indexer, so a field whose validation
            // was never requested counts as valid.
            if (IsValid)
            {
                _vmMainWin.ButtonSendIsEnabled = true;

                // Takes a snapshot of the current personal and company field values into a new
                // BillingInformation on the main window view model.
                _vmMainWin.BuyerInformation = new BillingInformation(FirstName, LastName,
                    Street, StreetNumber, City, ZipCode, Country, Email, BuyOnCompany,
                    CompanyName, CompanyStreet, CompanyStreetNumber, CompanyCity, CompanyZipCode, CompanyCountry, CompanyRegistrationNumber, CompanyVat, CompanyRnVat);

                _vmMainWin.GoUcSendOrder();
            }
            else
                Messages.MsgError(Properties.Resources.InsertPersonalDataVM_FillRequiredItems);
        }
        /// <summary>
        /// Reset all input data
        /// </summary>
        public void ResetInputData()
        {
            // Each field is set to null and then announced, so the bindings read the empty value
            // and the indexer validates it again.
            try
            {
                log.Info("Reseting inserterd personal data");

                FirstName = null;
                OnPropertyChanged("FirstName");

                LastName = null;
                OnPropertyChanged("LastName");

                Street = null;
                OnPropertyChanged("Street");

                StreetNumber = null;
                OnPropertyChanged("StreetNumber");

                City = null;
                OnPropertyChanged("City");

                ZipCode = null;
                OnPropertyChanged("ZipCode");

                // default item
                Country = Countries[0];
                // The country falls back to the first list entry. An empty or null list throws
                // there, the catch logs the error, and the fields after it are not reset.
                OnPropertyChanged("Country");

                Email = null;
                OnPropertyChanged("Email");

                // Company fields are cleared only when buying on a company; BuyOnCompany itself
                // keeps its value.
                if (BuyOnCompany)
                    ResetCompanyInputData();

                log.Info("Inserted personal data reseted");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a reset can stop partway without the
                // caller being told.
                log.Error("Error while reseting input data. Exception message - " + ex.Message + ". Exception StackTrace - " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Go back
        /// </summary>
        public void GoBack()
        {
            _vmMainWin.GoUcChooseProducts();
        }
        #endregion // command methods

        #region validation
        /// <summary>
        /// True when no error message is recorded. Error joins all recorded messages with new
        /// lines.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return string.IsNullOrWhiteSpace(Error);
            }
        }
        public string Error
        {
            get
            {
                return string.Join(Environment.NewLine, _errorCollection.Values);
            }
        }

        /// <summary>
        /// IDataErrorInfo indexer that bindings call with a property name. It returns the error
        /// text, or null when the value is valid, and keeps _errorCollection in step with that
        /// answer.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string result = null;

                switch (property)
                {
                    case "FirstName":
                        result = Validator.ValidateFirstName(FirstName);
                        break;
                    case "LastName":
                        result = Validator.ValidateLastName(LastName);
                        break;
                    case "Street":
                        // Address, country and email checks run only in the
                        // InsertAllDataAboutPerson mode; in any other mode these fields always
                        // pass. First and last name are checked in every mode.
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateStreetOrCity(Street, ValidateInputTypes.Person);
                        break;
                    case "StreetNumber":
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateStreetNumber(StreetNumber, ValidateInputTypes.Person);
                        break;
                    case "City":
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateStreetOrCity(City, ValidateInputTypes.Person);
                        break;
                    case "ZipCode":
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateZipCode(ZipCode, ValidateInputTypes.Person);
                        break;
                    case "Country":
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateCountry(Country.ShortName, ValidateInputTypes.Person);
                        break;
                    case "Email":
                        if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
                            result = Validator.ValidateEmail(Email);
                        break;

                        // company
                    case "CompanyName":
                        // Company fields are checked only while BuyOnCompany is true. Once it is
                        // unticked, the next query for each company field clears its recorded
                        // error.
                        if (BuyOnCompany)
                            result = Validator.ValidateCompanyName(CompanyName);
                        break;
                    case "CompanyStreet":
                        if (BuyOnCompany)
                            result = Validator.ValidateStreetOrCity(CompanyStreet, ValidateInputTypes.Company);
                        break;
                    case "CompanyStreetNumber":
                        if (BuyOnCompany)
                            result = Validator.ValidateStreetNumber(CompanyStreetNumber, ValidateInputTypes.Company);
                        break;
                    case "CompanyCity":
                        if (BuyOnCompany)
                            result = Validator.ValidateStreetOrCity(CompanyCity, ValidateInputTypes.Company);
                        break;
                    case "CompanyZipCode":
                        if (BuyOnCompany)
                            result = Validator.ValidateZipCode(CompanyZipCode, ValidateInputTypes.Company);
                        break;
                    case "CompanyCountry":
                        if (BuyOnCompany)
                            result = Validator.ValidateCountry(CompanyCountry.ShortName, ValidateInputTypes.Company);
                        break;
                    case "CompanyRegistrationNumber":
                        // The registration number, the VAT number and the combined number all use
                        // the same validator.
                        if (BuyOnCompany)
                            result = Validator.ValidateCompanyRnVat(CompanyRegistrationNumber);
                        break;
                    case "CompanyVat":
                        if (BuyOnCompany)
                            result = Validator.ValidateCompanyRnVat(CompanyVat);
                        break;
                    case "CompanyRnVat":
                        if (BuyOnCompany)
                            result = Validator.ValidateCompanyRnVat(CompanyRnVat);
                        break;
                }

                // Keeps the dictionary in line with the answer: a valid result removes a stale
                // message, and an invalid one adds or overwrites it. For example, an invalid
                // FirstName records an entry and IsValid is false. After a correction, the next
                // query removes the entry and IsValid can turn true. Property names outside the
                // switch return null.
                if (result == null && _errorCollection.ContainsKey(property))
                    _errorCollection.Remove(property);

                if (result != null)
                    _errorCollection[property] = result;

                return result;
            }
        }
        #endregion // validation

        #region methods
        /// <summary>
        /// Copies the fields into BuyerInformation as Continue does, but without validation or
        /// navigation.
        /// </summary>
        public void UpdateBuyerInfo()
        {
            var buyerInfo = new BillingInformation(FirstName, LastName,
                Street, StreetNumber, City, ZipCode, Country, Email, BuyOnCompany,
                CompanyName, CompanyStreet, CompanyStreetNumber, CompanyCity,
                CompanyZipCode, CompanyCountry, CompanyRegistrationNumber, CompanyVat, CompanyRnVat);

            _vmMainWin.BuyerInformation = buyerInfo;
        }
        /// <summary>
        /// Fill company data by selected PayParent
        /// </summary>
        public void FillCompanyData()
        {
            // In the FillPayParentBillingDataNameAndSurname mode, company data comes from the
            // selected pay parent. BuyOnCompany is set before the fields are filled, because its
            // setter clears them.
            if (_vmMainWin.ValidationType == ValidationTypes.FillPayParentBillingDataNameAndSurname)
            {
                BuyOnCompany = true;

                // In this mode SelectedPayParent and its BillingData must be set.
                var billingData = _vmMainWin.SelectedPayParent.BillingData;

                CompanyName = billingData.FirmName;
                OnPropertyChanged("CompanyName");

                CompanyStreet = billingData.AddressStreet;
                OnPropertyChanged("CompanyStreet");

                CompanyStreetNumber = billingData.AddressStreetNumber;
                OnPropertyChanged("CompanyStreetNumber");

                CompanyCity = billingData.AddressCity;
                OnPropertyChanged("CompanyCity");

                CompanyZipCode = billingData.AddressZipCode;
                OnPropertyChanged("CompanyZipCode");

                // Matches the stored country code against ShortName exactly. With no match, Find
                // returns null and CompanyCountry stays null.
                CompanyCountry = Countries.Find(x => x.ShortName == billingData.AddressCountry);
                OnPropertyChanged("CompanyCountry");

                CompanyRegistrationNumber = billingData.Ic;
                OnPropertyChanged("CompanyRegistrationNumber");

                CompanyVat = billingData.Dic;
                OnPropertyChanged("CompanyVat");

                CompanyRnVat = billingData.IcDph;
                OnPropertyChanged("CompanyRnVat");

                TextBoxBackgroundColor = Colors.TextBoxBgOptional;
                OnPropertyChanged("TextBoxBackgroundColor");
            }
            else
            {
                // In other modes buying on a company is turned off. The setter already clears the
                // company fields, and the lines below set them to null again and reset the
                // country.
                BuyOnCompany = false;

                CompanyName = null;
                OnPropertyChanged("CompanyName");

                CompanyStreet = null;
                OnPropertyChanged("CompanyStreet");

                CompanyStreetNumber = null;
                OnPropertyChanged("CompanyStreetNumber");

                CompanyCity = null;
                OnPropertyChanged("CompanyCity");

                CompanyZipCode = null;
                OnPropertyChanged("CompanyZipCode");

                // default value
                CompanyCountry = Countries.First();

                CompanyRegistrationNumber = null;
                OnPropertyChanged("CompanyRegistrationNumber");

                CompanyVat = null;
                OnPropertyChanged("CompanyVat");

                CompanyRnVat = null;
                OnPropertyChanged("CompanyRnVat");
            }

            // The final background color depends only on this check: required styling for
            // InsertAllDataAboutPerson, optional styling otherwise. It overrides any color set
            // above.
            if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
            {
                TextBoxBackgroundColor = Colors.TextBoxBgRequired;
                OnPropertyChanged("TextBoxBackgroundColor");
            }
            else
            {
                TextBoxBackgroundColor = Colors.TextBoxBgOptional;
                OnPropertyChanged("TextBoxBackgroundColor");
            }
        }
        /// <summary>
        /// Refresh buyer info — null values replaced with empty values
        /// </summary>
        public void RefreshBuyerInfo()
        {
            // Nulls become empty strings and each change is announced. The bindings then read the
            // values again and query the indexer, which records errors for fields the user never
            // touched. Country and company fields are not refreshed here.
            FirstName = FirstName ?? "";
            OnPropertyChanged("FirstName");

            LastName = LastName ?? "";
            OnPropertyChanged("LastName");

            Street = Street ?? "";
            OnPropertyChanged("Street");

            StreetNumber = StreetNumber ?? "";
            OnPropertyChanged("StreetNumber");

            City = City ?? "";
            OnPropertyChanged("City");

            ZipCode = ZipCode ?? "";
            OnPropertyChanged("ZipCode");

            Email = Email ?? "";
            OnPropertyChanged("Email");
        }
        /// <summary>
        /// Reset company input data
        /// </summary>
        private void ResetCompanyInputData()
        {
            try
            {
                CompanyName = null;
                OnPropertyChanged("CompanyName");

                CompanyStreet = null;
                OnPropertyChanged("CompanyStreet");

                CompanyStreetNumber = null;
                OnPropertyChanged("CompanyStreetNumber");

                CompanyCity = null;
                OnPropertyChanged("CompanyCity");

                CompanyZipCode = null;
                OnPropertyChanged("CompanyZipCode");

                CompanyRegistrationNumber = null;
                OnPropertyChanged("CompanyRegistrationNumber");

                CompanyVat = null;
                OnPropertyChanged("CompanyVat");

                CompanyRnVat = null;
                OnPropertyChanged("CompanyRnVat");
            }
            catch (Exception ex)
            {
                // Errors are logged and not passed on, so the BuyOnCompany setter that calls this
                // method does not fail because of them.
                log.Error("Error while reseting company input data - " + ex.ToString());
            }
        }
        #endregion // methods
    }
}
