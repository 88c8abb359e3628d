// Stand-in for the DORRAVIA server (see DorraviaServer.cs): the hardware shop of an RA. GetConsignmentStock lists the
// pay parents' stock from the data file, PutSaleHardware takes the sold pieces off that stock and keeps the sale,
// GetHardwareProofOfPayment answers "keep waiting" (20106, then 20107) for Ra@proofPolls polls of a sale and then
// its proof of payment, a one-page PDF made from the sale.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace DorraviaServer
{
    public partial class DorraviaServer
    {
        private readonly Dictionary<string, Sale> sales = new Dictionary<string, Sale>();

        private class Sale
        {
            public string Id, Currency, Sign, WithoutVat, Vat, VatCountry, Buyer;
            public decimal PriceWithoutVat, PriceWithVat;
            public List<string> Lines = new List<string>();
            public int Polls;
        }

        private string GetConsignmentStock(SignedRequest req, XmlElement ra)
        {
            XmlElement ok = NewOk(out XmlDocument answer);
            ok.SetAttribute("sellHardware", ra.GetAttribute("sellHardware") == "1" ? "1" : "0");
            XmlElement list = Add(ok, "PayParents");
            string id = req.Body?["PayParentID"]?.InnerText;
            foreach (XmlElement pp in PayParents(ra).Where(x => x["SaleHardware"] != null && (id == null || x.GetAttribute("id") == id)))
            {
                XmlElement item = Add(list, "PayParent");
                item.SetAttribute("id", pp.GetAttribute("id"));
                foreach (string name in new[] { "Name", "Vat", "SaleHardware", "BillingData" })
                    if (pp[name] != null)
                        item.AppendChild(answer.ImportNode(pp[name], true));
            }
            return answer.OuterXml;
        }

        private string PutSaleHardware(SignedRequest req, XmlElement ra)
        {
            if (ra.GetAttribute("sellHardware") != "1")
                return Error("5", "The RA may not sell hardware");
            string ppId = req.Body?["PayParentID"]?.InnerText;
            XmlElement pp = PayParents(ra).FirstOrDefault(x => x.GetAttribute("id") == ppId && x["SaleHardware"] != null);
            if (pp == null)
                return Error("4", "Unknown pay parent " + ppId);
            XmlElement buyer = req.Body["BuyerData"];
            if (string.IsNullOrWhiteSpace(buyer?["Name"]?.InnerText) || string.IsNullOrWhiteSpace(buyer["Surname"]?.InnerText)
                || string.IsNullOrWhiteSpace(req.Body["PaymentType"]?.InnerText))
                return Error("6", "Buyer's name, surname or the payment type is missing");

            var sold = req.Body["SaleHardware"]?.ChildNodes.OfType<XmlElement>().ToList() ?? new List<XmlElement>();
            if (sold.Count == 0)
                return Error("6", "No hardware in the order");
            var stock = pp["SaleHardware"].ChildNodes.OfType<XmlElement>().ToList();
            foreach (var group in sold.GroupBy(x => x.GetAttribute("id")))
            {
                XmlElement hw = stock.FirstOrDefault(x => x.GetAttribute("id") == group.Key);
                if (hw == null)
                    return Error("7", "Unknown hardware " + group.Key);
                if (group.Count() > int.Parse(hw.GetAttribute("count")))
                    return Error("8", "Not enough pieces of " + hw.GetAttribute("description") + " on stock");
                var itemIds = new HashSet<string>();
                foreach (XmlElement piece in group)
                {
                    string itemId = piece.GetAttribute("itemId");
                    if (itemId == "" ? hw.GetAttribute("mandatoryItemId") == "1" : !itemIds.Add(itemId) || !ItemIds(hw).Any(x => x.InnerText == itemId))
                        return Error("9", "Item id '" + itemId + "' of " + hw.GetAttribute("description") + " is not on stock");
                }
            }

            var sale = new Sale { Id = (20000 + sales.Count + 1).ToString(CultureInfo.InvariantCulture), VatCountry = pp["Vat"]?.GetAttribute("country"), Vat = pp["Vat"]?.InnerText };
            foreach (XmlElement piece in sold)
            {
                XmlElement hw = stock.First(x => x.GetAttribute("id") == piece.GetAttribute("id"));
                hw.SetAttribute("count", (int.Parse(hw.GetAttribute("count")) - 1).ToString(CultureInfo.InvariantCulture));
                XmlElement itemId = ItemIds(hw).FirstOrDefault(x => x.InnerText == piece.GetAttribute("itemId"));
                if (itemId != null)
                    hw.RemoveChild(itemId);
                sale.PriceWithoutVat += Price(hw, "priceWithoutVat");
                sale.PriceWithVat += Price(hw, "priceWithVat");
                sale.Currency = hw.GetAttribute("currency");
                sale.Sign = hw.GetAttribute("currencySign");
                sale.WithoutVat = hw.GetAttribute("withoutVat");
                sale.Lines.Add(hw.GetAttribute("description") + " " + piece.GetAttribute("itemId"));
            }
            sale.Buyer = buyer["Firm"]?["Name"]?.InnerText ?? buyer["Name"].InnerText + " " + buyer["Surname"].InnerText;
            sales.Add(sale.Id, sale);

            XmlElement ok = NewOk(out XmlDocument answer);
            Add(ok, "SaleHardwareId").InnerText = sale.Id;
            return answer.OuterXml;
        }

        private string GetHardwareProofOfPayment(SignedRequest req, XmlElement ra)
        {
            string id = req.Body?["SaleHardwareId"]?.InnerText ?? "";
            if (!sales.TryGetValue(id, out Sale sale))
                return Error("10", "Unknown sale " + id);
            int.TryParse(ra.GetAttribute("proofPolls"), out int waits);
            if (sale.Polls < waits)
            {
                sale.Polls++;
                return sale.Polls == 1
                    ? Error("20106", "Proof for number " + id + " doesn't exist yet")
                    : Error("20107", "Waiting for the proof of payment of " + id);
            }

            XmlElement ok = NewOk(out XmlDocument answer);
            XmlElement price = Add(ok, "Price");
            price.SetAttribute("currency", sale.Currency);
            price.SetAttribute("sign", sale.Sign);
            price.SetAttribute("withoutVat", sale.WithoutVat);
            Add(price, "WithoutVat").InnerText = Amount(sale.PriceWithoutVat);
            Add(price, "WithVat").InnerText = Amount(sale.PriceWithVat);
            Add(ok, "VS").InnerText = sale.Id;
            XmlElement vat = Add(ok, "Vat");
            vat.SetAttribute("country", sale.VatCountry);
            vat.InnerText = sale.Vat;
            XmlElement proof = Add(ok, "Proof");
            proof.SetAttribute("type", "pdf");
            var lines = new List<string> { "Proof of payment " + sale.Id, sale.Buyer };
            lines.AddRange(sale.Lines);
            lines.Add("Without VAT: " + Amount(sale.PriceWithoutVat) + " " + sale.Currency);
            lines.Add("With VAT: " + Amount(sale.PriceWithVat) + " " + sale.Currency);
            proof.InnerText = Convert.ToBase64String(Pdf(lines));
            return answer.OuterXml;
        }

        private static IEnumerable<XmlElement> ItemIds(XmlElement hw) => hw.ChildNodes.OfType<XmlElement>().ToList();

        private static decimal Price(XmlElement hw, string name) => decimal.Parse(hw.GetAttribute(name), CultureInfo.InvariantCulture);

        private static string Amount(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>A one-page PDF with the lines in Helvetica.</summary>
        private static byte[] Pdf(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 12 Tf 50 780 Td 16 TL");
            foreach (string line in lines)
                text.Append(" (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
            text.Append(" ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding(1252).GetBytes(pdf.ToString());
        }
    }
}
