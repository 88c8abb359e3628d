/*
 * Creates its InsertPersonalDataViewModel from the main view model and sets it as DataContext
 * before the XAML initialises. ChangeVisibility switches the before-send and after-send flags.
 * UpdateValidationType runs FillCompanyData and then RefreshBuyerInfo, in that order, and
 * UpdateBuyerInfo forwards directly to the view model.
 */
using System.Windows.Controls;
using WelviTia.ViewModels;

namespace WelviTia.Views
{
    /// <summary>
    /// Interaction logic for InsertPersonalDataView.xaml
    /// </summary>
    public partial class InsertPersonalDataView : UserControl
    {
        private InsertPersonalDataViewModel vmInsertPersonalData;
        public InsertPersonalDataView(MainWindowViewModel vmMainWin)
        {
            vmInsertPersonalData = new InsertPersonalDataViewModel(vmMainWin);
            DataContext = vmInsertPersonalData;
            InitializeComponent();
        }

        public void ChangeVisibility()
        {
            vmInsertPersonalData.BeforeSendIsVisible = false;
            vmInsertPersonalData.AfterSendIsVisible = true;
        }
        
        public void UpdateValidationType()
        {
            vmInsertPersonalData.FillCompanyData();
            vmInsertPersonalData.RefreshBuyerInfo();
        }
        
        public void UpdateBuyerInfo()
        {
            vmInsertPersonalData.UpdateBuyerInfo();
        }
    }
}
