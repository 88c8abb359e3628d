using WelviTia.Enums;
using WelviTia.Models;
using WelviTia.Utils;
using WelviTia.Views;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using System.Xml;
using System.Threading;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using log4net;

namespace WelviTia.ViewModels
{
	/// <summary>
	/// Represents view model for send order view
	/// </summary>
	public class SendOrderViewModel : BaseViewModel
	{
		#region Constructors

		/// <summary>
		/// Constructor for use coming from CekniHardware
		/// </summary>
		/// <param name="vmMainWin">Instance of main window view model</param>
		/// <param name="selectedPayParent">Pay parent which contain selected hardware to buy</param>
		/// <param name="buyerInfo">Buyer information</param>
		public SendOrderViewModel(MainWindowViewModel vmMainWin, PayParent selectedPayParent, BillingInformation buyerInfo)
		{
			FirstInicialization = true;
			_vmMainWin = vmMainWin;
			SelectedPayParent = selectedPayParent;
			_payParenName = selectedPayParent.Name;
			_selectedHardware = GetSelectedHardware(selectedPayParent.HardwareStore);
			_buyerInfo = buyerInfo;
			if (SelectedHardware.Count > 0 && SelectedHardware[0].WithoutVat == 1)
			{
				VatIsVisible = false;
			}
			else
			{
				VatIsVisible = true;
			}
			GetFinalPrice(_selectedHardware);
			InitCommands();
			InitProperties();
		}

