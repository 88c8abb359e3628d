/*
 * Localized UI strings: a static lookup from a message key and the current language to text,
 * filled once in the static constructor with Czech, Slovak and English entries. Callers set
 * Language, which VelmeVik.SetLanguage does after checking the value, and then call Get. Every
 * later lookup, including the viewer form's captions and buttons, follows the last language set.
 * The tables are private and written only during type initialization, so they are complete before
 * first use and do not change afterward.
 */
using System.Collections.Generic;
using IxreTec.Properties;

namespace IxreTec
{
    /// <summary>
    /// Message keys, each with an entry in all three language tables. A key left out of a table
    /// would make Get throw KeyNotFoundException for that language.
    /// </summary>
    enum Msg
    {
        ViewDocumentTitle,
        Question,
        ButtonYes,
        ButtonNo,
        ButtonOk,
        VerifyError,
        Error,
        Signature,
        DocTS,
        Unknown,
        SignatureProfile,
        SignerCertificate,
        Subject,
        SerialNumber,
        Issuer,
        OriginsFromSignerComputer,
        SigningTime,
        OriginsFromTimestamp,
        TimestampCertificate,
        FailureValidation,
        IncompleteValidation,
        Invalid,
        Valid,
        SignatureValidity,
        Status,
        Reason,
        AllSignaturesValid,
        AtLeastOneSignature,
    }

    class Txt
    {
        /// <summary>
        /// The outer key is the language and the inner key the message. Both levels are complete
        /// for the three languages, so a lookup fails only for an undefined Lang or Msg value.
        /// </summary>
        private static Dictionary<Lang, Dictionary<Msg, string>> _messages;
        /// <summary>
        /// The setter does no check of its own. SetLanguage validates, but assigning an undefined
        /// value such as (Lang)5 directly makes every later Get throw.
        /// </summary>
        public static Lang Language { get; set; }

