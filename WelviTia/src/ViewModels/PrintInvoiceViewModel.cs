/*
 * Backs the invoice step after a sale. It takes the payment proof bytes from the main window view
 * model and offers commands to preview, print or e-mail the invoice, start a new order or exit.
 * Preview, mail and print each write the proof bytes to a temporary PDF named after SaleHardwareId
 * in the user local app directory, pass that file on, then delete it. Finishing a print or a mail
 * sets InvoicePrinted on the main view model and deletes the order status backup file, and
 * NewOrder reads that flag to decide whether to ask first. Errors are logged and shown to the
 * user, not rethrown.
 */
namespace WelviTia.ViewModels {
    using WelviTia.Enums;
    using WelviTia.Models;
    using WelviTia.Properties;
    using WelviTia.Utils;
    using InvoiceSenderApp.Utils;
    using log4net;
    using PdfiumViewer;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Drawing.Printing;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    public class PrintInvoiceViewModel {
        /// <summary>
        /// Logger named after the declaring type, so entries show this view model as their source.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared main window view model. It supplies the proof, sale id, buyer data and backup
        /// file path, and it receives the InvoicePrinted flag.
        /// </summary>
        MainWindowViewModel _vmMainWin;

        public PrintInvoiceViewModel(MainWindowViewModel vmMainWin){
            _vmMainWin = vmMainWin;
            // Copy counts offered to the view. SelectedNumberOfCopies stays 0 until the view sets
            // it.
            NumberOfCopies = new ObservableCollection<int>() { 1,2,3,4 };
            // Read once here. If the main view model later assigns a different object, this view
            // model keeps the old one.
            PaymentProof = _vmMainWin.PayemntProof;
            CommandPrintPreview = new CommandGeneric(PrintPreview);
            CommandExitApp = new CommandGeneric(ExitApp);
            CommandNewOrder = new CommandGeneric(NewOrder);
            CommandPrintInvoice = new CommandGeneric(PrintInvoice);
            CommandSendInvoiceByMail = new CommandGeneric(SendInvoiceByMail);
            // A sale id of A1 gives UserLocalAppDirectory\A1.pdf. Preview, mail and print all
            // overwrite and delete this same path.
            InvoiceFilePath = SystemUtils.UserLocalAppDirectory + Path.DirectorySeparatorChar + _vmMainWin.SaleHardwareId + ".pdf";
        }

        public ObservableCollection<int> NumberOfCopies { get; set; }
        public int SelectedNumberOfCopies { get; set; }
        public ProofOfPayment PaymentProof { get; set; }
        public string InvoiceFilePath { get; set; }

        public ICommand CommandPrintPreview { get; set; }
        public ICommand CommandSendInvoiceByMail { get; set; }
        public ICommand CommandPrintInvoice { get; set; }
        public ICommand CommandNewOrder { get; set; }
        public ICommand CommandExitApp { get; set; }

        public void PrintPreview(){
            try {
                // Each command repeats this guard before writing bytes, because File.WriteAllBytes
                // needs a non-null array.
                if (PaymentProof.ProofValue == null) {
                    // Not possible. At least a zero size file exist.
                    throw new Exception(Resources.PrintInvoiceVM_PrintPreviewProofNull);
                }

                var pdfViewer = new IxreTec.VelmeVik();
                pdfViewer.SetLanguage(IxreTec.Lang.English);

                // Get app main windows handler.
                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
            
                // Create a temporary pdf file.
                File.WriteAllBytes(InvoiceFilePath, PaymentProof.ProofValue);

                // Save the NumberOfCopies
                string filePathNumberOfCopies = SystemUtils.UserLocalAppDirectory + Path.DirectorySeparatorChar + "NumberOfCopies.txt";
                // Overwritten on every preview with the current selection, so choosing 2 writes
                // the text "2".
                File.WriteAllText(filePathNumberOfCopies, SelectedNumberOfCopies.ToString());

                // Gets the path and the main window handle as a 64-bit value. The temporary file
                // is deleted only after this call returns.
                pdfViewer.ShowDocumentFile(InvoiceFilePath, handle.ToInt64(), false, IxreTec.WindowState.Normal);

                // Invoice printed preview.
                if (File.Exists(_vmMainWin.OrderStatusBackUpFilePath)){
                    // The backup file is read as comma-separated tokens with the status second, so
                    // "X,Printed" marks the invoice printed. Text without a comma makes tokens[1]
                    // throw, which the catch below reports.
                    var text = File.ReadAllText(_vmMainWin.OrderStatusBackUpFilePath);
                    var tokens = text.Split(',');
                    if (tokens[1] == OrderStatusTypes.Printed) {
                        _vmMainWin.InvoicePrinted = true;
                        File.Delete(_vmMainWin.OrderStatusBackUpFilePath);
                    }
                }

                // Skipped if anything above throws, so the temporary PDF then stays on disk.
                File.Delete(InvoiceFilePath);

            } catch (Exception ex) {
                log.Error("Error while displaying preview of invoice - " + ex.Message + ". Stack trace of exception - " + ex.StackTrace);
                // The user sees only the message. The stack trace goes to the log.
                Messages.MsgError(ex.Message);
            }
        }

        public void SendInvoiceByMail(){

            try {
                if (PaymentProof.ProofValue == null) {
                    // Not possible. At least a zero size file exist.
                    throw new Exception(Resources.PrintInvoiceVM_SendInvoiceByEmailProofNull);
                }

                var mapi = new MAPI();
                File.WriteAllBytes(InvoiceFilePath, PaymentProof.ProofValue);
                mapi.AddAttachment(InvoiceFilePath);

                // The buyer is pre-filled as recipient only while a new order is being created. An
                // empty result from ValidateEmail counts as a valid address.
                if (_vmMainWin.CreatingNewOrder && !string.IsNullOrWhiteSpace(_vmMainWin.BuyerInformation.Email)) {
                    if (string.IsNullOrWhiteSpace(Validator.ValidateEmail(_vmMainWin.BuyerInformation.Email))) {
                        mapi.AddRecipientTo(_vmMainWin.BuyerInformation.Email);
                    }
                }

                // The subject is the resource text, a space and the sale id.
                mapi.SendMailPopup(Resources.PrintInvoiceVM_EmailSubject + " " + _vmMainWin.SaleHardwareId, Resources.PrintInvoiceVM_EmailBody);
                // Set as soon as SendMailPopup returns without throwing.
                _vmMainWin.InvoicePrinted = true;
                File.Delete(InvoiceFilePath);
                // Removing the backup means a later preview no longer checks its status.
                File.Delete(_vmMainWin.OrderStatusBackUpFilePath);

            } catch (Exception ex) {
                log.Error("Error while sending email - " + ex.ToString());
                Messages.MsgError(Resources.PrintInvoiceVM_ErrorWhileDisplayingEmailClient + " - " + ex.Message);
            }
        }

        public void PrintInvoice(){

            PdfDocument document = null;
            try {
                if (PaymentProof.ProofValue == null) {
                    // Not possible. At least a zero size file exist.
                    throw new Exception(Resources.PrintIvoiceVM_ErrorWhilePrintIvoiceProofNull);
                }

                // Create a temporary pdf file.
                File.WriteAllBytes(InvoiceFilePath, PaymentProof.ProofValue);

                // Loaded from the file just written, so it reflects the current proof bytes.
                document = PdfDocument.Load(InvoiceFilePath);
                PrintDialog printDlg = new PrintDialog();

                PrintDocument printDocument = document.CreatePrintDocument( PdfPrintMode.CutMargin );
                printDlg.Document = document.CreatePrintDocument( PdfPrintMode.CutMargin );
                printDlg.AllowSelection = true;
                printDlg.AllowSomePages = true;
                printDlg.AllowPrintToFile = true;
                // Preselects the dialog's copy count from the selection, cast to the short that
                // PrinterSettings expects.
                printDlg.PrinterSettings.Copies = (short) SelectedNumberOfCopies;

                if (printDlg.ShowDialog() == DialogResult.OK) {
                    // Copies the dialog's choices (printer, copies, pages) onto the document that
                    // is printed, before Print runs.
                    printDocument.PrinterSettings = printDlg.PrinterSettings;
                    printDocument.Print();
                    _vmMainWin.InvoicePrinted = true;
                    // The same completion steps as mailing: mark printed, then drop the backup
                    // status file.
                    File.Delete(_vmMainWin.OrderStatusBackUpFilePath);
                }
            } catch (Exception ex) {
                log.Error("Error while printing invoice - " + ex.ToString());
                Messages.MsgError(Resources.PrintInvoiceVM_ErrorMsgPrintInvoice + " - " + ex.Message);
            } finally {
                if (document != null) {
                    // https://github.com/pvginkel/PdfiumViewer/issues/294
                    // Calling Dispose() will mark the deallocation as pending but will not actually deallocate the document, 
                    // allowing you to delete them from the disk. The memory will not actually be freed until you close the program.
                    document.Dispose();
                    // Runs after Dispose so the file is released before deletion. If Load failed,
                    // document is null and the file is left in place.
                    File.Delete(InvoiceFilePath);
                }
            }
            
        }

        public void NewOrder(){
            // An invoice that has been printed or mailed allows a new order without a prompt.
            if (_vmMainWin.InvoicePrinted) {
                _vmMainWin.StartNewOrder();
                return;
            }

            // Invoice not printed and user wants a new order
            if (Messages.MsgYesNo(Resources.PrintInvoiceVM_InvoiceNotPrinted + " "
                + _vmMainWin.SaleHardwareId + ". " + Resources.PrintInvoiceVM_WantToCreateNewOrder)) {
                // Only a Yes answer discards the unprinted invoice state and starts over.
                _vmMainWin.StartNewOrder();
            }
        }

        public void ExitApp(){
            // Shutdown is left entirely to the main view model.
            _vmMainWin.ExitApp();
        }

        /// <summary>
        /// Returns true when an exclusive read open throws IOException, whether the file is locked
        /// or missing, and false when the open succeeds. The stream is closed in finally either
        /// way, and exceptions other than IOException propagate.
        /// </summary>
        private bool IsFileLocked (FileInfo file) {
            FileStream stream = null;

            try {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException) {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally {
                if (stream != null) {
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }

    }
}
