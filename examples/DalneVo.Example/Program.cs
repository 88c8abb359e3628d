/*
 * Does the host's part for DalneVo: picks the provider, lists the readers and the card, its
 * containers and certificates, imports and exports a request, imports a certificate and prints
 * the encoded QSCD key-origin proof. Each job prints its result or the exception it ended in.
 * Usage: DalneVo.Example <csp|minidriver> <certificate.der> <issuer.icf> <request text>
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DalneVo;
using DalneVo.Minidriver;
using DalneVo.WinSmartCard;

internal static class Program
{
    private static int Main(string[] args)
    {
        // With fewer than four arguments, the program prints usage and exits with 1 before any
        // provider or reader is touched.
        if (args.Length < 4)
        {
            Console.WriteLine("usage: DalneVo.Example <csp|minidriver> <certificate.der> <issuer.icf> <request text>");
            return 1;
        }

        // Any first argument other than "minidriver", including "csp" or a typo, selects the
        // factory's PROV_RSA_FULL provider.
        ISCardCrypto crypto = args[0] == "minidriver" ? new MinidriverCrypto() : ISCardCryptoFactory.GetInstance(ProviderType.PROV_RSA_FULL);
        Console.WriteLine($"Provider: {crypto.ProviderName} ({crypto.GetType().Name})");

        var winSCard = new WinSCard();
        // The smart-card context lives only for the reader listing and the dialog and is released
        // afterwards. The crypto jobs below do not use it.
        winSCard.EstablishContext();
        // A null reader or card list is treated as empty, so nothing is printed for it.
        foreach (var reader in winSCard.ListReaders() ?? new string[0])
        {
            // The ATR returned for a present card is what ListCards matches card names against.
            var present = winSCard.GetCardPresentState(reader, out var atr);
            Console.WriteLine($"Reader: {reader}: " + (present ? "card " + string.Join(", ", winSCard.ListCards(atr) ?? new string[0]) : "empty"));
        }
        Job("Reader from dialog", () => winSCard.SelectCardReaderUsingDialog());
        winSCard.ReleaseContext();

        var certDer = File.ReadAllBytes(args[1]);
        var issuerIcf = File.ReadAllBytes(args[2]);
        // .Result blocks on the task. A failure arrives as AggregateException, which Job prints by
        // that type name.
        Job("Card number", () => crypto.GetCardNumberAsync().Result);
        Job("Providers", () => string.Join(", ", crypto.GetAllProviders().Select(p => $"{p.Key}={p.Value}")));
        // A null container list becomes empty, and the per-container jobs are skipped.
        var containers = crypto.GetKeyContainers() ?? new List<string>();
        Console.WriteLine("Containers: " + string.Join(", ", containers));
        // Each container gets the same request text and certificate. Job catches every failure, so
        // one failing step does not stop the next.
        foreach (var container in containers)
        {
            Job("ImportRequest", () => crypto.ImportRequest(args[3], container, KeySpec.AT_SIGNATURE));
            Job("ExportRequest", () => Encoding.UTF8.GetString(crypto.ExportRequest(container, KeySpec.AT_SIGNATURE) ?? new byte[0]));
            Job("ImportCert", () => crypto.ImportCert(container, certDer, KeySpec.AT_SIGNATURE, issuerIcf));
            Job("Container certificates", () => Subjects(crypto.GetKeyContainersCertificates(container)));
            Job("QSCD proof (raw)", () => BitConverter.ToString(crypto.GetCardInfoQSCD(false, container, KeySpec.AT_SIGNATURE)));
            // The first argument picks raw (false) or encoded (true) output. BitConverter prints
            // dash-separated hex, and a null result throws ArgumentNullException, which Job
            // reports.
            Job("QSCD proof (encoded)", () => BitConverter.ToString(crypto.GetCardInfoQSCD(true, container, KeySpec.AT_SIGNATURE)));
        }
        Job("FindContainerAndImportCert", () => crypto.FindContainerAndImportCert(certDer, issuerIcf));
        Job("Certificates", () => Subjects(crypto.GetCertificates()?.Cast<X509Certificate2>()));
        Job("Certificates without private key", () => Subjects(crypto.GetCertificatesWithoutPrivateKey()?.Cast<X509Certificate2>()));
        // SetDefaultSignatureKeyType exists only on MinidriverCrypto, so the CSP path skips it.
        if (crypto is MinidriverCrypto minidriver)
            Job("SetDefaultSignatureKeyType", () => minidriver.SetDefaultSignatureKeyType(DefaultSignatureKeyType.ESign));
        return 0;
    }

    /// <summary>
    /// Null gives "none", while an empty sequence gives an empty string.
    /// </summary>
    private static string Subjects(IEnumerable<X509Certificate2> certificates)
        => certificates == null ? "none" : string.Join("; ", certificates.Select(c => c.Subject));

    /// <summary>
    /// The job is run inside the try, so exceptions thrown while computing the value are printed as
    /// type and message instead of ending Main.
    /// </summary>
    private static void Job(string name, Func<object> job)
    {
        try
        {
            Console.WriteLine($"{name}: {job()}");
        }
        catch (Exception e)
        {
            Console.WriteLine($"{name}: {e.GetType().Name}: {e.Message}");
        }
    }
}
