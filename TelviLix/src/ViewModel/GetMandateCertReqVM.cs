/*
 * Drives a WPF dialog that collects a person's, organization's and mandate details for a mandate
 * certificate request. The constructor keeps the caller's PersonalData, creates an empty
 * MandateData and builds one bound item model per form field, seeding them from PersonalData and
 * from a parsed organization identifier. Save runs Validate, then fetches the account behind the
 * envelope ID inside a WaitForm and rejects SDAS accounts. Only then does it copy the field values
 * back into PersonData and MandateInfo and close the dialog with a true result. Cancel closes it
 * with false and leaves both objects untouched.
 */
using TelviLix.Dialogs;
using TelviLix.Model;
using TelviLix.Properties;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Messages = TelviLix.Utils.Messages;

namespace TelviLix.ViewModel
{
    internal class GetMandateCertReqVM : BaseViewModel
    {
        /// <summary>
        /// Save and Cancel set this window's DialogResult; in WPF, setting it on a window shown
        /// with ShowDialog closes that window.
        /// </summary>
        private readonly Window _dialogWindow;
        private readonly string _worldId;
        /// <summary>
        /// Used only in Save, to fetch the account for the first 16 characters of the envelope ID.
        /// </summary>
        private readonly EscRaRestApiConnector _escConn;

        internal GetMandateCertReqVM(Window dialogWindow, PersonalData personalData, string worldId, EscRaRestApiConnector escConn)
        {
            _dialogWindow = dialogWindow;
            // PersonData must be assigned before InitProperties, which reads it to prefill fields;
            // every read there uses ?., but SaveProperties writes to it without a null check.
            this.PersonData = personalData;
            _worldId = worldId;
            _escConn = escConn;

            // A fresh MandateData is created each time, and only SaveProperties fills its fields.
            this.MandateInfo = new MandateData();

            this.InitProperties();

            // Save keeps the dialog open on any validation or account failure, while Cancel always
            // closes it.
            this.CommandSave = new CommandGeneric(this.Save);
            this.CommandCancel = new CommandGeneric(this.Cancel);
        }

        /// <summary>
        /// The view binds to these item models, and Validate checks a field only when its
        /// IsRequired is true.
        /// </summary>
        public TextBoxItemModel EnvelopeId { get; set; }
        public TextBoxItemModel FirstName { get; set; }
        public TextBoxItemModel LastName { get; set; }
        public TextBoxItemModel BirtNumber { get; set; }
        public ComboBoxItemModel PersonalDoc { get; set; }
        public TextBoxItemModel DocumentNumber { get; set; }
        public ComboBoxItemModel Country { get; set; }
        public TextBoxItemModel Organization { get; set; }
        public TextBoxItemModel OrgUnit { get; set; }
        public ComboBoxItemModel OrgIdentifierType { get; set; }
        public TextBoxItemModel OrgIdentifierValue { get; set; }
        public ComboBoxItemModel OrgCountry { get; set; }
        public TextBoxItemModel MandateType { get; set; }
        public TextBoxItemModel Email { get; set; }
        public TextBoxItemModel MandantOrg { get; set; }
        public TextBoxItemModel MandantOrgId { get; set; }

        /// <summary>
        /// This is the caller's own object, overwritten field by field in SaveProperties, so the
        /// caller sees the edits after a true dialog result.
        /// </summary>
        public PersonalData PersonData { get; set; }
        public MandateData MandateInfo { get; set; }

        public ICommand CommandSave { get; set; }
        public ICommand CommandCancel { get; set; }

        /// <summary>
        /// Validate form and generate mandete request
        /// </summary>
        private void Save()
        {
             // Validate returns one message line per failed field, or an empty string when all
             // pass; any message blocks the request.
             string val = this.Validate();

            if (!string.IsNullOrWhiteSpace(val))
            {
                Messages.Warning($"{Resources.GetMandateCertReqVM_ValidationFailed}\n\n{val}");
                return;
            }

            if (this.EnvelopeId.IsRequired)
            {
                // The account ID is the first 16 characters of the envelope ID, which Validate has
                // already stripped of spaces; a value shorter than 16 characters makes Substring
                // throw ArgumentOutOfRangeException.
                string accountId = this.EnvelopeId.Value.Substring(0, 16);

                EscGetAccountResp accountDetails = null;

                // The lambda writes accountDetails through the closure, so the variable is read
                // only after ShowDialog returns.
                using (WaitForm waitForm = new WaitForm(() =>
                {
                    accountDetails = _escConn.GetAccount(accountId);
                }, Resources.CertificateRequestForm_CheckingEnvelope))
                {
                    // An error is rethrown only when the form did not return OK and captured one;
                    // any other outcome continues, with accountDetails possibly still null.
                    if ((waitForm.ShowDialog() != DialogResult.OK) && (waitForm.Error != null))
                    {
                        throw waitForm.Error;
                    }
                }

                // A null result is let through; only an account whose SamType is Sdas is refused,
                // with the envelope ID shown in the warning and the dialog left open.
                if ((accountDetails != null) && (accountDetails.SamType == SamType.Sdas))
                {
                    Messages.Warning(
                        string.Format(Resources.CertificateRequestForm_EnvelopeNotSupported, this.EnvelopeId.Value));

                    return;
                }
            }

            // The write-back must come before DialogResult, since setting it to true closes the
            // window and the caller then reads PersonData and MandateInfo.
            this.SaveProperties();

            this._dialogWindow.DialogResult = true;
        }

