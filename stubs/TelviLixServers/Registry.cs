/*
 * Part of the stand-ins for the four servers that TelviLix calls (one project: the ESC and CA stand-ins share
 * this registry). The registry is their data and state: persons, accounts with their key pairs, certificates,
 * the operator (/me), account parents and ACLs, account users, the RA numbers the CA accepts and TalvoZo's
 * employees. It is read from registry.json and changed by the requests; nothing is written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelviLixServers
{
    public sealed class Person
    {
        public string PersonId, GivenName, Surname, BirthNumber, BirthDate, DocumentType, DocumentNumber;
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();
    }

    public sealed class KeyPair
    {
        public string KeyPairId;
        public string PublicKey; // base64 SubjectPublicKeyInfo
    }

    public sealed class Account
    {
        public string AccountId, PersonId, SamType = "DortelorSam", State = "Active", StateNotBefore, Reason;
        public int WorldId;
        public List<KeyPair> KeyPairs = new List<KeyPair>();
    }

    public sealed class Certificate
    {
        public string Sn, AccountId, PersonId, KeyPairId, BillingType, State = "Valid", RevokedSince, Pem;
        public string Agreement;

        [JsonIgnore] public X509Certificate2 X509 => new X509Certificate2(Convert.FromBase64String(
            string.Concat(Pem.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim()))));

        public static string SerialDec(X509Certificate2 cert) =>
            BigInteger.Parse("0" + cert.SerialNumber, System.Globalization.NumberStyles.HexNumber).ToString();
    }

    public sealed class AccountUser
    {
        public string AccountUserId, AccountId, Email, AuthCertSN, SmsCode;
        public long? Phone;
        public int AuthUserId, AccountAclId, WorldId, WrongCodes;
        public bool Verified;
        public DateTime SmsSentAt;
    }

    public sealed class TalvoZoData
    {
        public string User, Password;
        public List<JObject> Employees = new List<JObject>();
    }

    public sealed class Registry
    {
        public List<Person> Persons = new List<Person>();
        public List<Account> Accounts = new List<Account>();
        public List<Certificate> Certificates = new List<Certificate>();
        public JObject Operator;
        public List<JObject> AccountParents = new List<JObject>();
        public List<JObject> AccountAcls = new List<JObject>();
        public List<int> RaNumbers = new List<int>();
        public TalvoZoData TalvoZo = new TalvoZoData();
        public List<AccountUser> AccountUsers = new List<AccountUser>();

        public static Registry Load(string path) => JsonConvert.DeserializeObject<Registry>(File.ReadAllText(path));

        public static string DefaultPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry.json");

        public Account Account(string id) => Accounts.FirstOrDefault(a => a.AccountId == id);

        public Person Person(string id) => Persons.FirstOrDefault(p => p.PersonId == id);
    }
}
