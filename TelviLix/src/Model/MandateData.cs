using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelviLix.Model
{
    public class MandateData
    {
        /// <summary>
        /// Generated on client side
        /// </summary>
        public string MandateId { get; set; }

        /// <summary>
        /// SignService name
        /// </summary>
        public string MandantOrg { get; set; }

        /// <summary>
        /// CUI for mandantOrg org
        /// </summary>
        public string MandantOrgIdentifier { get; set; }
    }
}