		/// <summary>
		/// Constructor for use coming from PrintInvoice
		/// </summary>
		/// <param name="vmMainWin">Instance of main window view model</param>
		/// <param name="saleHardwareId">Sale hardware id</param>
		public SendOrderViewModel(MainWindowViewModel vmMainWin, string saleHardwareId)
		{
			_vmMainWin = vmMainWin;
			SaleHardwareId = saleHardwareId;

			//Set visibility of controles in send order view
			_summaryIsVisible = false;
			_sendInvoiceIsVisible = false;
			_sendOrderFailIsVisible = false;
			_waitForInvoiceIsVisible = true;
			_invoiceReceivedIsVisible = false;
			_gettingInvoiceFailIsVisible = false;

			CommandGoUcPrintInvoice = new CommandGeneric(GoUcPrintInvoice);
			CommandTryGetInvoiceAgain = new CommandGeneric(TryGetInvoiceAgain);

			GetInvoice = new BackgroundWorker();
			GetInvoice.DoWork += GetInvoice_DoWork;
			GetInvoice.RunWorkerCompleted += GetInvoice_RunWorkerCompleted;
			GetInvoice.RunWorkerAsync();
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Pay parent name
		/// </summary>
		public string PayParentName
		{
			get
			{
				return _payParenName;
			}
			set
			{
				_payParenName = value;
				OnPropertyChanged("PayParentName");
			}
		}

		/// <summary>
		/// Pay parent contained selected hardware to buy
		/// </summary>
		public PayParent SelectedPayParent { get; set; }

		/// <summary>
		/// Selected hardware to buy
		/// </summary>
		public ObservableCollection<Hardware> SelectedHardware
		{
			get
			{
				return _selectedHardware;
			}
			set
			{
				_selectedHardware = value;
				OnPropertyChanged("SelectedHardware");
			}
		}

		/// <summary>
		/// Buyer information
		/// </summary>
		public BillingInformation BuyerInfo
		{
			get
			{
				return _buyerInfo;
			}
			set
			{
				_buyerInfo = value;
				OnPropertyChanged("BuyerInfo");
			}
		}

		/// <summary>
		/// Received hardware id from server
		/// </summary>
		public string SaleHardwareId { get; set; }

		/// <summary>
		/// Collection of items of buyer information
		/// </summary>
		public ObservableCollection<Tuple<string, string>> BillingInformation
		{
			get
			{
				return _billingInformation;
			}
			set
			{
				_billingInformation = value;
				OnPropertyChanged("BillingInformation");
			}
		}

		/// <summary>
		/// Final calculated price witouhout vat
		/// </summary>
		public string PriceWithoutVat { get; set; }

		/// <summary>
		/// Vat value
		/// </summary>
		public string VatIs { get; set; }

		/// <summary>
		/// Final calculated price with vat
		/// </summary>
		public string PriceWithVat { get; set; }

		/// <summary>
		/// First inicialization
		/// </summary>
		public bool FirstInicialization { get; private set; }

		/// <summary>
		/// If hardware witout vat is visible
		/// </summary>
		public bool VatIsVisible { get; set; }

		/// <summary>
		/// String propery to changing price without vat header when user click secondly on topbar button
		/// </summary>
		public string PriceNoVatHeader
		{
			get
			{
				return _priceNoVatHeader;
			}
			set
			{
				_priceNoVatHeader = value;
				OnPropertyChanged("PriceNoVatHeader");
			}
		}

		/// <summary>
		/// String propery to changing price with vat header when user click secondly on topbar button
		/// </summary>
		public string PriceVatHeader
		{
			get
			{
				return _priceVatHeader;
			}
			set
			{
				_priceVatHeader = value;
				OnPropertyChanged("PriceVatHeader");
			}
		}

		/// <summary>
		/// If summary of order to buy is visible
		/// </summary>
		public bool SummaryIsVisible
		{
			get
			{
				return _summaryIsVisible;
			}
			set
			{
				_summaryIsVisible = value;
				OnPropertyChanged("SummaryIsVisible");
			}
		}

		/// <summary>
		/// If button old send invoice (Don't know why is hidden)
		/// </summary>
		public bool SendInvoiceIsVisible
		{
			get
			{
				return _sendInvoiceIsVisible;
			}
			set
			{
				_sendInvoiceIsVisible = value;
				OnPropertyChanged("SendInvoiceIsVisible");
			}
		}

		/// <summary>
		/// If send invoice fail message is visible
		/// </summary>
		public bool SendOrderFailIsVisible
		{
			get
			{
				return _sendOrderFailIsVisible;
			}
			set
			{
				_sendOrderFailIsVisible = value;
				OnPropertyChanged("SendOrderFailIsVisible");
			}
		}

		/// <summary>
		/// If wait for invoice message is visible
		/// </summary>
		public bool WaitForInvoiceIsVisible
		{
			get
			{
				return _waitForInvoiceIsVisible;
			}
			set
			{
				_waitForInvoiceIsVisible = value;
				OnPropertyChanged("WaitForInvoiceIsVisible");
			}
		}

		/// <summary>
		/// If invoice is received message is visible
		/// </summary>
		public bool InvoiceReceivedIsVisible
		{
			get
			{
				return _invoiceReceivedIsVisible;
			}
			set
			{
				_invoiceReceivedIsVisible = value;
				OnPropertyChanged("InvoiceReceivedIsVisible");
			}
		}

		/// <summary>
		/// If getting invoice fail messages is visible
		/// </summary>
		public bool GettingInvoiceFailIsVisible
		{
			get
			{
				return _gettingInvoiceFailIsVisible;
			}
			set
			{
				_gettingInvoiceFailIsVisible = value;
				OnPropertyChanged("GettingInvoiceFailIsVisible");
			}
		}

		/// <summary>
		/// Back ground worker for getting invoice
		/// </summary>
		public BackgroundWorker GetInvoice { get; set; }

		/// <summary>
		/// Flag if invoice is received - off background worker
		/// </summary>
		public bool InvoiceReceived { get; set; }


        /// <summary>
        /// Path to file where is write saleHardwareId and state of output
        /// </summary>
        private string StateOfOrderBackupFilePath
        {
            get
            {
                return InvoiceSenderApp.Utils.SystemUtils.UserLocalAppDirectory + @"\SalehardwareIdBackUp.bac";
            }
        }
		/// <summary>
		/// Error message if cant send order
		/// </summary>
		public string SendingOrderErrorMessage { get; set; }

		/// <summary>
		/// Error message if cant get invoice
		/// </summary>
		public string GettingInvoiceErrorMessage { get; set; }

		/// <summary>
		/// If edit buttons inserted personal information, edit chosen hardware are visible
		/// </summary>
		public bool EditButtonsAreVisible { get; set; }

		/// <summary>
		/// Command navigate to invoice preview
		/// </summary>
		public ICommand CommandGoUcPrintInvoice { get; set; }

		/// <summary>
		/// Command send order
		/// </summary>
		public ICommand CommandSendOrder { get; set; }

		/// <summary>
		/// Command for edit chosen hardware
		/// </summary>
		public ICommand CommandEditChooseHardware { get; set; }

		/// <summary>
		/// Command for edit inserted personal data
		/// </summary>
		public ICommand CommandEditInsertPersonalData { get; set; }

		/// <summary>
		/// Command for repeated try to get invoice
		/// </summary>
		public ICommand CommandTryGetInvoiceAgain { get; set; }

		#endregion Properties


		#region Methods

		/// <summary>
		/// Open invoice preview
		/// </summary>
		public void GoUcPrintInvoice()
		{
			if (InvoiceReceived)
			{
				_vmMainWin.ButtonInvoiceIsEnabled = true;
                _vmMainWin.GoUcPrintInvoice();
			}
		}

		/// <summary>
		/// Send order on to server
		/// </summary>
		public void SendOrder()
		{
			try
			{
				log.Info("Process send order has started");
				string responseBody = DORRAVIACommunication.PutSaleHardware(GeneratePutSaleHardwareXmlBody(), _vmMainWin.OperatorCertificate,
					_vmMainWin.DorraviaServerUrl, _vmMainWin.Client, _vmMainWin.CodeRA, _vmMainWin.ResponseLanguage);
	            if (ParseServerResponse(responseBody))
	            {
					_vmMainWin.OrderSended = true;
                    System.IO.File.WriteAllText(_vmMainWin.OrderStatusBackUpFilePath, SaleHardwareId + "," + OrderStatusTypes.Sended);

                    SendInvoiceIsVisible = false;
				    SendOrderFailIsVisible = false;
				    WaitForInvoiceIsVisible = true;

				    GetInvoice = new BackgroundWorker();
				    GetInvoice.DoWork += GetInvoice_DoWork;
				    GetInvoice.RunWorkerCompleted += GetInvoice_RunWorkerCompleted;
				    GetInvoice.RunWorkerAsync();
	            }

			}
			catch (Exception ex)
			{
				Messages.MsgError(Properties.Resources.SendOrderVM_CantSendOrder + " - " + ex.Message);
				SendOrderFailIsVisible = true;
				SendInvoiceIsVisible = false;
				SendingOrderErrorMessage = Properties.Resources.SendOrdeVM_SendOrderFailMsg_Part1 + " - " + ex.Message + ". " + Properties.Resources.SendOrderVM_SendOrderFailMsg_Part2;
				OnPropertyChanged("SendingOrderErrorMessage");
				log.Error("Process send order has ended with exception - " + ex.Message + ", exception StackTrace - " + ex.StackTrace);
			} 
		}

		/// <summary>
		/// Edit chosen hardware
		/// </summary>
		public void EditChooseHardware()
		{
			if (_vmMainWin.CreatingNewOrder)
			{
				log.Info("Button edit choose hardware has been clicked");
				_vmMainWin.GoUcChooseProducts();
			}
			else
			{
				Messages.MsgInfo(Properties.Resources.SendOrderVM_PrintInvoiceModeChooseItems);
			}
		}

		/// <summary>
		/// Edit inserted personal data
		/// </summary>
		public void EditInsertPersonalData()
		{
			if (_vmMainWin.CreatingNewOrder)
			{
				log.Info("Button edit personal data has been clicked");
				_vmMainWin.GoUcInsertPersonalData();
			}
			else
			{
				Messages.MsgInfo(Properties.Resources.SendOrderVM_PrintInvoiceModeInsertPersonalData);
			}
		}

		/// <summary>
		/// Reset data to ask again for invoice
		/// </summary>
		public void TryGetInvoiceAgain()
		{
			GetInvoice = new BackgroundWorker();
            WaitForInvoiceIsVisible = true;
			GettingInvoiceFailIsVisible = false;

			GetInvoice.DoWork += GetInvoice_DoWork;
			GetInvoice.RunWorkerCompleted += GetInvoice_RunWorkerCompleted;
			GetInvoice.RunWorkerAsync();
		}

		/// <summary>
		/// Repeatedly ask server for invoice, if invoice is received then set visibilties of conroles and get result in invoice data model 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void GetInvoice_DoWork(object sender, DoWorkEventArgs e)
		{
			log.Info("Starting repeadly ask server for invoice for order number " + SaleHardwareId);
			string response = null;
			XmlDocument xmlResponse = new XmlDocument();
			XmlAttribute attribute;

			int attemptCounter = 1;

			while (!InvoiceReceived)
			{
				Thread.Sleep(4000);

				response = DORRAVIACommunication.GetHardwareProofOfPayment(SaleHardwareId, _vmMainWin.OperatorCertificate,
					_vmMainWin.DorraviaServerUrl, _vmMainWin.Client, _vmMainWin.CodeRA, _vmMainWin.ResponseLanguage);

				xmlResponse.LoadXml(response);
				XmlNode status = xmlResponse.SelectSingleNode("/DORTELOR/Answer/Body");

				if (status.Attributes.Count > 0)
					attribute = status.Attributes[0];
				else
					throw new Exception(Properties.Resources.SendOrderVM_XmlNoAttribute);

				if (attribute.Value == "ok")
				{
					XmlNode responseBody = xmlResponse.SelectSingleNode("/DORTELOR/Answer/Body/OK");

					if (responseBody != null)
					{
						var data = new ProofOfPayment();
						foreach (XmlNode node in responseBody.ChildNodes)
						{
							switch (node.Name)
							{
								case "Price":
									foreach (XmlAttribute atr in node.Attributes)
									{
										switch (atr.Name)
										{
											case "currency":
												data.PriceCurrency = atr.Value;
												break;
											case "sign":
												data.PriceSign = atr.Value;
												break;
											case "withoutVat":
												data.PriceWithOrWithoutVat = atr.Value;
												break;
										}
									}
									foreach (XmlNode ch in node.ChildNodes)
									{
										switch (ch.Name)
										{
											case "WithoutVat":
												data.PriceWithoutVat = ch.InnerText;
												break;
											case "WithVat":
												data.PriceWithVat = ch.InnerText;
												break;
										}
									}
									break;
								case "VS":
									data.Vs = node.InnerText;
									break;
								case "Vat":
									data.VatCountry = node.Attributes[0].Value;
									data.VatValue = node.InnerText;
									break;
								case "Proof":
									data.ProofType = node.Attributes[0].Value;
									data.ProofValue = Convert.FromBase64String(node.InnerText);
									break;
							}
						}
						_vmMainWin.PayemntProof = data;
						InvoiceReceivedIsVisible = true;
						WaitForInvoiceIsVisible = false;
						InvoiceReceived = true;
						log.Info("Invoice received");
                        System.IO.File.WriteAllText(StateOfOrderBackupFilePath, SaleHardwareId + "," + OrderStatusTypes.Received); 
					}
					else
					{ 
						throw new Exception(Properties.Resources.SendOrderVM_XmlNoOkElement);
					}
				}
				else
				{
					XmlNode errorBody = xmlResponse.SelectSingleNode("/DORTELOR/Answer/Body/Error");

					if (errorBody != null)
					{
						string errorCode = null;
						string errorMessage = null;
						foreach (XmlNode node in errorBody.ChildNodes)
						{
							switch (node.Name)
							{
								case "Code":
									errorCode = node.InnerText;
									break;
								case "Message":
									errorMessage = node.InnerText;
									break;
							}
						}
						//Positive state - Advance waiting for ProofOfPayment
						//Positive state - Proof for number SaleHardwareId doesn't exist
						//Positive state - Waiting for a PoP in the state Received or Complete
						InvoiceReceived = false;
						if (errorCode != "20105" && errorCode != "20107" && errorCode != "20106")
						{
							throw new Exception(errorCode + " - " + errorMessage);
						}
						else
						{
							log.Info("Invoice for order number " + SaleHardwareId + " not received. Starting another attempt to get invoice.");
							attemptCounter++;
						}
					}
					else
					{
						throw new Exception(Properties.Resources.SendOrderVM_XmlNoErrorElement);
					}
				}
			}
		}
		/// <summary>
		/// Hande result from GetInvoice_DoWork
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void GetInvoice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null)
			{
				WaitForInvoiceIsVisible = false;
				InvoiceReceivedIsVisible = true;
			}
			else
			{
				Messages.MsgError(Properties.Resources.SendOrderVM_GetInvoiceErrMsg + " - " + e.Error.Message + ".");
				log.Error("Exception occured while getting invoice. Exception - " + e.Error.ToString());
				GettingInvoiceErrorMessage = Properties.Resources.SendOrderVM_GetInvoiceErr_Part1 + " - " + e.Error.Message + ". " + Properties.Resources.SendOrderVM_GetInvoiceErr_Part2 + ".";
				OnPropertyChanged("GettingInvoiceErrorMessage");
				SendInvoiceIsVisible = false;
				GettingInvoiceFailIsVisible = true;
				WaitForInvoiceIsVisible = false;
				InvoiceReceivedIsVisible = false;
			}
		}
		/// <summary>
		/// Update nav bar pay parent name
		/// </summary>
		/// <param name="payParentName">selected pay parent name</param>
		public void UpdatePayParentName(string payParentName)
		{
			PayParentName = payParentName;
		}