        /// <summary>
        /// Cancel mandate request
        /// </summary>
        private void Cancel()
        {
            // Nothing is copied back, so PersonData keeps its original values and MandateInfo
            // stays empty.
            this._dialogWindow.DialogResult = false;
        }

        /// <summary>
        /// Create properties for form
        /// </summary>
        private void InitProperties()
        {
            // The envelope ID starts blank and required; Save uses this IsRequired flag to decide
            // whether to look up the account.
            this.EnvelopeId = new TextBoxItemModel
            {
	            IsRequired = true, 
                IsEnabled = true, 
                IsVisible = true, 
                Label = Resources.GetMandateCertReqVM_EnvelopeID
            };

            this.FirstName = new TextBoxItemModel
            {
                Label = Resources.AccountWizardForm_GivenName,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true,
                Value = this.PersonData?.GivenName
            };

            this.LastName = new TextBoxItemModel
            {
                Label = Resources.GetApplicantInfoForm_LastName,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true,
                Value = this.PersonData?.Surname
            };

            this.BirtNumber = new TextBoxItemModel
            {
                Label = Resources.AccountWizardForm_BirthNumber,
                IsEnabled = true,
                IsVisible = true,
                IsRequired = true, 
                Value = this.PersonData?.BirthNumber 
            };

            // Only identity card and passport are offered; each entry pairs the enum's Display
            // name with the enum value.
            this.PersonalDoc = new ComboBoxItemModel(new List<System.Tuple<string, DocumentType>>
                {   new System.Tuple <string, DocumentType>(DocumentType.IdentityCard.GetDisplayName(), DocumentType.IdentityCard),
                    new System.Tuple <string, DocumentType>(DocumentType.Passport.GetDisplayName(), DocumentType.Passport) })
            {
                Label = Resources.GetMandateCertReqVM_PrimDocType,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            // Preselects the entry whose DocumentType equals the person's; with no PersonData, or
            // any other document type, the nullable comparison fails and nothing is selected,
            // which Validate later reports.
            this.PersonalDoc.SelectedPosibility =
                this.PersonalDoc.Posibilities.FirstOrDefault(x => ((System.Tuple<string, DocumentType>) x).Item2 == this.PersonData?.DocumentType);

            this.DocumentNumber = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_PrimDocNum,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true,
                Value = this.PersonData?.DocumentNumber
            };

            // Each access to CountriesUtils.Countries parses the resource again, so Country and
            // OrgCountry get separate lists of CountryItem objects.
            this.Country = new ComboBoxItemModel(CountriesUtils.Countries)
            {
                Label = Resources.AccountWizardForm_Country,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            // Picks the person's country by exact short-name match and otherwise falls back to the
            // second list entry; ElementAt(1) throws if the list has fewer than two items.
            this.Country.SelectedPosibility =
                this.Country.Posibilities.FirstOrDefault(x => ((CountryItem) x).ShortName == this.PersonData?.Country) ??
                this.Country.Posibilities.ElementAt(1);

            this.Organization = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_OrgName,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true,
                Value = this.PersonData?.OrganizationName
			};

            // Only the first organization unit is shown, and First throws if OrganizationUnits is
            // a non-null empty array; IsRequired is left unset here, unlike the other fields.
            this.OrgUnit = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_OrgUnitName,
                IsEnabled = true,
                IsVisible = true,
                Value = this.PersonData?.OrganizationUnits?.First()
	        };

