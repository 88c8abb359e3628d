/*
 * View model for the selection window. It exposes the candidate list and the texts, tracks the
 * selection, and enables OK once something is selected. Its Ok command copies the chosen
 * CertHolder onto the view and closes the dialog with a true result.
 */
using System.Collections.Generic;
using System.Windows.Input;
using BradaTix.Models;

using BradaTix.Views;


namespace BradaTix.ViewModels
{
    public class ChooseCertHolderVM : BaseVM
    {
        private readonly ChooseCertHolderView _view;
        public List<CertHolderModel> CertHolders { get; }

        #region Fields

        private CertHolderModel _selectedCertHolder;

        #endregion

        public CertHolderModel SelectedCertHolder
        {
            get => _selectedCertHolder; set
            {
                _selectedCertHolder = value;
                // Only OkIsEnabled raises a change notification; setting the selection itself
                // notifies no listener.
                OkIsEnabled = (value != null) ? true : false;
            }
        }

        public IResources Resources { get; }

        #region Properties

        private bool _okIsEnabled;
        public bool OkIsEnabled
        {
            get { return _okIsEnabled; }
            set
            {
                _okIsEnabled = value;
                OnPropertyChanged(nameof(OkIsEnabled));
            }
        }

        #endregion

        #region Commands
        public ICommand CommandOk { get; set; }

        #endregion
        public ChooseCertHolderVM(ChooseCertHolderView view, List<CertHolderModel> certHolders, IResources resources)
        {
            this._view = view;
            this.CertHolders = certHolders;
            this.Resources = resources;
            CommandOk = new CommandGeneric(Ok);
            // A single candidate is preselected so that OK is enabled at once.
            if (CertHolders?.Count == 1)
            {
                SelectedCertHolder = CertHolders[0];
            }
        }

        public void Ok()
        {
            // This requires a non-null SelectedCertHolder, because CommandOk has no CanExecute
            // predicate and only OkIsEnabled tracks the selection. Setting DialogResult closes the
            // modal window and makes ShowDialog return true.
            this._view.SelectedCertHolder = SelectedCertHolder.CertHolder;
            this._view.DialogResult = true;
        }
    }
}
