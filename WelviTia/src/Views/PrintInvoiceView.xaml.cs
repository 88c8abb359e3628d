/*
 * Creates a PrintInvoiceViewModel from the main view model and sets it as DataContext before the
 * XAML initialises.
 */
using WelviTia.ViewModels;
using System.Windows.Controls;

namespace WelviTia.Views
{
    /// <summary>
    /// Interaction logic for PrintInvoiceView.xaml
    /// </summary>
    public partial class PrintInvoiceView : UserControl
    {
        PrintInvoiceViewModel _vmPrintInvoice;

        public PrintInvoiceView(MainWindowViewModel vmMainWin)
        {
            _vmPrintInvoice = new PrintInvoiceViewModel(vmMainWin);
            DataContext = _vmPrintInvoice;
            InitializeComponent();
        }
    }
}