        /// <summary>
        /// Runs once, before the first access to Txt, under the runtime's type-initializer lock, so
        /// concurrent first callers all see complete tables.
        /// </summary>
        static Txt()
        {
            // Czech is the default until a caller picks another language.
            Language = Lang.Czech;

            var czech = new Dictionary<Msg, string>();
            var slovak = new Dictionary<Msg, string>();
            var english = new Dictionary<Msg, string>();

            // The inner dictionaries are registered first and filled below. Add writes into the
            // same instances the outer table holds, so the order does not matter.
            _messages = new Dictionary<Lang, Dictionary<Msg, string>>();
            _messages.Add(Lang.Czech, czech);
            _messages.Add(Lang.Slovak, slovak);
            _messages.Add(Lang.English, english);

            // Each message adds one entry per language. Add throws on a duplicate key, so adding a
            // key twice fails the type initializer and makes every use of Txt throw
            // TypeInitializationException.
            czech.Add(Msg.ViewDocumentTitle, "Náhled dokumentu");
            slovak.Add(Msg.ViewDocumentTitle, "Náhľad dokumentu");
            english.Add(Msg.ViewDocumentTitle, "Document preview");

            czech.Add(Msg.Question, "Potvrzuji obsah zobrazeného dokumentu.");
            slovak.Add(Msg.Question, "Potvrdzujem obsah zobrazeného dokumentu.");
            english.Add(Msg.Question, "I confirm the contents of the displayed document.");

            czech.Add(Msg.ButtonYes, "Ano");
            slovak.Add(Msg.ButtonYes, "Áno");
            english.Add(Msg.ButtonYes, "Yes");

            czech.Add(Msg.ButtonNo, "Ne");
            slovak.Add(Msg.ButtonNo, "Nie");
            english.Add(Msg.ButtonNo, "No");

            // OK reads the same in all three languages but still needs an entry in each table,
            // because lookups never fall back to another language.
            czech.Add(Msg.ButtonOk, "OK");
            slovak.Add(Msg.ButtonOk, "OK");
            english.Add(Msg.ButtonOk, "OK");

            czech.Add(Msg.VerifyError, "Došlo k chybě při ověřování podpisů. Popis chyby:");
            slovak.Add(Msg.VerifyError, "Došlo k chybe pri overovaní podpisov. Popis chyby:");
            english.Add(Msg.VerifyError, "Error while signatures verify occured. Error description:");

            czech.Add(Msg.Error, "Chyba");
            slovak.Add(Msg.Error, "Chyba");
            english.Add(Msg.Error, "Error");

            czech.Add(Msg.Signature, "Podpis");
            slovak.Add(Msg.Signature, "Podpis");
            english.Add(Msg.Signature, "Signature");

            czech.Add(Msg.DocTS, "Dokumentové časové razítko");
            slovak.Add(Msg.DocTS, "Dokumentová časová pečiatka");
            english.Add(Msg.DocTS, "Document timestamp");

            czech.Add(Msg.Unknown, "Neznámý");
            slovak.Add(Msg.Unknown, "Neznámy");
            english.Add(Msg.Unknown, "Unknown");

            czech.Add(Msg.SignatureProfile, "Podpisový profil");
            slovak.Add(Msg.SignatureProfile, "Podpisový profil");
            english.Add(Msg.SignatureProfile, "Signature profile");

            czech.Add(Msg.SignerCertificate, "Podpisový certifikát");
            slovak.Add(Msg.SignerCertificate, "Podpisový certifikát");
            english.Add(Msg.SignerCertificate, "Signer certificate");

            czech.Add(Msg.Subject, "Předmět");
            slovak.Add(Msg.Subject, "Predmet");
            english.Add(Msg.Subject, "Subject");

            czech.Add(Msg.SerialNumber, "Sériové číslo");
            slovak.Add(Msg.SerialNumber, "Sériové číslo");
            english.Add(Msg.SerialNumber, "Serial number");

            czech.Add(Msg.Issuer, "Vydavatel");
            slovak.Add(Msg.Issuer, "Vydavateľ");
            english.Add(Msg.Issuer, "Issuer");

            czech.Add(Msg.OriginsFromSignerComputer, "Pochází z počítače podepisujícího");
            slovak.Add(Msg.OriginsFromSignerComputer, "Pochádza z počítača podpisujúceho");
            english.Add(Msg.OriginsFromSignerComputer, "Acquired from signer's computer");

            czech.Add(Msg.SigningTime, "Čas podpisu");
            slovak.Add(Msg.SigningTime, "Čas podpisu");
            english.Add(Msg.SigningTime, "Signing time");

            czech.Add(Msg.OriginsFromTimestamp, "Pochází z časového razítka");
            slovak.Add(Msg.OriginsFromTimestamp, "Pochádza z časovej pečiatky");
            english.Add(Msg.OriginsFromTimestamp, "Acquired from timestamp");

            czech.Add(Msg.TimestampCertificate, "Certifikát časové autority");
            slovak.Add(Msg.TimestampCertificate, "Certifikát časovej autority");
            english.Add(Msg.TimestampCertificate, "Timestamp authority certificate");

            czech.Add(Msg.FailureValidation, "Chyba ověření");
            slovak.Add(Msg.FailureValidation, "Chyba overenia");
            english.Add(Msg.FailureValidation, "Validation failure");

            czech.Add(Msg.IncompleteValidation, "Neúplné ověření");
            slovak.Add(Msg.IncompleteValidation, "Neúplné overenie");
            english.Add(Msg.IncompleteValidation, "Incomplete validation");

            czech.Add(Msg.Invalid, "Neplatný");
            slovak.Add(Msg.Invalid, "Neplatný");
            english.Add(Msg.Invalid, "Invalid");

            czech.Add(Msg.Valid, "Platný");
            slovak.Add(Msg.Valid, "Platný");
            english.Add(Msg.Valid, "Valid");

            czech.Add(Msg.SignatureValidity, "Platnost podpisu");
            slovak.Add(Msg.SignatureValidity, "Platnosť podpisu");
            english.Add(Msg.SignatureValidity, "Signature validity");

            czech.Add(Msg.Status, "Stav");
            slovak.Add(Msg.Status, "Stav");
            english.Add(Msg.Status, "Status");

            czech.Add(Msg.Reason, "Důvod");
            slovak.Add(Msg.Reason, "Dôvod");
            english.Add(Msg.Reason, "Reason");

            czech.Add(Msg.AllSignaturesValid, "Všechny podpisy jsou platné");
            slovak.Add(Msg.AllSignaturesValid, "Všetky podpisy sú platné");
            english.Add(Msg.AllSignaturesValid, "All signatures are valid");

            // Unlike the other entries, this phrase is not complete by itself: it ends just before
            // a status word, so the text shown after it has to supply one.
            czech.Add(Msg.AtLeastOneSignature, "Alespoň jeden z podpisů byl vyhodnocen jako");
            slovak.Add(Msg.AtLeastOneSignature, "Aspoň jeden z podpisov bol vyhodnotený ako");
            english.Add(Msg.AtLeastOneSignature, "At least one signature was validated with status");
        }


        /// <summary>
        /// Reads the current Language at each call and indexes both levels. With Language set to
        /// Slovak, Get(Msg.ButtonNo) returns Nie, while an undefined language or key throws
        /// KeyNotFoundException.
        /// </summary>
        public static string Get(Msg message)
        {
            return _messages[Language][message];
        }
    }
}
