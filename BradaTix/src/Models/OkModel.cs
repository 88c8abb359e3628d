/*
 * Target shape for the JSON made from the OK node, where the CertHolder children become the
 * CertHolders list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BradaTix.Models
{
    public class OkModel
    {
        [JsonProperty]
        public CertHolderBodyModel OK { get; set; }

    }

    public class CertHolderBodyModel
    {
        [JsonProperty("CertHolder")]
        public List<CertHolder> CertHolders { get; set; }
    }
}
