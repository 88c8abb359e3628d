/*
 * Holds the certificate billing type codes as string constants and builds a list of them.
 */
using System.Collections.Generic;

namespace TelviLix.Utils
{
    public class BillingTypes
    {
        public const string LanteVanCz = "Q-PE:RS-CZ";
        public const string LanteVanSk = "Q-PE:RS-SK";
        public const string LanteVanSkMandate = "Q-MA:RS-SK";
        public const string RSealCz = "Q-ES:RS-CZ";

        /// <summary>
        /// Return current billing types of certificate
        /// </summary>
        /// <returns>list of string billing types)</returns>
        public static List<string> GeAllBillingTypes()
        {
            // Returns a new list on each call with three of the four constants; RSealCz is not
            // included.
            return new List<string>()
            {
                LanteVanCz,
                LanteVanSk,
                LanteVanSkMandate
            };
        }
    }
}
