using System;
using System.Windows;
using System.Windows.Interop;
using TelviLix.Model;
using TelviLix.Services.Esc;
using TelviLix.ViewModel;

namespace TelviLix.Dialogs.Mandate
{
    /// <summary>
    /// Window for the data of a Slovak mandate certificate request: the envelope, the holder, the organisation,
    /// the mandate and the mandant. Its checks and the envelope check at ESC are in <see cref="GetMandateCertReqVM"/>.
    /// </summary>
    public partial class GetMandateCertReqWin : Window
    {
        private readonly GetMandateCertReqVM _viewModel;

        public GetMandateCertReqWin(IntPtr owner, PersonalData personalData, string worldId, EscRaRestApiConnector escConnector)
        {
            InitializeComponent();
            new WindowInteropHelper(this).Owner = owner;
            _viewModel = new GetMandateCertReqVM(this, personalData, worldId, escConnector);
            DataContext = _viewModel;
        }

        public MandateData GetMandateInfo() => _viewModel.MandateInfo;

        public PersonalData GetPersonalData() => _viewModel.PersonData;

        /// <summary>ID of the ESC account: the envelope ID without its check digit.</summary>
        public string GetAccountId() => _viewModel.EnvelopeId.Value.Substring(0, 16);
    }
}
