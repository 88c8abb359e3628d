/*
 * Code-behind of the selection window. It builds the view model and holds the holder chosen
 * through it, and DialogHelper shows the window modally and reads that holder afterwards.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using BradaTix.ViewModels;
using BradaTix.Models;


namespace BradaTix.Views
{
    /// <summary>
    /// Interaction logic for ChooseCertHolderView.xaml
    /// </summary>
    public partial class ChooseCertHolderView : Window
    {
        private ChooseCertHolderVM _vmChooseCertModel;

        public CertHolder SelectedCertHolder { get; set; }
        public ChooseCertHolderView(string title, List<CertHolderModel> certHolders, IResources resources) : base()
        {
            this.Title = title;
            // DataContext is set before InitializeComponent so that bindings in the loaded markup
            // find the view model immediately.
            this._vmChooseCertModel = new ChooseCertHolderVM(this, certHolders, resources);
            this.DataContext = _vmChooseCertModel;
            InitializeComponent();
        }

    }
}