		/// <summary>
		/// Update selected hardware to buy
		/// </summary>
		/// <param name="hardwareItems">Hardware items</param>
		/// <returns>If some item is selected, returns true</returns>
		public bool UpdateBoughtItems(ObservableCollection<Hardware> hardwareItems)
		{
			ObservableCollection<Hardware> selectedHardware = GetSelectedHardware(hardwareItems);
			if (selectedHardware.Count > 0)
			{
				SelectedHardware = selectedHardware;
				GetFinalPrice(SelectedHardware);
				VatIsVisible = SelectedHardware[0].WithoutVat != 1;
				OnPropertyChanged("VatIsVisible");

				//Change text in change price format button
				PriceNoVatHeader = Properties.Resources.SendOrderVM_PriceNoVat + " (" + SelectedHardware[0].CurrencySign + ")";
                PriceVatHeader = Properties.Resources.SendOrderVM_PriceWithVat + " (" + SelectedHardware[0].CurrencySign + ")";

				return true;
			}
			else
			{
                Messages.MsgError(Properties.Resources.SendOrderVM_NoItemsCheckedToBuy);
				return false;
			}
		}

		/// <summary>
		/// Update billing information
		/// </summary>
		/// <param name="newBillingInfo">Updated billing information</param>
		public void UpdateBillingInformation(BillingInformation newBillingInfo)
		{
			BuyerInfo = newBillingInfo;
			BillingInformation = GetBillingInformation();
		}

