/*
 * Holds connection settings for RaTalvoZoConnector. The four-argument constructor also parses a
 * company-to-billing-type mapping string into a dictionary. The parameterless constructor leaves
 * CompanyIdToBillingType null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace TelviLix.Services.TalvoZo
{
    public class RaTalvoZoConnectorConfigData
    {
        public RaTalvoZoConnectorConfigData() { }

        public RaTalvoZoConnectorConfigData(string urlAddress, string username, string password, string companyIdToBillingType)
        {
            UrlAddress = urlAddress;
            Username = username;
            Password = password;
            CompanyIdToBillingType = ParseCompanyIdToBillingType(companyIdToBillingType);
        }

        public string UrlAddress { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public Dictionary<string, string> CompanyIdToBillingType { get; set; }

        /// <summary>
        /// The format is key=&gt;value pairs separated by semicolons; e.g. "100=&gt;A;200=&gt;B"
        /// yields {100: A, 200: B}. Pieces are not trimmed, so "100 =&gt; A" gives key "100 " and
        /// value " A".
        /// </summary>
        private Dictionary<string, string> ParseCompanyIdToBillingType(string companyIdToBillingType)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();

            if (string.IsNullOrWhiteSpace(companyIdToBillingType))
            {
                return output;
            }

            string[] itemSplitted = companyIdToBillingType.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);

            if (itemSplitted != null && itemSplitted.Length > 0)
            {
                foreach (var item in itemSplitted)
                {
                    // Entries without "=>" or without one side are skipped. Extra parts are
                    // ignored, so "K=>V=>W" maps K to V. A repeated key makes Add throw
                    // ArgumentException.
                    string[] keyVal = item.Split(new string[] { "=>" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (keyVal != null && keyVal.Length >= 2)
                    {
                        output.Add(keyVal[0], keyVal[1]);
                    }
                }
            }

            return output;
        }
    }
}
