/*
 * Runs one job of the TelviLix class from command-line words that follow "job": a[0] to a[3] are
 * the ESC, CA and drive URLs and the operator PEM path, and a[4] names the job. Init comes first,
 * then every NAME=VALUE setting in command-line order, then the job with the remaining words as
 * its arguments. The result is JSON of the properties the class exposes, followed by the PKCS#10
 * in PEM when one was made. Unknown jobs or properties and missing arguments throw
 * IndexOutOfRangeException, which Program turns into the usage text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TelviLix.Utils;

namespace TelviLix.Example
{
    /// <summary>
    /// The native host's part for the COM class TelviLix: Init with the servers and the operator certificate,
    /// the properties and settings from NAME=VALUE arguments, one job of ITelviLix, then the properties it set.
    /// </summary>
    internal static class Jobs
    {
        /// <summary>
        /// Appended to Program's usage text, so both are printed together.
        /// </summary>
        internal const string Usage = @"
  job ESC_URL CA_URL DRIVE_URL OPERATOR.pem JOB [ARG...] [NAME=VALUE...]   (a job of the TelviLix class; dialogs need a display)
    JOB: request Csob|Obelisk|TalvoZo|Desktop|General | general Employee|PhysicalPerson|EmployeeOrPerson | mandate
         scawin ISSUER_SKIDS APPLICANT_TYPE | add-cert CERT.pem [REQUEST_NUMBER AGREEMENT_FILE] | detail
         attribute NAME VALUE | activation USER_ID Y|N | drive
    NAME=VALUE: a property (WorldId, RaNumCode, CaClient, BillingType, HelpdeskEmail, AccountId, PersonId, AuthUserId,
         DriveSize, PreferedReaderName, SamType, UserActivationFile=@FILE), pd.FIELD (PersonalData), debug=1,
         log=FILE, talvozo=URL,USER,PASSWORD,COMPANY=>BILLING_TYPE;...";

        /// <summary>
        /// Matches an optional "pd." then letters and '='. For example, "log=x.txt" and
        /// "pd.Email=a@b" are settings, while "Csob" or "Y" are job arguments.
        /// </summary>
        private static readonly Regex Setting = new Regex(@"^(pd\.)?[A-Za-z]+=");

        public static object Run(string[] a)
        {
            ITelviLix telviLix = new TelviLix();
            // The drive URL a[2] is passed last, after the fixed language "cs". The operator
            // certificate is passed as the file's text.
            telviLix.Init(a[0], a[1], File.ReadAllText(a[3]), "cs", a[2]);
            // Settings are applied before the job, in order, so for plain properties a later
            // duplicate overwrites an earlier one.
            foreach (var setting in a.Skip(5).Where(s => Setting.IsMatch(s)))
            {
                Set(telviLix, setting.Substring(0, setting.IndexOf('=')), setting.Substring(setting.IndexOf('=') + 1));
            }
            // The remaining words keep their order and are read by position in the switch below.
            var args = a.Skip(5).Where(s => !Setting.IsMatch(s)).ToArray();
            var hwnd = IntPtr.Zero; // no native main window
            switch (a[4])
            {
                case "request": telviLix.GetCertRequest(hwnd, Parse<ServiceProviders>(args[0])); break;
                case "general": telviLix.GetCertRequestGeneral(hwnd, Parse<ApplicantType>(args[0])); break;
                case "mandate": telviLix.GetLantevanSkMandateCertRequest(hwnd); break;
                case "scawin": telviLix.GetCertRequestForScaWin(hwnd, args[0], Parse<ApplicantType>(args[1])); break;
                case "add-cert":
                    // The request number and agreement file are optional. The agreement is passed
                    // as base64 of the file's bytes, or null when absent.
                    telviLix.AddCertificate(File.ReadAllText(args[0]), args.ElementAtOrDefault(1),
                        args.Length > 2 ? Convert.ToBase64String(File.ReadAllBytes(args[2])) : null);
                    break;
                case "detail": telviLix.GetAccountDetail(); break;
                case "attribute": telviLix.AddAttribute(args[0], args[1]); break;
                // Only "Y" counts as true; any other value passes false.
                case "activation": telviLix.PutActivationInfoToTalvoZo(args[0], args[1] == "Y"); break;
                case "drive": telviLix.CreateDriveForUser(); break;
                // Unknown job names use the same exception as missing arguments, so both print
                // usage.
                default: throw new IndexOutOfRangeException();
            }
            // Enums are written by name. The PEM request is appended after a newline only when
            // CertRequestPkcs10 is set.
            return JsonConvert.SerializeObject(new
            {
                telviLix.AccountId, telviLix.PersonId, telviLix.AccountStatus, telviLix.BillingType, telviLix.AuthUserId,
                AccountDetailsPersonId = telviLix.AccountDetails?.PersonId, telviLix.PersonalData, telviLix.UserActivationFile,
                telviLix.UserCert
            }, Formatting.Indented, new Newtonsoft.Json.Converters.StringEnumConverter()) + Environment.NewLine
              + (telviLix.CertRequestPkcs10 == null ? "" : CertUtils.PemEncodeCertificateRequest(telviLix.CertRequestPkcs10));
        }

        private static T Parse<T>(string value) => (T)Enum.Parse(typeof(T), value);

        /// <summary>
        /// "debug", "log" and "talvozo" call their methods and return. Every other name is set as a
        /// public property by reflection.
        /// </summary>
        private static void Set(ITelviLix telviLix, string name, string value)
        {
            switch (name)
            {
                case "debug": telviLix.SetLogLevelOnDebug(); return;
                case "log": telviLix.InitLog(value); return;
                case "talvozo":
                    // At most four parts are taken, so the mapping part may contain commas.
                    // "u,a,b,c,d=>e" gives "u", "a", "b" and "c,d=>e". With only three parts, null
                    // is passed as the fourth.
                    var talvoZo = value.Split(new[] { ',' }, 4);
                    telviLix.InitTalvoZoSettings(talvoZo[0], talvoZo[1], talvoZo[2], talvoZo.ElementAtOrDefault(3));
                    return;
            }
            // "@FILE" is replaced by the file's text for any property, not only
            // UserActivationFile.
            if (value.StartsWith("@"))
                value = File.ReadAllText(value.Substring(1));
            object target = telviLix;
            if (name.StartsWith("pd."))
            {
                // PersonalData is created on the first pd. setting and stored back, so later pd.
                // settings fill the same object.
                target = telviLix.PersonalData = telviLix.PersonalData ?? new PersonalData();
                name = name.Substring(3);
            }
            // GetProperty matches the exact public name. An unknown name throws
            // IndexOutOfRangeException and so prints usage.
            var property = target.GetType().GetProperty(name) ?? throw new IndexOutOfRangeException();
            var type = property.PropertyType;
            // Enums are parsed by name, string[] is split on commas, and anything else goes
            // through Convert.ChangeType. For example, "DriveSize=10" becomes the property's
            // numeric type.
            property.SetValue(target, type.IsEnum ? Enum.Parse(type, value)
                : type == typeof(string[]) ? value.Split(',')
                : Convert.ChangeType(value, type));
        }
    }
}
