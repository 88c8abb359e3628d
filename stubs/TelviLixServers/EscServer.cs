/*
 * Stand-in for the ESC RA REST server that TelviLix's EscRaRestApiConnector calls (one project holds the four
 * server stand-ins of 008; see StandInServer.cs). Plain HTTP on 127.0.0.1, JSON both ways, answers from the shared
 * Registry and changes it: accounts keep their states, key pairs and certificates; account users their SMS codes.
 * Errors come as {code, message, requestUUID} with 400, 403, 404 or 409. The real server also takes the operator's
 * TLS client certificate; here /me answers the registry's operator. Paths:
 *   GET  /me                                   GET  /accountParents?...      GET /accountAcls?...
 *   GET  /accounts/{id}                        POST /accounts/{id}/certificateRequests (new key pair, PKCS#10)
 *   POST /accounts/{id}/certificates           POST /accounts/{id}/stateHistory
 *        (the first certificate of a new account gives it its person: the named one, else one from the subject)
 *   GET  /certificates/{snDec}                 POST /persons/{id}/attributes
 *   POST /accountUsers                         GET  /accountUsers/{id}/sendVerificationSms
 *   POST /accountUsers/{id}/verifyVerificationSms                POST /accounts (activation of an account user)
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace TelviLixServers
{
    public sealed class EscServer : StandInServer
    {
        private const int SmsAttempts = 3;
        private static readonly TimeSpan SmsValidity = TimeSpan.FromMinutes(5);
        private readonly Registry _reg;
        private readonly Random _random = new Random();

        public EscServer(int port, Registry registry) : base(port)
        {
            _reg = registry;
        }

        protected override Reply Handle(HttpListenerRequest request, string body)
        {
            var p = request.Url.AbsolutePath.Trim('/').Split('/');
            var post = request.HttpMethod == "POST";
            var q = request.QueryString;
            lock (_reg)
            {
                switch (p[0])
                {
                    case "me" when !post:
                        return Reply.Json(_reg.Operator);
                    case "accountParents" when !post:
                        return Page(_reg.AccountParents, q, "accountParentId", o =>
                            Match(o, q, "name", "accountParentId"));
                    case "accountAcls" when !post:
                        var parents = q.GetValues("accountParentId");
                        return Page(_reg.AccountAcls, q, "accountAclId", o => Match(o, q, "name", "accountAclId")
                            && (parents == null || parents.Contains((string)o["accountParentId"]))
                            && (q["desktopScaPermission"] == null || q["desktopScaPermission"] == (string)o["desktopScaPermission"])
                            && (q["mobileScaPermission"] == null || q["mobileScaPermission"] == (string)o["mobileScaPermission"]));
                    case "accounts" when p.Length == 1 && post:
                        return ActivateAccount(JObject.Parse(body));
                    case "accounts" when p.Length >= 2:
                        var account = _reg.Account(p[1]);
                        if (account == null)
                            return Reply.Error(404, "ACCOUNT_NOT_FOUND", $"Account {p[1]} does not exist");
                        if (p.Length == 2 && !post)
                            return Reply.Json(AccountJson(account));
                        if (p.Length == 3 && post && p[2] == "stateHistory")
                            return AddState(account, JObject.Parse(body));
                        if (account.State == "Revoked")
                            return Reply.Error(409, "ACCOUNT_REVOKED", $"Account {account.AccountId} is revoked");
                        if (p.Length == 3 && post && p[2] == "certificateRequests")
                            return AddCertRequest(account, JObject.Parse(body));
                        if (p.Length == 3 && post && p[2] == "certificates")
                            return AddCertificate(account, JObject.Parse(body));
                        break;
                    case "certificates" when p.Length == 2 && !post:
                        var cert = _reg.Certificates.FirstOrDefault(c => c.Sn == p[1]);
                        return cert == null
                            ? Reply.Error(404, "CERTIFICATE_NOT_FOUND", $"Certificate {p[1]} is not registered")
                            : Reply.Json(CertJson(cert));
                    case "persons" when p.Length == 3 && post && p[2] == "attributes":
                        return AddAttribute(p[1], JObject.Parse(body));
                    case "accountUsers" when p.Length == 1 && post:
                        return CreateAccountUser(JObject.Parse(body));
                    case "accountUsers" when p.Length == 3:
                        var user = _reg.AccountUsers.FirstOrDefault(u => u.AccountUserId == p[1]);
                        if (user == null)
                            return Reply.Error(404, "ACCOUNT_USER_NOT_FOUND", $"Account user {p[1]} does not exist");
                        if (user.Verified)
                            return Reply.Error(409, "ALREADY_VERIFIED", "The telephone number is verified already");
                        if (p[2] == "sendVerificationSms" && !post)
                            return SendSms(user);
                        if (p[2] == "verifyVerificationSms" && post)
                            return VerifySms(user, (string)JObject.Parse(body)["verificationCode"]);
                        break;
                }
            }
            return Reply.Error(404, "NOT_FOUND", request.HttpMethod + " " + request.Url.AbsolutePath);
        }

        private static bool Match(JObject o, System.Collections.Specialized.NameValueCollection q, string name, string id)
        {
            var from = q[id + "From"];
            var to = q[id + "To"];
            return (q[name] == null || ((string)o[name]).IndexOf(q[name], StringComparison.OrdinalIgnoreCase) >= 0)
                   && (from == null || (int)o[id] >= int.Parse(from))
                   && (to == null || (int)o[id] <= int.Parse(to));
        }

        private static Reply Page(IEnumerable<JObject> all, System.Collections.Specialized.NameValueCollection q,
            string idName, Func<JObject, bool> filter)
        {
            var orderBy = q["orderBy"] ?? idName;
            if (orderBy != idName && orderBy != "name")
                return Reply.Error(400, "BAD_ORDER_BY", "orderBy " + orderBy);
            var found = all.Where(filter).OrderBy(o => o[orderBy].Type == JTokenType.Integer
                ? ((int)o[orderBy]).ToString("D10") : (string)o[orderBy], StringComparer.Ordinal).ToList();
            if (q["order"] == "DESC")
                found.Reverse();
            var offset = int.Parse(q["offset"] ?? "0");
            var limit = int.Parse(q["limit"] ?? "20");
            return Reply.Json(new JObject
            {
                ["offset"] = offset, ["limit"] = limit, ["total"] = found.Count,
                ["content"] = new JArray(found.Skip(offset).Take(limit))
            });
        }

        private JObject AccountJson(Account a)
        {
            var person = _reg.Person(a.PersonId);
            return new JObject
            {
                ["accountId"] = a.AccountId, ["personId"] = a.PersonId, ["samType"] = a.SamType,
                ["givenName"] = person?.GivenName, ["surname"] = person?.Surname,
                ["IsAbleToSign"] = a.State == "Active" && _reg.Certificates.Any(c => c.AccountId == a.AccountId && c.State == "Valid"),
                ["currentState"] = new JObject
                {
                    ["state"] = a.State, ["reason"] = a.Reason, ["notBefore"] = a.StateNotBefore ?? "2020-01-01T00:00:00Z",
                    ["authorizationSourceId"] = (string)_reg.Operator["authUserId"]
                }
            };
        }

        private static JObject CertJson(Certificate c)
        {
            var x509 = c.X509;
            return new JObject
            {
                ["certSN"] = c.Sn, ["keyPairId"] = c.KeyPairId, ["state"] = c.State, ["revokedSince"] = c.RevokedSince,
                ["notBefore"] = x509.NotBefore.ToUniversalTime().ToString("o"), ["notAfter"] = x509.NotAfter.ToUniversalTime().ToString("o"),
                ["notForSigningAfter"] = x509.NotAfter.ToUniversalTime().ToString("o"), ["subject"] = x509.Subject,
                ["x509Pem"] = c.Pem, ["accountId"] = c.AccountId, ["personId"] = c.PersonId
            };
        }

        private Reply AddState(Account account, JObject req)
        {
            var state = (string)req["state"];
            if (!new[] { "Active", "Suspended", "Revoked" }.Contains(state))
                return Reply.Error(400, "BAD_STATE", "Unknown state " + state);
            if (account.State == "Revoked")
                return Reply.Error(409, "ACCOUNT_REVOKED", $"Account {account.AccountId} is revoked");
            account.State = state;
            account.Reason = (string)req["reason"];
            account.StateNotBefore = DateTime.UtcNow.ToString("o");
            if (state == "Revoked")
                foreach (var c in _reg.Certificates.Where(c => c.AccountId == account.AccountId && c.State == "Valid"))
                {
                    c.State = "Revoked";
                    c.RevokedSince = account.StateNotBefore;
                }
            return Reply.Json("{}");
        }

        private Reply AddCertRequest(Account account, JObject req)
        {
            var subject = req["subject"] as JArray;
            if (subject == null || subject.Count == 0)
                return Reply.Error(400, "BAD_SUBJECT", "The subject is empty");
            X509Name name;
            X509Extensions extensions;
            try
            {
                name = new X509Name(subject.Select(r => new DerObjectIdentifier((string)r["oid"])).ToList(),
                    subject.Select(r => (string)r["data"]).ToList());
                extensions = Extensions(req);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                return Reply.Error(400, "BAD_REQUEST", e.Message);
            }
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var keys = generator.GenerateKeyPair();
            var attributes = extensions == null ? new DerSet() : new DerSet(new AttributePkcs(
                PkcsObjectIdentifiers.Pkcs9AtExtensionRequest, new DerSet(extensions)));
            var csr = new Pkcs10CertificationRequest("SHA256WITHRSA", name, keys.Public, attributes, keys.Private);
            var keyPair = new KeyPair
            {
                KeyPairId = Guid.NewGuid().ToString(),
                PublicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public).GetDerEncoded())
            };
            account.KeyPairs.Add(keyPair);
            return Reply.Json(new JObject { ["keyPairId"] = keyPair.KeyPairId, ["pkcs10"] = Convert.ToBase64String(csr.GetDerEncoded()) });
        }

        private static X509Extensions Extensions(JObject req)
        {
            var gen = new X509ExtensionsGenerator();
            if (req["keyUsage"] is JObject ku)
                gen.AddExtension(X509Extensions.KeyUsage, (bool?)ku["critical"] ?? false,
                    new KeyUsage(ku["keyUseVals"].Sum(v => (int)v)));
            if (req["extendedKeyUsage"] is JObject eku)
                gen.AddExtension(X509Extensions.ExtendedKeyUsage, (bool?)eku["critical"] ?? false,
                    new ExtendedKeyUsage(eku["oid"].Select(o => new DerObjectIdentifier((string)o)).ToArray()));
            if (req["subjectAlternativeName"] is JObject san)
                gen.AddExtension(X509Extensions.SubjectAlternativeName, (bool?)san["critical"] ?? false,
                    new GeneralNames(san["generalName"].Select(g => new GeneralName((int)g["type"], (string)g["data"])).ToArray()));
            return gen.IsEmpty ? null : gen.Generate();
        }

        private Reply AddCertificate(Account account, JObject req)
        {
            Certificate cert;
            try
            {
                cert = new Certificate { Pem = (string)req["x509Pem"] };
                cert.Sn = Certificate.SerialDec(cert.X509);
            }
            catch (Exception e)
            {
                return Reply.Error(400, "BAD_CERTIFICATE", "x509Pem is not a certificate: " + e.Message);
            }
            var publicKey = Convert.ToBase64String(new X509CertificateParser().ReadCertificate(cert.X509.RawData)
                .CertificateStructure.SubjectPublicKeyInfo.GetDerEncoded());
            var keyPair = account.KeyPairs.FirstOrDefault(k => k.PublicKey == publicKey);
            if (keyPair == null)
                return Reply.Error(400, "UNKNOWN_KEY", "The certificate is not for a key pair of account " + account.AccountId);
            if (_reg.Certificates.Any(c => c.Sn == cert.Sn))
                return Reply.Error(409, "CERTIFICATE_EXISTS", $"Certificate {cert.Sn} is registered already");
            var agreement = req["agreementOnCertificateIssuance"] as JObject;
            cert.Agreement = (string)agreement?["documentToBeSigned"];
            cert.AccountId = account.AccountId;
            cert.PersonId = (string)req["personId"] ?? account.PersonId ?? NewPerson(cert).PersonId;
            account.PersonId = account.PersonId ?? cert.PersonId; // a new account takes the person of its first certificate
            cert.KeyPairId = keyPair.KeyPairId;
            cert.BillingType = (string)req["certType"];
            _reg.Certificates.Add(cert);
            return Reply.Json("{}");
        }

        /// <summary>The person of the first certificate of a new account when the request names none: from its subject.</summary>
        private Person NewPerson(Certificate cert)
        {
            var subject = new X509CertificateParser().ReadCertificate(cert.X509.RawData).SubjectDN;
            var person = new Person
            {
                PersonId = (5001 + _reg.Persons.Count).ToString(),
                GivenName = subject.GetValueList(X509Name.GivenName).Cast<string>().FirstOrDefault(),
                Surname = subject.GetValueList(X509Name.Surname).Cast<string>().FirstOrDefault()
            };
            _reg.Persons.Add(person);
            return person;
        }

        private Reply AddAttribute(string personId, JObject req)
        {
            var person = _reg.Person(personId);
            if (person == null)
                return Reply.Error(404, "PERSON_NOT_FOUND", $"Person {personId} does not exist");
            var name = (string)req["attributeName"];
            if (string.IsNullOrEmpty(name))
                return Reply.Error(400, "BAD_ATTRIBUTE", "attributeName is empty");
            if (person.Attributes.ContainsKey(name))
                return Reply.Error(409, "ATTRIBUTE_EXISTS", $"Person {personId} has attribute {name} already");
            person.Attributes[name] = (string)req["attributeValue"];
            return Reply.Json("{}");
        }

        private Reply CreateAccountUser(JObject req)
        {
            var acl = _reg.AccountAcls.FirstOrDefault(a => (int)a["accountAclId"] == (int)req["accountAclId"]);
            if (acl == null)
                return Reply.Error(404, "ACL_NOT_FOUND", $"Account ACL {req["accountAclId"]} does not exist");
            var email = (string)req["emailAddress"];
            var regex = (string)acl["allowedEmailAddressRegex"];
            if (string.IsNullOrEmpty(email) || (regex != null && !Regex.IsMatch(email, regex)))
                return Reply.Error(400, "EMAIL_NOT_ALLOWED", $"E-mail {email} is not allowed by ACL {acl["accountAclId"]}");
            var bySms = (string)req["verification"] == "TelephoneNumber";
            if (bySms && req["telephoneNumber"] == null)
                return Reply.Error(400, "NO_TELEPHONE_NUMBER", "Verification by SMS needs telephoneNumber");
            var authCertSn = (string)req["authCertSN"];
            if ((string)req["activationType"] == "AuthCert" && string.IsNullOrEmpty((string)req["authCertPem"]))
                return Reply.Error(400, "NO_AUTH_CERT", "activationType AuthCert needs authCertPem");
            if (authCertSn != null && _reg.AccountUsers.Any(u => u.AuthCertSN == authCertSn))
                return Reply.Error(409, "AUTH_CERT_REGISTERED", $"Certificate {authCertSn} is registered already");
            var parent = _reg.AccountParents.FirstOrDefault(a => (int)a["accountParentId"] == (int)acl["accountParentId"]);
            var user = new AccountUser
            {
                AccountUserId = (_reg.AccountUsers.Count + 7001).ToString(),
                AccountId = NewAccountId(),
                AuthUserId = _reg.AccountUsers.Count + 9001,
                AccountAclId = (int)acl["accountAclId"],
                WorldId = (int?)parent?["worldId"] ?? 0,
                Email = email,
                Phone = (long?)req["telephoneNumber"],
                AuthCertSN = authCertSn,
                Verified = !bySms
            };
            _reg.AccountUsers.Add(user);
            if (bySms)
                SendSms(user);
            return Reply.Json(new JObject
            {
                ["accountUserId"] = user.AccountUserId, ["accountId"] = user.AccountId,
                ["smsSent"] = bySms, ["authUserId"] = user.AuthUserId
            });
        }

        private string NewAccountId()
        {
            string id; // 16 digits from 10..., so that the SCA id (account id + "0000") fits a ulong
            do
                id = "10" + string.Concat(Enumerable.Range(0, 14).Select(_ => _random.Next(10)));
            while (_reg.Account(id) != null || _reg.AccountUsers.Any(u => u.AccountId == id));
            return id;
        }

        private Reply SendSms(AccountUser user)
        {
            user.SmsCode = _random.Next(100000, 1000000).ToString();
            user.SmsSentAt = DateTime.UtcNow;
            user.WrongCodes = 0;
            // Unlike the real server, which sends this code to the telephone number by SMS, this
            // stub only writes it to the console, so a tester reads the code there for
            // verifyVerificationSms.
            Console.WriteLine($"ESC: SMS to +{user.Phone} for account user {user.AccountUserId}: {user.SmsCode}");
            return Reply.Json("{}");
        }

        private Reply VerifySms(AccountUser user, string code)
        {
            if (user.WrongCodes >= SmsAttempts)
                return Reply.Error(403, "NO_ATTEMPTS_LEFT", "No attempts left; ask for a new SMS code");
            if (DateTime.UtcNow - user.SmsSentAt > SmsValidity)
                return Reply.Error(400, "CODE_EXPIRED", "The SMS code has expired");
            if (code != user.SmsCode)
            {
                user.WrongCodes++;
                return Reply.Error(400, "WRONG_CODE", $"Wrong SMS code; {SmsAttempts - user.WrongCodes} attempt(s) left");
            }
            user.Verified = true;
            return Reply.Json("{}");
        }

        /// <summary>POST /accounts {type, accountUserId}: creates the account of a verified account user and
        /// answers its activation file (the JSON the ActivationFile class reads; the codes are random).</summary>
        private Reply ActivateAccount(JObject req)
        {
            var user = _reg.AccountUsers.FirstOrDefault(u => u.AccountUserId == (string)req["accountUserId"]);
            if (user == null)
                return Reply.Error(404, "ACCOUNT_USER_NOT_FOUND", $"Account user {req["accountUserId"]} does not exist");
            if (!user.Verified)
                return Reply.Error(403, "NOT_VERIFIED", "The telephone number of the account user is not verified");
            if (_reg.Account(user.AccountId) != null)
                return Reply.Error(409, "ACCOUNT_EXISTS", $"Account {user.AccountId} exists already");
            _reg.Accounts.Add(new Account { AccountId = user.AccountId, WorldId = user.WorldId, StateNotBefore = DateTime.UtcNow.ToString("o") });
            var random = new byte[48];
            new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(random);
            var file = new JObject
            {
                ["fileType"] = new JObject { ["product"] = "RemoteSign", ["type"] = (string)req["type"], ["version"] = "1" },
                ["accountId"] = long.Parse(user.AccountId), ["acNum"] = 1, ["worldId"] = user.WorldId,
                ["encryptedAc"] = Convert.ToBase64String(random, 0, 16), ["encryptedAcek"] = Convert.ToBase64String(random, 16, 32)
            };
            return Reply.Json(new JObject { ["activationFile"] = file.ToString(Formatting.None) });
        }
    }
}
