/*
 * Drives the main window of a hardware sale as a four-step wizard: choosing products, entering
 * buyer data, sending the order and printing the invoice. The constructor reads operator settings
 * from an XML config file. If a backup file records an earlier order and the user agrees, it
 * resumes that order. Otherwise it fetches the hardware catalog from the server and starts on
 * product choice. The GoUc methods, reached through the four commands, swap CurrentUserControl,
 * create each view on first use and keep the top-menu highlights in step. Shared state such as
 * SelectedPayParent, BuyerInformation and the CreatingNewOrder flag is read by all of them and
 * reset by StartNewOrder.
 */
namespace WelviTia.ViewModels
{
    using WelviTia.Enums;
    using WelviTia.Exceptions;
    using WelviTia.Models;
    using WelviTia.Properties;
    using WelviTia.Utils;
    using WelviTia.Views;
    using log4net;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml;

    /// <summary>
    /// Class name: MainWindowViewModel
    /// Version: 1.0
    /// Description: View model for main window.
    /// </summary>
    public class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// One logger shared by all instances, named after this class through reflection.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The window this view model serves; kept so the model can close it when the operator
        /// lacks selling rights, and from ExitApp.
        /// </summary>
        private readonly MainWindow _mainWin;
        /// <summary>
        /// Backing fields for the top-menu button state. The constructor and the two Init methods
        /// write these directly, which raises no PropertyChanged; only writes through the public
        /// properties notify listeners.
        /// </summary>
        private string _buttonChooseProductBackground;
        private string _buttonSummaryBackground;
        private string _buttonSendBackground;
        private string _buttonInvoiceBackground;
        private bool _buttonChooseProductsIsEnabled;
        private bool _buttonInsertPersonalDataIsEnabled;
        private bool _buttonSendIsEnabled;
        private bool _buttonInvoiceIsEnabled;

        /// <summary>
        /// The order of calls matters: the config is read first because OperatorCertificate,
        /// ResponseLanguage, CodeRA and DorraviaServerUrl, together with Client, are the arguments
        /// of the catalog request made further down. Exceptions from reading the config are not
        /// caught here and leave the constructor.
        /// </summary>
        public MainWindowViewModel(MainWindow mainWin, string xmlConfigFilePath)
        {
            this._mainWin = mainWin;

            // Sets certificate, response language, RA code and server URL, and throws if any
            // config element is empty.
            this.GetConfigDataFromXmlFile(xmlConfigFilePath);

            this.Client = string.Format("{0} {1}", Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Version);
            // Relies on OperatorCertificate having been assigned by the config step above.
            this.CertCN = Resources.MainWindowVM_OperatorRA + ": " + CertificateUtils.FindCertCommonName(this.OperatorCertificate);

            // True only when the backup file holds a sent or received status and the user agreed
            // to load that order; the app then starts in invoice-retrieval mode instead of a new
            // order.
            if (this.CheckIfLastInvoiceWasReceivedAndPrinted())
            {              
                // The backup file's text is split on commas and its first field is the sale id;
                // for example, "ID1,status" yields "ID1".
                this.SaleHardwareId = File.ReadAllText(this.OrderStatusBackUpFilePath).Split(',')[0];
                // The send view is built from the id alone here, so GoUcSendOrder later finds
                // SendOrder already set and never uses the overload taking pay parent and buyer
                // data.
                this.SendOrder = new SendOrderView(this, this.SaleHardwareId);

                this.InitCommands();
                // Writes the button fields without notification, before CurrentUserControl is
                // first assigned.
                this.InitButtonPropertiesForGettingInvoice();

                this.CurrentUserControl = this.SendOrder;
                // With CreatingNewOrder false, GoUcChooseProducts and GoUcInsertPersonalData
                // refuse with an info message, and GoUcSendOrder lets the user in without the Send
                // button being enabled.
                this.CreatingNewOrder = false;
            }
            else
            {
                // On any failure the method shows a message, requests application shutdown and
                // returns null instead of a catalog.
                this.HardwareCatalog = this.GetAvailableHardware();
                this.InitButtonProperties();
                this.InitCommands();

                // Stays null until something assigns it; GoUcSendOrder hands the current value to
                // a newly built send view.
                this.BuyerInformation = null;
                this.ChooseProducts = new ChooseProductsView(this);

                this.CurrentUserControl = this.ChooseProducts;

                // InitButtonProperties leaves this field untouched, so it is set here; in the
                // resume branch it stays false.
                this._buttonChooseProductsIsEnabled = true;
                this.CreatingNewOrder = true;
            }
        }

        /// <summary>
        /// Gets or sets certificate of operator DORTELOR who is using this app.
        /// </summary>
        public X509Certificate2 OperatorCertificate { get; set; }

