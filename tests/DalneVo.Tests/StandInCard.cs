/*
 * Gives each test its own card folder under the temp path, writes card.txt into it and points
 * SCARD_STANDIN_DIR at it. Dispose clears the variable and deletes the folder together with every
 * file Put there. The variable is process-wide, so while two instances are alive it names only the
 * folder of the last one constructed.
 */
using System;
using System.IO;

namespace DalneVo.Tests
{
    /// <summary>A fresh folder of the stand-in card (stubs/SmartCardStandIn) for one test.</summary>
    internal sealed class StandInCard : IDisposable
    {
        internal const string CardReader = "Reader B";
        /// <summary>
        /// Must match the number= line of Default, because KeyProofTests builds its expected card
        /// number from this constant.
        /// </summary>
        internal const string Number = "CARD000000000042";

        internal const string Default =
            "csp=1:SecureStoreCSP\ncsp=1:Other CSP\nksp=Microsoft Smart Card Key Storage Provider\n" +
            "reader=Reader A\nreader=Reader B\ncard=Reader B\nnumber=CARD000000000042\nname=Test card\natr=3B8F8001\n" +
            "container=12:first\ncontainer=2:second\n";

        internal StandInCard(string cardTxt = Default)
        {
            Dir = Path.Combine(Path.GetTempPath(), "scard-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, "card.txt"), cardTxt);
            Environment.SetEnvironmentVariable("SCARD_STANDIN_DIR", Dir);
        }

        internal string Dir { get; }

        /// <summary>
        /// Read from the Data folder beside the test binaries on every access, so each read returns
        /// a new array.
        /// </summary>
        internal static byte[] Holder => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "holder.der"));

        internal static byte[] Issuer => File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "issuer.icf"));

        internal void Put(string name, byte[] data) => File.WriteAllBytes(Path.Combine(Dir, name), data);

        /// <summary>
        /// Returns null, not an empty array, when the file was never written.
        /// </summary>
        internal byte[] Get(string name) => File.Exists(Path.Combine(Dir, name)) ? File.ReadAllBytes(Path.Combine(Dir, name)) : null;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SCARD_STANDIN_DIR", null);
            Directory.Delete(Dir, true);
        }
    }
}