		/// <summary>
		/// Inicialize properties
		/// </summary>
		private void InitProperties()
		{
			_priceNoVatHeader = Properties.Resources.SendOrderVM_PriceNoVat + " (" + SelectedHardware[0].CurrencySign + ")";
			_priceVatHeader = Properties.Resources.SendOrderVM_PriceWithVat + " (" + SelectedHardware[0].CurrencySign + ")";

			//Set visibility of controles in send order view
			_summaryIsVisible = true;
			_sendInvoiceIsVisible = true;
			_sendOrderFailIsVisible = false;
			_waitForInvoiceIsVisible = false;
			_invoiceReceivedIsVisible = false;
			_gettingInvoiceFailIsVisible = false;

            _billingInformation = GetBillingInformation();
            InvoiceReceived = false;
            EditButtonsAreVisible = _vmMainWin.CreatingNewOrder;
		}

		/// <summary>
		/// Initializes commands
		/// </summary>
		private void InitCommands()
		{
			CommandGoUcPrintInvoice = new CommandGeneric(GoUcPrintInvoice);
            CommandSendOrder = new CommandGeneric(SendOrder);
            CommandEditChooseHardware = new CommandGeneric(EditChooseHardware);
            CommandEditInsertPersonalData = new CommandGeneric(EditInsertPersonalData);
            CommandTryGetInvoiceAgain = new CommandGeneric(TryGetInvoiceAgain);
		}