        /// <summary>
        /// Assembly name and version, set in the constructor and sent with the catalog request.
        /// </summary>
        public string Client { get; set; }

        /// <summary>
        /// Set from the ResponseLanguage config element and passed to the catalog request.
        /// </summary>
        public string ResponseLanguage { get; set; }

        /// <summary>
        /// Set from the CodeRA config element and passed to the catalog request.
        /// </summary>
        public string CodeRA { get; set; }

        /// <summary>
        /// Gets or sets CommonName of certificate of operator DORTELOR (Name of pharmacy and full name of operator)
        /// </summary>
        public string CertCN { get; set; }

        /// <summary>
        /// Server address from the ServerUrl config element; the catalog request is sent to it.
        /// </summary>
        public string DorraviaServerUrl { get; set; }

        public ObservableCollection<Tuple<string, string>> StepList { get; set; }

        /// <summary>
        /// Gets or sets current user control that will be seen in main window.
        /// </summary>
        public UserControl CurrentUserControl { get; set; }

        /// <summary>
        /// Gets or sets instance of UserControl that give DORTELOR the possibility to choose products.
        /// </summary>
        private ChooseProductsView ChooseProducts { get; set; }

        /// <summary>
        /// Gets or sets instance of UserControl that give DORTELOR the possibility to insert personal data.
        /// </summary>
        private InsertPersonalDataView InsertPersonalData { get; set; }

        /// <summary>
        /// Gets or sets instance of UserControl that give DORTELOR the possibility to send order and create invoice.
        /// </summary>
        private SendOrderView SendOrder { get; set; }

        /// <summary>
        /// Gets or sets instance of UserControl that give DORTELOR the possibility to print or save invoice.
        /// </summary>
        private PrintInvoiceView PrintInvoice { get; set; }

        /// <summary>
        /// Gets or sets list of different pay parents and their available hardware.
        /// </summary>
        public ObservableCollection<PayParent> HardwareCatalog { get; set; }

        /// <summary>
        /// Gets or sets object of selected pay parent.
        /// </summary>
        public PayParent SelectedPayParent { get; set; }

        /// <summary>
        /// Gets or sets information about buyer.
        /// </summary>
        public BillingInformation BuyerInformation { get; set; }

        /// <summary>
        /// Gets or sets id of sale order that was in whole app sended to server and from server were also received sale invoice. 
        /// </summary>
        public string SaleHardwareId { get; set; }

        /// <summary>
        /// Gets or sets proof of payment received from server.
        /// </summary>
        public ProofOfPayment PayemntProof { get; set; }

        /// <summary>
        /// Set back to null by StartNewOrder.
        /// </summary>
        public PaymentType SelectedPaymentType { get; set; }

        /// <summary>
        /// Gets or sets total price of buyed hardware without VAT.
        /// </summary>
        public decimal TotalPriceWithoutVat { get; set; }

        /// <summary>
        /// Set back to null by StartNewOrder.
        /// </summary>
        public Language InvoiceLanguage { get; set; }

        /// <summary>
        /// Gets or sets whether invoice was printed.
        /// </summary>
        public bool InvoicePrinted { get; set; }

        /// <summary>
        /// When true, product-choice and personal-data navigation call ChangeVisibility on their
        /// view before showing it; StartNewOrder sets it back to false.
        /// </summary>
        public bool OrderSended { get; set; }

        public ValidationTypes ValidationType { get; set; }

        /// <summary>
        /// Gets or sets info whether new order should be created.
        /// </summary>
        public bool CreatingNewOrder { get; set; }

        /// <summary>
        /// Gets or sets background of button ChooseProduct (is it enabled).
        /// </summary>
        public string ButtonChooseProductBackground
        {
            get
            {
                return this._buttonChooseProductBackground;
            }

            set
            {
                this._buttonChooseProductBackground = value;
                // Each button property setter raises PropertyChanged with its own name; the string
                // must match the property name exactly, or listeners see no change.
                this.OnPropertyChanged("ButtonChooseProductBackground");
            }
        }

        /// <summary>
        /// Gets or sets background of button Summary (is it enabled).
        /// </summary>
        public string ButtonSummaryBackground
        {
            get
            {
                return this._buttonSummaryBackground;
            }

            set
            {
                this._buttonSummaryBackground = value;
                this.OnPropertyChanged("ButtonSummaryBackground");
            }
        }

        /// <summary>
        /// Gets or sets background of button SendOrder (is it enabled).
        /// </summary>
        public string ButtonSendBackground
        {
            get
            {
                return this._buttonSendBackground;
            }

            set
            {
                this._buttonSendBackground = value;
                this.OnPropertyChanged("ButtonSendBackground");
            }
        }

