/*
 * Creates a SendOrderViewModel either from a pay parent and the buyer's billing information or
 * from a sale hardware ID string, and sets it as DataContext before InitializeComponent. The view
 * model is held in a public field, so other code can reach it.
 */
using System.Windows.Controls;
using WelviTia.ViewModels;
using WelviTia.Models;

namespace WelviTia.Views
{
    /// <summary>
    /// Interaction logic for SendOrderView.xaml
    /// </summary>
    public partial class SendOrderView : UserControl
    {
        public SendOrderViewModel vmSendOrder;

        public SendOrderView(MainWindowViewModel vmMainWin, PayParent selectedPayParent, BillingInformation buyerInfo)
        {
            vmSendOrder = new SendOrderViewModel(vmMainWin, selectedPayParent, buyerInfo);
            DataContext = vmSendOrder;
            InitializeComponent();
        }

        public SendOrderView(MainWindowViewModel vmMainWin, string saleHardwareId)
        {
            vmSendOrder = new SendOrderViewModel(vmMainWin, saleHardwareId);
            DataContext = vmSendOrder;
            InitializeComponent();
        }
    }
}