		/// <summary>
		/// Get final price from selected items
		/// </summary>
		/// <param name="selectedItems">Selected items from pay parent</param>
		private void GetFinalPrice(ObservableCollection<Hardware> selectedItems)
		{
			decimal priceNoVat = 0;
			decimal priceVat = 0;
			decimal vatValue = 0;
			foreach (Hardware item in selectedItems)
			{
				priceNoVat = priceNoVat + (item.PriceWithoutVat * item.BuyAmount);
                priceVat = priceVat + (item.PriceWithVat * item.BuyAmount);
			}
            vatValue = priceVat - priceNoVat;
            PriceWithoutVat = String.Format("{0} {1}", priceNoVat, selectedItems[0].CurrencySign);
            PriceWithVat = String.Format("{0} {1}", priceVat, selectedItems[0].CurrencySign);
            VatIs = String.Format("{0} {1}", vatValue, selectedItems[0].CurrencySign);
            if (!FirstInicialization)
			{
				OnPropertyChanged("PriceWithoutVat");
				OnPropertyChanged("PriceWithVat");
				OnPropertyChanged("VatIs");
			}
			else
			{
				FirstInicialization = false;
			}
		}
		#region Communication with server API

		/// <summary>
		/// Generate xml body for PutSaleHardware
		/// </summary>
		/// <returns></returns>
		private string GeneratePutSaleHardwareXmlBody()
		{
			var strBody = new StringBuilder();
			strBody.Append("<SaleHardware>");
			foreach (var item in SelectedHardware)
			{
			    if (item.IsCard == 1)
			    {
			        var codes = item.PickedItemIds.Replace(", ", ",").Split(',');
			        foreach (var code in codes)
			        {
			            strBody.Append("<Hardware id=\"" + item.HardwareTypeId + "\" itemId=\"" + WebUtility.HtmlEncode(code) + "\"/>");
			        }
			    }
			    else if(item.IsCard == 0 && !String.IsNullOrWhiteSpace(item.PickedItemIds))
			    {
			        var codes = item.PickedItemIds.Replace(", ", ",").Split(',');
                    for (int i = 0; i < item.BuyAmount; i++)
                    {
                        if (i < codes.Length)
                        {
                            strBody.Append("<Hardware id=\"" + item.HardwareTypeId + "\" itemId=\"" + WebUtility.HtmlEncode(codes[i]) + "\"/>");
                        }
                        else
                        {
                            strBody.Append("<Hardware id=\"" + item.HardwareTypeId + "\"/>");
                        }
                    }
			    }
			    else
			    {
			        for (int i = 0; i < item.BuyAmount; i++)
			        {
			            strBody.Append("<Hardware id=\"" + item.HardwareTypeId + "\"/>");
			        }
			    }
			}
			strBody.Append("</SaleHardware>");

			//Xml element PayParentID
			strBody.Append("<PayParentID>" + SelectedPayParent.Id + "</PayParentID>");

			strBody.Append("<PaymentType>" + _vmMainWin.SelectedPaymentType.ShortName + "</PaymentType>");

			//Xml element BuyerData
			strBody.Append("<BuyerData>");
			strBody.Append("<Name>" + WebUtility.HtmlEncode(BuyerInfo.FirstName) + "</Name><Surname>" + WebUtility.HtmlEncode(BuyerInfo.LastName) + "</Surname>");
			if (!String.IsNullOrWhiteSpace(BuyerInfo.Street) && !String.IsNullOrWhiteSpace(BuyerInfo.StreetNumber) && !String.IsNullOrWhiteSpace(BuyerInfo.City) &&
				!String.IsNullOrWhiteSpace(BuyerInfo.ZipCode) && !String.IsNullOrWhiteSpace(BuyerInfo.Country.ShortName))
			{
				strBody.Append("<Address>");
				strBody.Append("<Street>" + WebUtility.HtmlEncode(BuyerInfo.Street) + "</Street><StreetNumber>" + WebUtility.HtmlEncode(BuyerInfo.StreetNumber) + "</StreetNumber><City>" + WebUtility.HtmlEncode(BuyerInfo.City)  + "</City>");
				strBody.Append("<ZipCode>" + WebUtility.HtmlEncode(BuyerInfo.ZipCode) + "</ZipCode><Country>" + WebUtility.HtmlEncode(BuyerInfo.Country.ShortName) + "</Country>");
				strBody.Append("</Address>");
			}
			strBody.Append("<Language>" + _vmMainWin.InvoiceLanguage.ShortName + "</Language>");
			if (!String.IsNullOrWhiteSpace(BuyerInfo.Email))
			{
				if (String.IsNullOrWhiteSpace(Validator.ValidateEmail(BuyerInfo.Email)))
				{
					strBody.Append("<Email>" + WebUtility.HtmlEncode(BuyerInfo.Email) + "</Email>");
				}
			}
			#region Paying on company element
			if (BuyerInfo.BuyOnCompany)
			{
				strBody.Append("<Firm>");
				strBody.Append("<Name>" + WebUtility.HtmlEncode(BuyerInfo.CompanyName) + "</Name>");
				if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyStreet) && !String.IsNullOrWhiteSpace(BuyerInfo.CompanyStreetNumber) && !String.IsNullOrWhiteSpace(BuyerInfo.CompanyCity) &&
					!String.IsNullOrWhiteSpace(BuyerInfo.CompanyZipCode) && !String.IsNullOrWhiteSpace(BuyerInfo.CompanyCountry.ShortName))
				{
					strBody.Append("<Address>");
					strBody.Append("<Street>" + WebUtility.HtmlEncode(BuyerInfo.CompanyStreet) + "</Street><StreetNumber>" + WebUtility.HtmlEncode(BuyerInfo.CompanyStreetNumber) + "</StreetNumber><City>" + WebUtility.HtmlEncode(BuyerInfo.CompanyCity) + "</City>");
					strBody.Append("<ZipCode>" + WebUtility.HtmlEncode(BuyerInfo.CompanyZipCode) + "</ZipCode><Country>" + WebUtility.HtmlEncode(BuyerInfo.CompanyCountry.ShortName) + "</Country>");
					strBody.Append("</Address>");
				}
				if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyRegistrationNumber))
				{
					strBody.Append("<IC>" + WebUtility.HtmlEncode(BuyerInfo.CompanyRegistrationNumber) + "</IC>");
				}
				if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyVat))
				{
					strBody.Append("<DIC>" + WebUtility.HtmlEncode(BuyerInfo.CompanyVat) + "</DIC>");
				}
				if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyRnVat))
				{
					strBody.Append("<ICDPH>" + WebUtility.HtmlEncode(BuyerInfo.CompanyRnVat) + "</ICDPH>");
				}
				strBody.Append("</Firm>");
			}
			#endregion Paying on company element
			strBody.Append("</BuyerData>");

			return strBody.ToString();
		}

		/// <summary>
		/// Parse server response
		/// </summary>
		/// <param name="response">Response from server</param>
		/// <returns>If parsed response is ok return true else return false</returns>
		private bool ParseServerResponse(string response)
		{
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(response);
			XmlNode status = xml.SelectSingleNode("/DORTELOR/Answer/Body");

			XmlAttribute attribute;
			if (status.Attributes.Count > 0)
				attribute = status.Attributes[0];
			else
				throw new Exception(Properties.Resources.SendOrderVM_XmlNoAttributeStatus);

			if (attribute.Value == "ok")
			{
				XmlNode responseBody = xml.SelectSingleNode("/DORTELOR/Answer/Body/OK/SaleHardwareId");

				if (responseBody != null)
				{
					SaleHardwareId = responseBody.InnerText;
                    _vmMainWin.SaleHardwareId = responseBody.InnerText;
					log.Info("Order succefully sended. Id of order is - " + SaleHardwareId);
					System.IO.File.WriteAllText(StateOfOrderBackupFilePath, SaleHardwareId+", "+OrderStatusTypes.Sended);
					return true;
				}
				else
				{
					throw new Exception(Properties.Resources.SendOrderVM_XmlResponseOkNoElementSaleHardwareID);
				}
			}
			else
			{
				XmlNode responseBody = xml.SelectSingleNode("/DORTELOR/Answer/Body/Error");

				string errorCode = null;
				string errorMessage = null;
				foreach (XmlNode node in responseBody.ChildNodes)
				{
					switch (node.Name)
					{
						case "Code":
							errorCode = node.InnerText;
							break;
						case "Message":
							errorMessage = node.InnerText;
							break;
					}
				}
				SendOrderFailIsVisible = true;
				SendInvoiceIsVisible = false;
				log.Error("Error while sending order. Error code - " + errorCode + ". Error message " + errorMessage);
				SendingOrderErrorMessage = Properties.Resources.SendOrderVM_SendOrderError_Part1 + " " + errorCode + ". " + Properties.Resources.SendOrderVM_SendOrderError_Part2 + " " + errorMessage + ".\n" + Properties.Resources.SendOrderVM_SendOrderError_Part3;
				OnPropertyChanged("SendingOrderErrorMessage");
				return false;
			}
		}
		#endregion Communication with server API

		/// <summary>
		/// Get billing information for show in finalize preview
		/// </summary>
		/// <returns>Collection of billing information</returns>
		private ObservableCollection<Tuple<string, string>> GetBillingInformation()
		{
			try
			{
				log.Info("Creating summary of inserted personal information");

				var billingInformation = new ObservableCollection<Tuple<string, string>>();

				if (!String.IsNullOrWhiteSpace(BuyerInfo.FirstName))
					billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_FirstName, BuyerInfo.FirstName));
                if (!String.IsNullOrWhiteSpace(BuyerInfo.LastName))
					billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_LastName, BuyerInfo.LastName));
				if (_vmMainWin.ValidationType == ValidationTypes.InsertAllDataAboutPerson)
				{
					if (!String.IsNullOrWhiteSpace(BuyerInfo.Street) && !String.IsNullOrWhiteSpace(BuyerInfo.StreetNumber) &&
						!String.IsNullOrWhiteSpace(BuyerInfo.ZipCode) && !String.IsNullOrWhiteSpace(BuyerInfo.City))
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_Address, BuyerInfo.Street + " " + BuyerInfo.StreetNumber + ", " + BuyerInfo.ZipCode + ", " + BuyerInfo.City));
					if (BuyerInfo.Country != null)
						billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_Country, BuyerInfo.Country.LongName + " (" + BuyerInfo.Country.ShortName + ")"));
				}
				if (_vmMainWin.InvoiceLanguage != null)
					billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_InvoiceLanguage, _vmMainWin.InvoiceLanguage.LongName));
				if (_vmMainWin.SelectedPaymentType != null)
					billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_PaymentType, _vmMainWin.SelectedPaymentType.LongName));
				if(BuyerInfo.BuyOnCompany)
				{
					billingInformation.Add(new Tuple<string, string>(null, null));
                    billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_CompanyData, null));
					if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyName))
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_CompanyName, BuyerInfo.CompanyName));
					if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyStreet) && !String.IsNullOrWhiteSpace(BuyerInfo.CompanyStreetNumber) &&
						!String.IsNullOrWhiteSpace(BuyerInfo.CompanyZipCode) && !String.IsNullOrWhiteSpace(BuyerInfo.CompanyCity))
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_Address, BuyerInfo.CompanyStreet + " " + BuyerInfo.CompanyStreetNumber + ", " + BuyerInfo.CompanyZipCode + ", " + BuyerInfo.CompanyCity));
					if (BuyerInfo.CompanyCountry != null)
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_Country, BuyerInfo.CompanyCountry.LongName + " (" + BuyerInfo.CompanyCountry.ShortName + ")"));
					if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyRegistrationNumber))
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_RegistrationNumber, BuyerInfo.CompanyRegistrationNumber));
					if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyVat))
                        billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_VatNumber, BuyerInfo.CompanyVat));
					if (!String.IsNullOrWhiteSpace(BuyerInfo.CompanyRnVat))
						billingInformation.Add(new Tuple<string, string>(Properties.Resources.SendOrderVM_RnVat, BuyerInfo.CompanyRnVat));
				}

				log.Info("Summary succesfully created");

				return billingInformation;
			}
			catch (Exception ex)
			{
				log.Error("Creating summary about inserted personal data ended with Error - " + ex.ToString());
                Messages.MsgInfo(Properties.Resources.SendOrderVM_GetBillingInfoError);
				return null;
			}
		}

		/// <summary>
		/// Get selected hardware to buy
		/// </summary>
		/// <param name="hardwareStore">Hardware store from selected pay parent</param>
		/// <returns>Collection of selected hardware from pay parent</returns>
		private ObservableCollection<Hardware> GetSelectedHardware(ObservableCollection<Hardware> hardwareStore)
		{
			ObservableCollection<Hardware> selectedHardware = new ObservableCollection<Hardware>();
			foreach (Hardware item in hardwareStore)
				if (item.Buy && item.BuyAmount > 0)
					selectedHardware.Add(item);
			return selectedHardware;
		}
		#endregion Methods

		#region Fields
		/// <summary>
		/// Main window view model
		/// </summary>
		private MainWindowViewModel _vmMainWin;

		/// <summary>
		/// Pay parent name
		/// </summary>
		private string _payParenName;

		/// <summary>
		/// Selected hardware to buy
		/// </summary>
		private ObservableCollection<Hardware> _selectedHardware;

		/// <summary>
		/// Buyer information
		/// </summary>
		private BillingInformation _buyerInfo;

		/// <summary>
		/// Collection of items of buyer information
		/// </summary>
		private ObservableCollection<Tuple<string, string>> _billingInformation;

		/// <summary>
		/// String propery to changing price without vat header when user click secondly on topbar button
		/// </summary>
		private string _priceNoVatHeader;

		/// <summary>
		/// String propery to changing price with vat header when user click secondly on topbar button
		/// </summary>
		private string _priceVatHeader;

		/// <summary>
		/// If summary of order to buy is visible
		/// </summary>
		private bool _summaryIsVisible;

		/// <summary>
		/// If button old send invoice (Don't know why is hidden)
		/// </summary>
		private bool _sendInvoiceIsVisible;

		/// <summary>
		/// If send invoice fail message is visible
		/// </summary>
		private bool _sendOrderFailIsVisible;

		/// <summary>
		/// If wait for invoice message is visible
		/// </summary>
		private bool _waitForInvoiceIsVisible;

		/// <summary>
		/// If invoice is received message is visible
		/// </summary>
		private bool _invoiceReceivedIsVisible;

		/// <summary>
		/// If getting invoice fail messages is visible
		/// </summary>
		private bool _gettingInvoiceFailIsVisible;

		/// <summary>
		/// Field of logger class
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#endregion Fields

	}
}