        /// <summary>
        /// Gets or sets background of button PrintInvoice (is it enabled).
        /// </summary> 
        public string ButtonInvoiceBackground
        {
            get
            {
                return this._buttonInvoiceBackground;
            }

            set
            {
                this._buttonInvoiceBackground = value;
                this.OnPropertyChanged("ButtonInvoiceBackground");
            }
        }

        /// <summary>
        /// Gets or sets whether button ChooseProduct is enabled.
        /// </summary>
        public bool ButtonChooseProductsIsEnabled
        {
            get
            {
                return this._buttonChooseProductsIsEnabled;
            }

            set
            {
                this._buttonChooseProductsIsEnabled = value;
                this.OnPropertyChanged("ButtonChooseProductsIsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether button Summary is enabled.
        /// </summary>
        public bool ButtonInsertPersonalDataIsEnabled
        {
            get
            {
                return this._buttonInsertPersonalDataIsEnabled;
            }

            set
            {
                this._buttonInsertPersonalDataIsEnabled = value;
                this.OnPropertyChanged("ButtonInsertPersonalDataIsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether button SendOrder is enabled.
        /// </summary>
        public bool ButtonSendIsEnabled
        {
            get
            {
                return this._buttonSendIsEnabled;
            }

            set
            {
                this._buttonSendIsEnabled = value;
                this.OnPropertyChanged("ButtonSendIsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether button PrintInvoice is enabled.
        /// </summary>
        public bool ButtonInvoiceIsEnabled
        {
            get
            {
                return this._buttonInvoiceIsEnabled;
            }

            set
            {
                this._buttonInvoiceIsEnabled = value;
                this.OnPropertyChanged("ButtonInvoiceIsEnabled");
            }
        }

        /// <summary>
        /// Backup file in the user's local application directory. Its text is read as
        /// comma-separated fields: the sale id first, then an order status compared against
        /// OrderStatusTypes. While the file exists, OnClosing asks before letting the window close.
        /// </summary>
        public string OrderStatusBackUpFilePath
        {
            get
            {
                return InvoiceSenderApp.Utils.SystemUtils.UserLocalAppDirectory + "\\SalehardwareIdBackUp.bac";
            }
        }

        /// <summary>
        /// Click command for button that will open UserControl ChooseProductsControl where DORTELOR can choose products that should be invoiced.
        /// </summary>
        public ICommand CommandGoUcChooseProducts { get; set; }

        /// <summary>
        /// Click command for button that will open UserControl InsertPersonalDataControl where DORTELOR can insert personal data about buyer.
        /// </summary>
        public ICommand CommandGoUcSummaryInsertPersonalData { get; set; }

        /// <summary>
        /// Click command for button that will open UserControl SendOrderControl where DORTELOR can send order to server.
        /// </summary>
        public ICommand CommandGoUcSendOrder { get; set; }

        /// <summary>
        /// Click command for button that will open UserControl PrintInvoice where DORTELOR can print or save invoice.
        /// </summary>
        public ICommand CommandGoUcPrintInvoice { get; set; }

        /// <summary>
        /// Opens UserControl ChooseProductsView
        /// </summary>
        public void GoUcChooseProducts()
        {
            // Product choice is open only while creating a new order; in invoice-retrieval mode
            // the user gets an info message instead.
            if (this.CreatingNewOrder)
            {
                // The view is created once and the same instance is shown on later visits;
                // StartNewOrder clears it so a fresh one is built.
                if (this.ChooseProducts == null)
                {
                    this.ChooseProducts = new ChooseProductsView(this);
                    log.Info("Creating first instance of ChooseProductsView UserControl");
                }

                if (this.OrderSended)
                {
                    this.ChooseProducts.ChangeVisibility();
                }

                this.CurrentUserControl = this.ChooseProducts;
                // Exactly one of the four backgrounds carries the active colour; each GoUc method
                // sets all four so the previous highlight is cleared.
                this.ButtonChooseProductBackground = Colors.ActiveButtonBackgroundLightBlue;
                this.ButtonSummaryBackground = Colors.Transparent;
                this.ButtonSendBackground = Colors.Transparent;
                this.ButtonInvoiceBackground = Colors.Transparent;

                // CurrentUserControl is an auto-property with no notification of its own, so every
                // GoUc method raises the change by hand after assigning it.
                this.OnPropertyChanged("CurrentUserControl");
                log.Info("Current UserControl set to ChooseProductsView");
            }
            else
            {
                Messages.MsgInfo(Resources.MainWindowVM_PrintInvoiceModeChooseItems);
            }
        }

        /// <summary>
        /// Opens UserControl InsertPersonalDataView
        /// </summary>
        public void GoUcInsertPersonalData()
        {
            // Three gates in order: new-order mode, the Summary button being enabled, and a
            // non-empty cart; each failure shows its own message and keeps the current view.
            if (this.CreatingNewOrder)
            {
                if (this.ButtonInsertPersonalDataIsEnabled)
                {
                    if (this.InsertPersonalData == null)
                    {
                        this.InsertPersonalData = new InsertPersonalDataView(this);
                        log.Info("Creating first instance of InsertPersonalDataView UserControl");
                    }

                    if (this.OrderSended)
                    {
                        this.InsertPersonalData.ChangeVisibility();
                    }

                    // Runs before CheckIfSomethingIsBought, which reads Buy and BuyAmount from
                    // SelectedPayParent.HardwareStore. ChooseProducts exists here because
                    // new-order mode always creates it, in the constructor or through
                    // StartNewOrder.
                    this.ChooseProducts.UpdateBoughtItems();

                    if (this.CheckIfSomethingIsBought())
                    {
                        this.InsertPersonalData.UpdateValidationType();
                        this.CurrentUserControl = this.InsertPersonalData;
                        this.ButtonChooseProductBackground = Colors.Transparent;
                        this.ButtonSummaryBackground = Colors.ActiveButtonBackgroundLightBlue;
                        this.ButtonSendBackground = Colors.Transparent;
                        this.ButtonInvoiceBackground = Colors.Transparent;

                        this.OnPropertyChanged("CurrentUserControl");
                        log.Info("Current UserControl set to InsertPersonalDataView");
                    }
                    else
                    {
                        Messages.MsgError(Resources.MainWindowVM_ShoppingCartEmpty);
                    }
                }
                else
                {
                    Messages.MsgError(Resources.MainWindowVM_ButtonSummaryNotEnabled);
                }
            }
            else
            {
                Messages.MsgInfo(Resources.MainWindowVM_PrintInvoiceModePersonalData);
            }
        }

        /// <summary>
        /// Opens UserControl SendOrderView
        /// </summary>
        public void GoUcSendOrder()
        {
            // Passes when the Send button is enabled, or in invoice-retrieval mode, where the
            // constructor has already built the send view.
            if (this.ButtonSendIsEnabled || !this.CreatingNewOrder)
            {
                // The first visit builds the view from the current pay parent and buyer data and
                // switches to it without any cart check.
                if (this.SendOrder == null)
                {
                    this.SendOrder = new SendOrderView(this, this.SelectedPayParent, this.BuyerInformation);
                    log.Info("Creating first instance of UserControl SendOrderView");

                    this.CurrentUserControl = this.SendOrder;
                    this.ButtonChooseProductBackground = Colors.Transparent;
                    this.ButtonSummaryBackground = Colors.Transparent;
                    this.ButtonSendBackground = Colors.ActiveButtonBackgroundLightBlue;
                    this.ButtonInvoiceBackground = Colors.Transparent;

                    this.OnPropertyChanged("CurrentUserControl");
                    log.Info("CurrentUserControl set to SendOrderView");
                }
                else
                {
                    // Later visits refresh the existing view instead of rebuilding it.
                    var boughtItemsCheck = false;

                    if (this.CreatingNewOrder)
                    {
                        // Its result decides whether the switch happens; false leaves the current
                        // view in place and shows no message from this method.
                        boughtItemsCheck = this.ChooseProducts.UpdateBoughtItems();

                        // Pushes the refreshed items and pay parent name into the existing send
                        // view's own view model.
                        this.SendOrder.vmSendOrder.UpdateBoughtItems(this.SelectedPayParent.HardwareStore);
                        this.SendOrder.vmSendOrder.UpdatePayParentName(this.SelectedPayParent.Name);

                        // Buyer data is pushed only once the personal-data view exists; otherwise
                        // the send view keeps the billing information it already has.
                        if (this.InsertPersonalData != null)
                        {
                            this.InsertPersonalData.UpdateBuyerInfo();
                            this.SendOrder.vmSendOrder.UpdateBillingInformation(this.BuyerInformation);
                        }
                    }
                    else
                    {
                        // A resumed order has no cart to check, so the switch always happens.
                        boughtItemsCheck = true;
                    }

                    if (boughtItemsCheck)
                    {
                        this.CurrentUserControl = this.SendOrder;
                        this.ButtonChooseProductBackground = Colors.Transparent;
                        this.ButtonSummaryBackground = Colors.Transparent;
                        this.ButtonSendBackground = Colors.ActiveButtonBackgroundLightBlue;
                        this.ButtonInvoiceBackground = Colors.Transparent;

                        this.OnPropertyChanged("CurrentUserControl");
                        log.Info("Current UserControl set to SendOrderView");
                    }
                }
            }
            else
            {
                Messages.MsgError(Resources.MainWindowVM_CantGoToSendOrder);
            }
        }

        /// <summary>
        /// Opens UserControl PrintInvoiceView
        /// </summary>
        public void GoUcPrintInvoice()
        {
            // Both Init methods leave this flag false, so the invoice view opens only after
            // something sets ButtonInvoiceIsEnabled through its property.
            if (this.ButtonInvoiceIsEnabled)
            {
                if (this.PrintInvoice == null)
                {
                    this.PrintInvoice = new PrintInvoiceView(this);
                    log.Info("Creating first instance of UserControl PrintInvoiceView");
                }

                this.CurrentUserControl = this.PrintInvoice;
                this.ButtonChooseProductBackground = Colors.Transparent;
                this.ButtonSummaryBackground = Colors.Transparent;
                this.ButtonSendBackground = Colors.Transparent;
                this.ButtonInvoiceBackground = Colors.ActiveButtonBackgroundLightBlue;

                this.OnPropertyChanged("CurrentUserControl");
                log.Info("CurrentUserControl set to PrintInvoiceView");
            }
            else
            {
                Messages.MsgError(Resources.MainWindowVM_CantGoToPrintInvoice);
            }
        }

        /// <summary>
        /// Drops all four views and every order value so later visits rebuild them, reloads the
        /// catalog and selects its first pay parent. Enumerable.First throws
        /// InvalidOperationException when the catalog is empty.
        /// </summary>
        public void StartNewOrder()
        {
            this.ChooseProducts = null;
            this.InsertPersonalData = null;
            this.SendOrder = null;
            this.PrintInvoice = null;
            this.HardwareCatalog = this.GetAvailableHardware();
            this.SelectedPayParent = this.HardwareCatalog.First();
            this.BuyerInformation = null;
            this.SaleHardwareId = null;
            this.SelectedPaymentType = null;
            this.TotalPriceWithoutVat = 0;
            this.InvoiceLanguage = null;
            this.InvoicePrinted = false;
            this.OrderSended = false;
            // Must be true before GoUcChooseProducts runs, or that method refuses to navigate.
            this.CreatingNewOrder = true;

            // Resets the button fields directly; GoUcChooseProducts then sets the four backgrounds
            // again through their properties, which raise notifications, while the enabled flags
            // raised none.
            this.InitButtonProperties();
            this.GoUcChooseProducts();
        }

        /// <summary>
        /// While the backup file exists, closing needs confirmation: yes lets the window close, no
        /// sets Cancel. Without the file, Cancel is left as it came in.
        /// </summary>
        public void OnClosing(object sender, CancelEventArgs e)
        {
            if (File.Exists(this.OrderStatusBackUpFilePath))
            {
                if (Messages.MsgYesNo(Resources.MainWindowVM_CloseWithoutPrint_Part1 + " " + this.SaleHardwareId + ". " + Resources.MainWindowVM_ClosewithoutPrint_Part2))
                {
                    e.Cancel = false;
                    return;
                }

                e.Cancel = true;
            }
        }

        public void ExitApp()
        {
            this._mainWin.Close();
        }

        /// <summary>
        /// Initialize click commands for buttons on top menu in main window.
        /// </summary>
        private void InitCommands()
        {
            // Each command only forwards to its GoUc method; all checks on whether navigation is
            // allowed live in those methods.
            this.CommandGoUcChooseProducts = new CommandGeneric(this.GoUcChooseProducts, null);
            this.CommandGoUcSummaryInsertPersonalData = new CommandGeneric(this.GoUcInsertPersonalData, null);
            this.CommandGoUcSendOrder = new CommandGeneric(this.GoUcSendOrder, null);
            this.CommandGoUcPrintInvoice = new CommandGeneric(this.GoUcPrintInvoice, null);
        }

        /// <summary>
        /// Initialize data in properties regarding buttons on top menu in main window.
        /// </summary>
        private void InitButtonProperties()
        {
            // Start-of-order state: product choice highlighted, the other three buttons plain and
            // disabled. The product-choice enabled flag is left unchanged.
            this._buttonChooseProductBackground = Colors.ActiveButtonBackgroundLightBlue;
            this._buttonSummaryBackground = Colors.Transparent;
            this._buttonSendBackground = Colors.Transparent;
            this._buttonInvoiceBackground = Colors.Transparent;
            this._buttonInsertPersonalDataIsEnabled = false;
            this._buttonSendIsEnabled = false;
            this._buttonInvoiceIsEnabled = false;
        }

        private void InitButtonPropertiesForGettingInvoice()
        {
            // Resume state: Send highlighted, product choice disabled, Summary enabled, and Send
            // and Invoice disabled. GoUcSendOrder still lets the user in because CreatingNewOrder
            // is false.
            this._buttonChooseProductBackground = Colors.Transparent;
            this._buttonSummaryBackground = Colors.Transparent;
            this._buttonSendBackground = Colors.ActiveButtonBackgroundLightBlue;
            this._buttonInvoiceBackground = Colors.Transparent;
            this._buttonChooseProductsIsEnabled = false;
            this._buttonInsertPersonalDataIsEnabled = true;
            this._buttonSendIsEnabled = false;
            this._buttonInvoiceIsEnabled = false;
        }

        /// <summary>
        /// Gets available hardware catalog from server
        /// </summary>
        /// <returns>Returns list of PayParents with available hardware for pay parent.</returns>
        private ObservableCollection<PayParent> GetAvailableHardware()
        {
            try
            {
                // Requests consignment stock and builds one PayParent per child of the OK
                // element's first child. The catch below covers the request, XML loading and every
                // parse step. Any failure, such as a missing node or a non-numeric count,
                // therefore ends in an error message, a shutdown request and a null return.
                ObservableCollection<PayParent> payParentList = new ObservableCollection<PayParent>();
                string resultMessage = DORRAVIACommunication.GetConsigmentStock(
                    this.OperatorCertificate,
                    this.DorraviaServerUrl,
                    this.Client,
                    this.ResponseLanguage,
                    this.CodeRA,
                    null);
                XmlDocument xmlResult = new XmlDocument();
                xmlResult.LoadXml(resultMessage);

                log.Info("Start parsing response from server");
                // The status is read from Body's first attribute in document order; only "ok"
                // continues, and any other value is treated as an error answer.
                if (xmlResult.SelectSingleNode("/DORTELOR/Answer/Body").Attributes[0].Value == "ok")
                {
                    XmlNode answerResponse = xmlResult.SelectSingleNode("/DORTELOR/Answer/Body/OK");

                    // The first attribute of OK equal to "1" lets parsing go on; otherwise the
                    // user is told, the window is closed and the still-empty list is returned.
                    if (answerResponse.Attributes[0].Value == "1")
                    {
                        foreach (XmlNode payParentInResponse in answerResponse.FirstChild.ChildNodes)
                        {
                            string payParentId = null;
                            string payParentName = null;
                            var tempHardwareList = new ObservableCollection<Hardware>();
                            var billingData = new PayParentBillingData();

                            // The pay parent id is its element's first attribute, whatever that
                            // attribute is named.
                            payParentId = payParentInResponse.Attributes[0].Value;

                            // Child elements are matched by name; unlisted names are ignored, and
                            // a missing Name leaves payParentName null.
                            foreach (XmlNode element in payParentInResponse.ChildNodes)
                            {
                                switch (element.Name)
                                {
                                    case "Name":
                                        payParentName = element.InnerText;
                                        break;
                                    case "Vat":
                                        decimal.Parse(element.InnerText.Replace(".", ","));
                                        break;
                                    case "SaleHardware":
                                        foreach (XmlNode item in element.ChildNodes)
                                        {
                                            string itemId = null;
                                            string description = null;
                                            string currency = null;
                                            string currencySign = null;
                                            int count = 0;
                                            int isCard = 0;
                                            int mandatoryItemId = 0;
                                            int withoutVat = 0;
                                            decimal priceWithVat = 0;
                                            decimal priceWithoutVat = 0;

                                            // Each child node of a hardware item adds its inner
                                            // text as one line of the extra description, in
                                            // document order.
                                            var description2 = new ObservableCollection<string>();
                                            if (item.ChildNodes.Count > 0)
                                            {
                                                foreach (XmlNode contentDesc in item.ChildNodes)
                                                {
                                                    description2.Add(contentDesc.InnerText);
                                                }
                                            }

                                            // Attributes are matched by name in any order; a
                                            // missing attribute keeps its default, null for text
                                            // and 0 for numbers.
                                            foreach (XmlAttribute xmlAtribute in item.Attributes)
                                            {
                                                switch (xmlAtribute.Name)
                                                {
                                                    case "id":
                                                        itemId = xmlAtribute.Value;
                                                        break;
                                                    case "description":
                                                        description = xmlAtribute.Value;
                                                        break;
                                                    case "priceWithVat":
                                                        // Dots are turned into commas before decimal.Parse,
                                                        // which uses the current culture; "12.50" becomes
                                                        // "12,50", which reads as 12.50 when the culture's
                                                        // decimal separator is a comma.
                                                        priceWithVat = decimal.Parse(xmlAtribute.Value.Replace(".", ","));
                                                        break;
                                                    case "priceWithoutVat":
                                                        priceWithoutVat = decimal.Parse(xmlAtribute.Value.Replace(".", ","));
                                                        break;
                                                    case "currency":
                                                        currency = xmlAtribute.Value;
                                                        break;
                                                    case "currencySign":
                                                        currencySign = xmlAtribute.Value;
                                                        break;
                                                    case "count":
                                                        // int.Parse throws on a non-numeric value, which the
                                                        // outer catch turns into an error message and a
                                                        // shutdown request.
                                                        count = int.Parse(xmlAtribute.Value);
                                                        break;
                                                    case "isCard":
                                                        isCard = int.Parse(xmlAtribute.Value);
                                                        break;
                                                    case "mandatoryItemId":
                                                        mandatoryItemId = int.Parse(xmlAtribute.Value);
                                                        break;
                                                    case "withoutVat":
                                                        withoutVat = int.Parse(xmlAtribute.Value);
                                                        break;                                                    
                                                }                                              
                                            }

                                            tempHardwareList.Add(new Hardware(
                                                itemId,
                                                description,
                                                priceWithVat,
                                                priceWithoutVat,
                                                currency,
                                                currencySign,
                                                count,
                                                description2,
                                                isCard,
                                                mandatoryItemId,
                                                withoutVat));
                                        }

                                        break;

                                    case "BillingData":
                                        // Billing fields are copied by element name, with the
                                        // FirmAddress elements mapped onto the Address properties;
                                        // unknown names are skipped and missing ones stay unset.
                                        foreach (XmlNode elementBD in element.ChildNodes)
                                        {
                                            switch (elementBD.Name)
                                            {
                                                case "FirmName":
                                                    billingData.FirmName = elementBD.InnerText;
                                                    break;
                                                case "FirmNameComplement":
                                                    billingData.FirmNameComplement = elementBD.InnerText;
                                                    break;
                                                case "Ic":
                                                    billingData.Ic = elementBD.InnerText;
                                                    break;
                                                case "Dic":
                                                    billingData.Dic = elementBD.InnerText;
                                                    break;
                                                case "IcDph":
                                                    billingData.IcDph = elementBD.InnerText;
                                                    break;
                                                case "FirmAddressStreet":
                                                    billingData.AddressStreet = elementBD.InnerText;
                                                    break;
                                                case "FirmAddressStreetNo":
                                                    billingData.AddressStreetNumber = elementBD.InnerText;
                                                    break;
                                                case "FirmAddressCity":
                                                    billingData.AddressCity = elementBD.InnerText;
                                                    break;
                                                case "FirmAddressCountry":
                                                    billingData.AddressCountry = elementBD.InnerText;
                                                    break;
                                                case "FirmAddressZipCode":
                                                    billingData.AddressZipCode = elementBD.InnerText;
                                                    break;
                                            }
                                        }

                                        break;
                                }
                            }

                            // The hardware list and billing data are created anew for each pay
                            // parent, so no values carry over from one pay parent to the next.
                            payParentList.Add(new PayParent(payParentId, payParentName, tempHardwareList, billingData));
                        }

                        log.Info(string.Format("Request parsed successfully - server returned {0} payparents", payParentList.Count));
                    }
                    else
                    {
                        Messages.MsgError(Resources.MainWindowVM_CantSellHW);
                        log.Error("Operator certificate has not have rights to sell hardware");
                        this._mainWin.Close();
                    }
                }
                else
                {
                    // Error answer: Code and Message are gathered from the Error element,
                    // defaulting to empty strings, and then thrown so the catch below reports them
                    // as "code - message".
                    string code = string.Empty;
                    string message = string.Empty;
                    foreach (XmlNode element in xmlResult.SelectSingleNode("/DORTELOR/Answer/Body/Error").ChildNodes)
                    {
                        switch (element.Name)
                        {
                            case "Code":
                                code = element.InnerText;
                                break;
                            case "Message":
                                message = element.InnerText;
                                break;
                        }
                    }

                    log.Error("Server returned status Error. Error code - " + code + ". Error message - " + message);
                    throw new Exception($"{code} - {message}");
                }

                return payParentList;
            }
            catch (Exception ex)
            {
                Messages.MsgError(Resources.MainWindowVM_GetConsigmentStockErr_Part1 + " - " + ex.Message + " " + Resources.MainWindowVm_GetConsigmentStockErr_Part2);
                log.Error("Error while trying comunicate with server. Error message - " + ex.Message + ". Stacktrace of exception - " + ex.StackTrace);
                // After requesting shutdown the method still returns null to its caller.
                Application.Current.Shutdown();
                return null;
            }
        }

        /// <summary>
        /// Method checks in all hardware in SelectedPayParent.Hardware list if there is somethign that is bought in
        /// DORTELOR Online shop.
        /// </summary>
        /// <returns>Returns true if there is something boughtl otherwise returns false.</returns>
        private bool CheckIfSomethingIsBought()
        {
            // Returns at the first item marked Buy with a positive BuyAmount; an item marked Buy
            // with amount 0 does not count, and an empty store gives false.
            foreach (Hardware item in this.SelectedPayParent.HardwareStore)
            {
                if (item.Buy && item.BuyAmount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the backup file exists, its second field equals
        /// OrderStatusTypes.Sended or OrderStatusTypes.Received, and the user answers yes to
        /// loading that order. Any other status, a no, or a missing file gives false.
        /// </summary>
        private bool CheckIfLastInvoiceWasReceivedAndPrinted()
        {
            if (File.Exists(this.OrderStatusBackUpFilePath))
            {
                var hardwareIdOrderStatusInfo = File.ReadAllText(this.OrderStatusBackUpFilePath).Split(',');

                if (hardwareIdOrderStatusInfo[1] == OrderStatusTypes.Sended)
                {
                    if (Messages.MsgYesNo(Resources.MainWindowVM_LoadLastOrder_Part1 + " " + hardwareIdOrderStatusInfo[0] + " " + Resources.MainWindowVM_LoadLastOrder_Part2))
                    {
                        return true;
                    }
                   
                    return false;
                }
                else if (hardwareIdOrderStatusInfo[1] == OrderStatusTypes.Received)
                {
                    if (Messages.MsgYesNo(Resources.MainWindowVM_LoadLastOrder_Part1 + " " + hardwareIdOrderStatusInfo[0] + " " + Resources.MainWindowVM_LoadLastOrder_Part2))
                    {
                        return true;
                    }
                   
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Method read data from xml config file.
        /// </summary>
        /// <param name="xmlConfigFilePath">Path to config file.</param>
        private void GetConfigDataFromXmlFile(string xmlConfigFilePath)
        {
            log.Info("Start reading data from xml config file.");
            var doc = new XmlDocument();
            // Load errors are not caught here and leave through the constructor.
            doc.Load(xmlConfigFilePath);

            XmlNode configData = doc.SelectSingleNode("/DORTELORHradwareShop");
            StringBuilder error = new StringBuilder();
            // Every child is checked for empty text, including those the switch ignores. Errors
            // are gathered so all empty elements are reported together; for example, empty CodeRA
            // and ServerUrl give two lines in one exception.
            foreach (XmlNode item in configData.ChildNodes)
            {
                if (string.IsNullOrWhiteSpace(item.InnerText))
                {
                    error.AppendLine(item.Name + " - " + Resources.MainWindowVM_ElementEmpty);
                }

                switch (item.Name)
                {
                    case "CertPem":
                        // The configured PEM text only supplies a serial number; the certificate
                        // actually used is the match found in the current user's personal store.
                        var configCert = new X509Certificate2(Encoding.UTF8.GetBytes(item.InnerText));
                        var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                        store.Open(OpenFlags.ReadOnly);

                        // With validOnly true, the search returns only certificates that pass
                        // validation. When several match, the first is taken; when none match,
                        // OperatorCertificate keeps its previous value.
                        var certCollection = store.Certificates.Find(X509FindType.FindBySerialNumber, configCert.SerialNumber, true);
                        if (certCollection.Count > 0)
                        {
                            this.OperatorCertificate = certCollection[0];
                        }

                        log.Info("Operator certificate set to - " + this.OperatorCertificate.Subject);
                        break;
                    case "ResponseLanguage":
                        this.ResponseLanguage = item.InnerText;
                        log.Info("Response language set to - " + item.InnerText);
                        break;
                    case "CodeRA":
                        this.CodeRA = item.InnerText;
                        log.Info("Code RA set to - " + item.InnerText);
                        break;
                    case "ServerUrl":
                        this.DorraviaServerUrl = item.InnerText;
                        log.Info("Server url set to - " + item.InnerText);
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(error.ToString()))
            {
                log.Error("Error while reading data from xml config file - " + error.ToString());
                // Thrown after the loop, so values from non-empty elements are already assigned
                // when this exception leaves the constructor.
                throw new Exception($"{Resources.MainWindowVM_ErrorWhileReadingConfigXml}:\n {error}");
            }

            log.Info("Data was successfully read from xml config file.");
        }
    }
}
