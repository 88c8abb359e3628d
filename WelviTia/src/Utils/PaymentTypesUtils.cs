/*
 * Builds the list of payment types from a resource string that holds one entry per line, splitting
 * each line on commas into a short code and a display name.
 */
using WelviTia.Models;
using WelviTia.Properties;
using System;
using System.Collections.ObjectModel;

namespace WelviTia.Utils
{
    public static class PaymentTypesUtils
    {
        /// <summary>
        /// A new collection is parsed on every read, so callers never share instances or IsChecked
        /// state, and each loop over it parses the resource again.
        /// </summary>
        public static ObservableCollection<PaymentType> PaymentTypes => GetPaymentTypes();

        private static ObservableCollection<PaymentType> GetPaymentTypes()
        {
            var paymentsTypes = new ObservableCollection<PaymentType>();

            try
            {
                // Example: a line "ab,Some name" gives ShortName ab and LongName Some name. A line
                // with no comma throws at splitLine[1], and the catch then returns null for the
                // whole list.
                foreach(var langLine in Resources.PaymentTypes.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var splitLine = langLine.Split(',');
                    paymentsTypes.Add(new PaymentType(splitLine[0], splitLine[1]));
                }

                return paymentsTypes;
            }
            catch
            {
                return null;
            }
        }

        public static string FindPaymentTypeShortName(string paymentLongName)
        {
            foreach(var payment in PaymentTypes)
            {
                if(payment.LongName == paymentLongName)
                {
                    return payment.ShortName;
                }
            }

            // When no display name matches, the input is returned unchanged.
            return paymentLongName;
        }
    }
}
