/*
 * A command-line driver that sends the first word to a connector call (ESC, drive, CA, TalvoZo),
 * to a validator, to the country list, to the SCA wizard dialog or to Jobs.Run, and prints the
 * result. Strings are printed as they are; other results are printed as indented JSON. Indexing
 * past the end of the arguments and unknown commands both raise IndexOutOfRangeException, which
 * Main answers with usage and exit code 2. The listed exception types print an error line and exit
 * with 1; other exceptions propagate out of Main.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TelviLix.Exceptions;
using TelviLix.Services.Ca;
using TelviLix.Services.Ca.Operations;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Operations.Attributes;
using TelviLix.Services.TalvoZo;
using TelviLix.Utils;
using HttpClient = TelviLix.Http.HttpClient;

namespace TelviLix.Example
{
    /// <summary>
    /// Runs the connectors of TelviLix and the jobs of its COM class (Jobs.cs) as its host would, against the servers
    /// named on the command line (the stand-ins in stubs/TelviLixServers), and prints what they answer.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Jobs.Usage is appended, so the job forms are listed after these.
        /// </summary>
        private const string Usage = @"Usage: TelviLix.Example.exe COMMAND ...
  esc URL me | account ID | cert SN | revoke ACCOUNT [REASON] | parents [NAME] [LIMIT] [OFFSET]
  esc URL acls PARENT_ID... | attribute PERSON NAME VALUE
  esc URL request ACCOUNT GIVEN SURNAME EMAIL          (prints the PKCS#10 the ESC made)
  esc URL add-cert ACCOUNT CERT.pem BILLING_TYPE [REQUEST_NUMBER AGREEMENT_B64]
  esc URL user ACL_ID EMAIL PHONE | sms USER_ID [CODE] | activate USER_ID
  drive URL SCA_ID AUTH_USER_ID FILE
  ca URL OPERATOR.pem RA_NUMBER CLIENT GIVEN SURNAME BIRTH_DATE [BIRTH_NUMBER] [ID_CARD_NUMBER]
  talvozo URL USER PASSWORD PERSONAL_NUMBER [Y|N]
  validate birthnumber|envelope|phone|email VALUE [WORLD_ID]
  countries
  wizard ESC_URL CA_URL 01|02 [READER] [ISSUER_SKIDS]   (the SCA wizard for world 101 or 102; needs a display)" + Jobs.Usage;

        public static int Main(string[] args)
        {
            try
            {
                Print(Run(args));
                return 0;
            }
            catch (Exception e) when (e is AggregateException || e is TelviLixException || e is RaTalvoZoConnectorException || e is InvalidOperationException || e is FileNotFoundException)
            {
                // An AggregateException is unwrapped to its first inner exception. The code is the
                // TelviLixException's ErrorCode when there is one, otherwise the exception type
                // name, so a missing file prints "error FileNotFoundException: ...".
                var inner = e is AggregateException agg ? agg.InnerException : e;
                var code = inner is TelviLixException tle ? tle.ErrorCode.ToString() : inner.GetType().Name;
                // Only RaTalvoZoConnectorException carries a server error response. It is appended
                // as JSON, and for other types nothing is appended.
                var server = (inner as RaTalvoZoConnectorException)?.ErrorResp;
                Console.WriteLine($"error {code}: {inner.Message} {(server == null ? "" : JsonConvert.SerializeObject(server))}");
                return 1;
            }
            catch (IndexOutOfRangeException)
            {
                // Reached both for too few arguments and for unknown commands or jobs, including
                // those thrown in Jobs.
                Console.WriteLine(Usage);
                return 2;
            }
        }

        private static void Print(object result) =>
            Console.WriteLine(result as string ?? JsonConvert.SerializeObject(result, Formatting.Indented));

        private static object Run(string[] a)
        {
            switch (a[0])
            {
                // For esc, the URL goes in the second constructor argument; drive below puts it in
                // the third and passes null for the second.
                case "esc": return Esc(new EscRaRestApiConnector(new HttpClient(), a[1], null), a[2], a.Skip(3).ToArray());
                case "drive":
                    // The file is sent by its bare name and base64 content. A new GUID string is
                    // generated for each call.
                    new EscRaRestApiConnector(new HttpClient(), null, a[1]).CreateDrive(new CreateDriveReq
                    {
                        ScaID = ulong.Parse(a[2]), AuID = int.Parse(a[3]),
                        InitialData = new DriveInitialData { FileName = Path.GetFileName(a[4]), Content = Convert.ToBase64String(File.ReadAllBytes(a[4])) }
                    }, Guid.NewGuid().ToString());
                    return "drive created";
                case "ca":
                    // The operator certificate is looked up in the store from the PEM text. When
                    // it is not found, the TelviLixException takes the exit-code-1 path.
                    var operatorCert = CertUtils.FindCertificateInStore(File.ReadAllText(a[2]))
                                       ?? throw new TelviLixException("Operator certificate not found in the store MY", ErrorCode.CertError);
                    // The birth number is optional. A document is added only when a tenth argument
                    // exists, as an identity card with a null third value.
                    var user = new CaUserData { Name = a[5], Surname = a[6], BirthDate = a[7], BirthNumber = a.ElementAtOrDefault(8) };
                    if (a.Length > 9)
                        user.Document = new CaDocument(DocumentType.IdentityCard, a[9], null);
                    // The RA number must parse as int, and a[4] goes into the request header. The
                    // certificate properties ask for every billing type.
                    var resp = new CaRaCgiConnector(int.Parse(a[3]), operatorCert, new HttpClient(), a[1]).PostGetUserCerts(new CaGetUserCertsReq
                    {
                        Header = new CaGetUserCertsReqHeader(a[4]),
                        Body = new CaGetUserCertsReqBody(new CaCertificateProperties(BillingTypes.GeAllBillingTypes()), user)
                    });
                    // The projection is lazy: it runs while Print serializes the result, still
                    // inside Main's try.
                    return resp.Body.Ok.UserList.Users.Select(u => new
                    {
                        u.MatchType, Certificates = u.CertificateList.Certificates.Select(c => new { c.SerialNumber, c.BillingType })
                    });
                case "talvozo":
                    var talvoZo = new RaTalvoZoConnector(a[1], a[2], a[3]);
                    // With a sixth argument, the activated flag is set, true only for "Y";
                    // otherwise the user info is read. The object cast gives both branches one
                    // type.
                    return a.Length > 5 ? (object)talvoZo.PutActivatedFlagToTalvoZoUser(a[4], a[5] == "Y") : talvoZo.GetTmUserInfo(a[4]);
                case "validate":
                    // Any kind other than the first three falls through to email validation.
                    // "envelope" also needs WORLD_ID in a[3].
                    var message = a[1] == "birthnumber" ? Validator.ValidateBirthNumberOrDate(a[2])
                        : a[1] == "envelope" ? Validator.ValidateEnvelopeId(a[2], a[3])
                        : a[1] == "phone" ? Validator.ValidatePhoneNumber(a[2])
                        : Validator.ValidateEmailRequired(a[2]);
                    // The validators return null for a valid value, which is printed as "valid".
                    return message ?? "valid";
                case "job":
                    // Drops "job", so Jobs.Run sees the ESC URL at index 0.
                    return Jobs.Run(a.Skip(1).ToArray());
                case "wizard":
                    // The world digits get a "1" prefix: "01" becomes "101" and "02" becomes
                    // "102". Reader and issuer SKIDs are null when omitted.
                    return Wizard(a[1], a[2], "1" + a[3], a.ElementAtOrDefault(4), a.ElementAtOrDefault(5));
                case "countries":
                    return string.Join(Environment.NewLine, CountriesUtils.Countries);
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        private static object Wizard(string escUrl, string caUrl, string worldId, string reader, string issuerSkids)
        {
            var esc = new EscRaRestApiConnector(new HttpClient(), escUrl, null);
            // The logged-in user's AuthUserId is fetched first because the dialog's constructor
            // needs it.
            var me = esc.GetInfoAboutLoggedUser();
            // The results are read inside the using block, before the dialog is disposed.
            using (var wizard = new Dialogs.GetRequestScaWin.GetRequestMainDialog(esc, new CaRaCgiConnector(42, null, new HttpClient(), caUrl), "RA-DESK",
                       "Q-PE:RS-CZ", me.AuthUserId, issuerSkids, ApplicantType.EmployeeOrPerson, reader, worldId, SamTypes.DortelorSam))
            {
                var result = wizard.ShowDialog();
                // The null-conditional access yields null account fields when CreatedAccountInfo
                // is null.
                return new
                {
                    result, wizard.CreatedAccountInfo?.AccountId, wizard.CreatedAccountInfo?.AuthUserId, wizard.PersonalData,
                    wizard.ReqPkcs10, wizard.UserActivationFile, wizard.UserCert
                };
            }
        }

        private static object Esc(EscRaRestApiConnector esc, string command, string[] a)
        {
            switch (command)
            {
                case "me": return esc.GetInfoAboutLoggedUser();
                case "account": return esc.GetAccount(a[0]);
                case "cert": return esc.GetExtCertDetail(a[0]);
                // Adds a "Revoked" state, with a null reason when none is given.
                case "revoke": return esc.PostAddAccountState(a[0], new EscAddAccountStateReq { State = "Revoked", Reason = a.ElementAtOrDefault(1) });
                case "parents":
                    // The name, limit and offset are positional, so giving an offset requires a
                    // limit. Missing values are sent as null, and results are ordered by name.
                    return esc.GetAccountParents(new GetAccountParentsQueryParams
                    {
                        Name = a.ElementAtOrDefault(0), Limit = a.Length > 1 ? int.Parse(a[1]) : (int?)null,
                        Offset = a.Length > 2 ? int.Parse(a[2]) : (int?)null, OrderBy = GetAccountParentsOrderBy.name
                    });
                // Each remaining argument is one parent id: "acls URL 3 7" queries ids 3 and 7.
                case "acls": return esc.GetAccountAcls(new GetAccountAclQueryParams { AccountParentId = a.Select(int.Parse).ToArray() });
                case "attribute": return esc.AddAttributeToPerson(a[0], new AddNewAttributeReq(a[1], a[2]));
                case "request":
                    // The country is fixed to "CZ". The request body is built for
                    // ServiceProviders.General from these fields alone.
                    var pd = new PersonalData { GivenName = a[1], Surname = a[2], Email = a[3], Country = "CZ" };
                    var req = esc.PostAddCertRequest(a[0], EscUtils.GetEscAddRequestReq(pd, ServiceProviders.General));
                    // Prints the key pair id, then the returned PKCS#10 as PEM.
                    return "keyPairId " + req.KeyPairId + Environment.NewLine + CertUtils.PemEncodeCertificateRequest(req.Pkcs10);
                case "add-cert":
                    // The agreement is sent only when both the request number and the base64 text
                    // are given. The text is passed as it is, not read from a file.
                    return esc.PostAddCert(a[0], new EscAddCertReq
                    {
                        X509Pem = File.ReadAllText(a[1]), CertType = a[2],
                        AgreementOnCertificateIssuance = a.Length > 4 ? new EscCertIssuanceAgreement { CertificateRequestNumber = a[3], DocumentToBeSigned = a[4] } : null
                    });
                case "user":
                    // The phone number must parse as long, and verification is always by telephone
                    // number.
                    return esc.CreateAccount(new CreateAccountUserReq
                    {
                        ActivationType = ActivationTypes.M_S, AccountAclId = int.Parse(a[0]), EmailAddress = a[1],
                        PhoneNumber = long.Parse(a[2]), Verification = VerificationTypes.TelephoneNumber
                    });
                case "sms":
                    // With a code, that code is verified; without one, a new code is requested.
                    return a.Length > 1 ? (object)esc.VerifySmsCode(a[0], new VerifySmsCodeReq { VerificationCode = a[1] }) : esc.GetNewSmsCode(a[0]);
                case "activate":
                    // Only the activation file from the response is returned and printed.
                    return esc.CreateAccount(new CreateAccountReq { AccountType = AccountTypes.MailSms, AccountUserId = int.Parse(a[0]) }).ActívationFile;
                default:
                    throw new IndexOutOfRangeException();
            }
        }
    }
}
