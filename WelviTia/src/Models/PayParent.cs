/*
 * Groups a payer's identifier and name with the hardware it can order and its billing data. The
 * hardware list is an ObservableCollection, so bound views see items being added or removed.
 */
using System.Collections.ObjectModel;

namespace WelviTia.Models
{
    public class PayParent
    {
        public PayParent(string id, string name, ObservableCollection<Hardware> hardwareStore, PayParentBillingData billingData)
        {
            this.Id = id;
            this.Name = name;
            this.HardwareStore = hardwareStore;
            this.BillingData = billingData;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public ObservableCollection<Hardware> HardwareStore { get; set; }
        public PayParentBillingData BillingData { get; set; }
    }
}