            // The list order matters: index 0 is the NTR text and index 1 the VAT text;
            // TryParseOrgIdentifier selects them by position, and SaveProperties maps them back by
            // comparing with OrgIdType_Ntr.
            this.OrgIdentifierType = new ComboBoxItemModel(
                new List<string>
                {
                    Resources.OrgIdType_Ntr,
                    Resources.OrgIdType_Vat
                })
            {
                Label = Resources.GetMandateCertReqVM_OrgIdentifier,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            this.OrgIdentifierType.SelectedPosibility = this.OrgIdentifierType.Posibilities.First();

            this.OrgIdentifierValue = new TextBoxItemModel
            {
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            this.OrgCountry = new ComboBoxItemModel(CountriesUtils.Countries)
            {
                Label = Resources.GetMandateCertReqVM_OrgCOuntry,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            // Defaults to the second country entry; TryParseOrgIdentifier may later replace this,
            // even with null.
            this.OrgCountry.SelectedPosibility = this.OrgCountry.Posibilities.ElementAt(1);

            this.MandateType = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_MandateNumber,
                IsEnabled = true,
                IsVisible = true,
                IsRequired = true
            };

            this.Email = new TextBoxItemModel
            { Label = Resources.GetMandateCertReqVM_Email,
                IsEnabled = true,
                IsVisible = true,
                IsRequired = true,
                Value = this.PersonData?.Email
			};

            // MandantOrg and MandantOrgId are never prefilled, and their values end up only in
            // MandateInfo.
            this.MandantOrg = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_OrgName,
                IsEnabled = true,
                IsRequired = true,
                IsVisible = true
            };

            this.MandantOrgId = new TextBoxItemModel
            {
                Label = Resources.GetMandateCertReqVM_OrgIdentifier,
	            IsVisible = true, 
                IsEnabled = true,
                IsRequired = true,
		     };

            // Must run last, after OrgIdentifierType, OrgCountry and OrgIdentifierValue exist,
            // because it overwrites their selections and value.
            this.TryParseOrgIdentifier();
        }

        /// <summary>
        /// Splits PersonData.OrganizationIdentifier in the same layout SaveProperties writes: three
        /// letters of type, two of country, a hyphen, then the value. For "VATCZ-12345678", "vat"
        /// selects entry 1, "CZ" selects the country whose short name matches ignoring case, and
        /// the hyphen split yields "12345678".
        /// </summary>
        private void TryParseOrgIdentifier()
        {
            if (string.IsNullOrWhiteSpace(this.PersonData?.OrganizationIdentifier))
            {
                return;
            }

            string organizationIdentifier = this.PersonData.OrganizationIdentifier;

            // Any three-letter prefix other than vat, compared case-insensitively, selects the NTR
            // entry.
            if (organizationIdentifier.Length >= 3)
            {
                if (organizationIdentifier.Substring(0, 3).ToLower() == "vat")
                {
                    this.OrgIdentifierType.SelectedPosibility = this.OrgIdentifierType.Posibilities.ElementAt(1);
                }
                else
                {
                    this.OrgIdentifierType.SelectedPosibility = this.OrgIdentifierType.Posibilities.First();
                }
            }

            if (organizationIdentifier.Length >= 5)
            {
                string orgCountry = organizationIdentifier.Substring(3, 2);

                // An unknown country code sets the selection to null, replacing the default chosen
                // in InitProperties; the as-cast also yields null if Posibilities is not a
                // List<CountryItem>.
                this.OrgCountry.SelectedPosibility =
                    (this.OrgCountry.Posibilities as List<CountryItem>)?.FirstOrDefault(x =>
                        x.ShortName.ToUpper() == orgCountry.ToUpper());
            }

            if (organizationIdentifier.Length >= 7)
            {
                // Only the text between the first and second hyphen is kept, so "NTRCZ-12-34"
                // gives "12"; with no hyphen the value stays unset.
                string[] orgId = organizationIdentifier.Split('-');

                if (orgId.Length >= 2)
                {
                    this.OrgIdentifierValue.Value = orgId[1];
                }
            }
        }

