/*
 * Hosts the product selection step. It creates its ChooseProductsViewModel and sets it as
 * DataContext before InitializeComponent, so XAML bindings resolve against it. Amount text and
 * checkbox events are forwarded to the view model's recalculation methods. Callers can switch the
 * view to its after-send state with ChangeVisibility and push the cart to the main view model with
 * UpdateBoughtItems, which returns the view model's success flag.
 */
using WelviTia.Models;
using WelviTia.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace WelviTia.Views
{
    /// <summary>
    /// Interaction logic for ChooseProductsView.xaml
    /// </summary>
    public partial class ChooseProductsView : UserControl
    {
        public ChooseProductsViewModel _chooseProductVm;

        public ChooseProductsView(MainWindowViewModel vmMainWin)
        {
            _chooseProductVm = new ChooseProductsViewModel(vmMainWin, this);
            DataContext = _chooseProductVm;
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _chooseProductVm.BuyAmountChanged(sender, e);
        }

        public void ChangeVisibility()
        {
            _chooseProductVm.BeforeSendIsVisible = false;
            _chooseProductVm.AfterSendIsVisible = true;
        }

        public bool UpdateBoughtItems()
        {
            if (_chooseProductVm.UpdateBoughtItems())
            {
                return true;
            }
            return false;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _chooseProductVm.CheckBoxChecked(sender, e);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _chooseProductVm.CheckBoxUnChecked(sender, e);
        }
    }
}