        /// <summary>
        /// Validate form parameters
        /// </summary>
        /// <returns>empty red if all is valid, else string with validation message</returns>
        private string Validate()
        {
            // Collects every failing field's message instead of stopping at the first, so the user
            // sees all problems at once.
            System.Text.StringBuilder validString = new System.Text.StringBuilder();

            string val = string.Empty;

            if (this.EnvelopeId.IsRequired)
            {
                // Spaces are removed from the bound value itself, so the cleaned ID is what the
                // view shows and what Save later cuts to 16 characters.
                if (!string.IsNullOrWhiteSpace(this.EnvelopeId.Value) && this.EnvelopeId.Value.Contains(" "))
                {
                    this.EnvelopeId.Value = this.EnvelopeId.Value.Replace(" ", "");
                }

                val = Validator.ValidateEnvelopeId(this.EnvelopeId.Value, this._worldId);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.FirstName.IsRequired)
            {
                val = Validator.ValidateGivenName(this.FirstName.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.LastName.IsRequired)
            {
                val = Validator.ValidateSurname(this.LastName.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.Country.IsRequired)
            {
                // A missing selection is passed as a null short name, leaving the Validator to
                // handle it.
                val = Validator.ValidateCountry((this.Country.SelectedPosibility as CountryItem)?.ShortName);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.DocumentNumber.IsRequired)
            {
                // The document type is checked inside the document number block; with no type
                // selected, the resource message replaces the number check, since
                // ValidateDocumentNumber needs the type.
                System.Tuple<string, DocumentType> docType = this.PersonalDoc.SelectedPosibility as System.Tuple<string, DocumentType>;

                if (docType == null)
                {
                    val = Resources.GetMandateCertReqVM_DocumentTypeIsRequired;
                }
                else
                {
                    val = Validator.ValidateDocumentNumber(this.DocumentNumber.Value, docType.Item2);
                }

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.Organization.IsRequired)
            {
                val = Validator.ValidateOrganizationNameRequired(this.Organization.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.OrgUnit.IsRequired)
            {
                // Runs only if OrgUnit.IsRequired is set, which InitProperties does not do.
                val = Validator.ValidateOrgPartRequired(this.OrgUnit.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.OrgIdentifierValue.IsRequired)
            {
                val = Validator.ValidateOrgIdRequired(this.OrgIdentifierValue.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.OrgCountry.IsRequired)
            {
                val = Validator.ValidateOrgCountry((this.OrgCountry.SelectedPosibility as CountryItem)?.ShortName);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.MandateType.IsRequired)
            {
                val = Validator.ValidateMandateType(this.MandateType.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.Email.IsRequired)
            {
                val = Validator.ValidateEmailRequired(this.Email.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.MandantOrg.IsRequired)
            {
                val = Validator.ValidateMandantOrg(this.MandantOrg.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            if (this.MandantOrgId.IsRequired)
            {
                val = Validator.ValidateMandantOrgId(this.MandantOrgId.Value);

                if (!string.IsNullOrWhiteSpace(val))
                {
                    validString.AppendLine(val);
                }
            }

            // Empty when no check appended a line; otherwise each message ends with a line break.
            return validString.ToString();
        }

        /// <summary>
        /// Save edited properties
        /// </summary>
        private void SaveProperties()
        {
            // Runs only after validation and the account check have passed, and overwrites
            // PersonData without a null check.
            this.PersonData.GivenName = this.FirstName.Value;
            this.PersonData.Surname = this.LastName.Value;
            this.PersonData.BirthNumber = this.BirtNumber.Value;
            // The cast result is dereferenced directly; Validate's document type check keeps a
            // null selection from reaching here while DocumentNumber.IsRequired is true.
            this.PersonData.DocumentType = (this.PersonalDoc.SelectedPosibility as System.Tuple<string, DocumentType>).Item2;
            this.PersonData.DocumentNumber = this.DocumentNumber.Value;
            this.PersonData.Country = (this.Country.SelectedPosibility as CountryItem).ShortName;
            this.PersonData.OrganizationName = this.Organization.Value;

            // A blank unit is stored as null rather than as an array holding an empty string.
            if(!string.IsNullOrWhiteSpace(this.OrgUnit.Value))
            {
                this.PersonData.OrganizationUnits = new string []{ this.OrgUnit.Value };
            }
            else
            {
                this.PersonData.OrganizationUnits = null;
            }
            
            // Rebuilds the identifier as type code, country, "-" and value, so NTR, CZ and
            // 12345678 give "NTRCZ-12345678". Any selection other than the NTR text yields "VAT",
            // and a null country adds nothing, giving "NTR-12345678".
            this.PersonData.OrganizationIdentifier =
	            (((string) this.OrgIdentifierType.SelectedPosibility == Resources.OrgIdType_Ntr) ? "NTR" : "VAT") +
	            (this.OrgCountry.SelectedPosibility as CountryItem)?.ShortName + "-" + this.OrgIdentifierValue.Value;

            this.PersonData.Email = this.Email.Value;
            // The mandate fields go to MandateInfo only, and the MandateType text is stored as
            // MandateId.
            this.MandateInfo.MandateId = this.MandateType.Value;
            this.MandateInfo.MandantOrg = this.MandantOrg.Value;
            this.MandateInfo.MandantOrgIdentifier = this.MandantOrgId.Value;
        }
    }
}
