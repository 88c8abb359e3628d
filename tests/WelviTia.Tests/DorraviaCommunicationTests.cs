using System;
using System.Linq;
using System.Xml;
using WelviTia.Utils;
using Xunit;

namespace WelviTia.Tests
{
    [Collection("Operator")]
    public class DorraviaCommunicationTests
    {
        private const string Client = "WelviTia 1.0.0.0";
        private readonly OperatorFixture fx;

        public DorraviaCommunicationTests(OperatorFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// LoadXml throws on an answer that is not well-formed, failing the test.
        /// </summary>
        private static XmlDocument Xml(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        [Fact]
        public void ConsignmentStockIsLoaded()
        {
            using (var server = fx.StartServer())
            {
                // Stock takes language before the PR code, while the order calls take PR before
                // language.
                var answer = Xml(DORRAVIACommunication.GetConsigmentStock(fx.Certificate, server.Url, Client, "en", "PR", null));
                Assert.Equal("ok", answer.SelectSingleNode("/DORTELOR/Answer/Body").Attributes[0].Value);
                XmlNode ok = answer.SelectSingleNode("/DORTELOR/Answer/Body/OK");
                Assert.Equal("1", ok.Attributes[0].Value);
                // The first grandchild of OK carries 10001, the PayParentID the order below sends.
                Assert.Equal("10001", ok.FirstChild.FirstChild.Attributes[0].Value);
                Assert.Equal(3, ok.SelectNodes("//SaleHardware/Hardware[@id='1']/*").Count);
            }
        }

        // the body in the form SendOrderViewModel.GeneratePutSaleHardwareXmlBody writes it
        private const string Order = "<SaleHardware><Hardware id=\"1\" itemId=\"SC0002\"/><Hardware id=\"2\"/></SaleHardware>"
            + "<PayParentID>10001</PayParentID><PaymentType>cash</PaymentType><BuyerData><Name>Jan</Name><Surname>Novák</Surname>"
            + "<Address><Street>Hlavná</Street><StreetNumber>2</StreetNumber><City>Nitra</City><ZipCode>94901</ZipCode><Country>SK</Country></Address>"
            + "<Language>sk</Language><Email>jan.novak@example.com</Email></BuyerData>";

        [Fact]
        public void OrderIsSentAndItsProofOfPaymentArrivesAfterTheWaitingAnswers()
        {
            using (var server = fx.StartServer())
            {
                var sent = Xml(DORRAVIACommunication.PutSaleHardware(Order, fx.Certificate, server.Url, Client, "PR", "en"));
                string id = sent.SelectSingleNode("/DORTELOR/Answer/Body/OK/SaleHardwareId").InnerText;

                // the codes GetInvoice_DoWork keeps polling on, then the proof
                foreach (string code in new[] { "20106", "20107" })
                {
                    var waiting = Xml(DORRAVIACommunication.GetHardwareProofOfPayment(id, fx.Certificate, server.Url, Client, "PR", "en"));
                    Assert.Equal(code, waiting.SelectSingleNode("/DORTELOR/Answer/Body/Error/Code").InnerText);
                }
                var proof = Xml(DORRAVIACommunication.GetHardwareProofOfPayment(id, fx.Certificate, server.Url, Client, "PR", "en"));
                Assert.Equal("ok", proof.SelectSingleNode("/DORTELOR/Answer/Body").Attributes[0].Value);
                // 42.00 with VAT is 35.00 times 1.2.
                Assert.Equal("35.00", proof.SelectSingleNode("//OK/Price/WithoutVat").InnerText);
                Assert.Equal("42.00", proof.SelectSingleNode("//OK/Price/WithVat").InnerText);
                // The proof is base64 and must decode to a PDF header.
                byte[] pdf = Convert.FromBase64String(proof.SelectSingleNode("//OK/Proof").InnerText);
                Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));

                // the sold card left the stock
                var stock = Xml(DORRAVIACommunication.GetConsigmentStock(fx.Certificate, server.Url, Client, "en", "PR", null));
                XmlNode card = stock.SelectSingleNode("//SaleHardware/Hardware[@id='1']");
                // Hardware 1 holds three items in the shipped data; after SC0002 is sold, count
                // reads 2.
                Assert.Equal("2", card.Attributes["count"].Value);
                Assert.DoesNotContain("SC0002", card.ChildNodes.Cast<XmlNode>().Select(x => x.InnerText));
            }
        }

        [Fact]
        public void ServerErrorsComeBackAsErrorAnswers()
        {
            using (var server = fx.StartServer())
            {
                var unknownItem = Xml(DORRAVIACommunication.PutSaleHardware(Order.Replace("SC0002", "SC9999"), fx.Certificate, server.Url, Client, "PR", "en"));
                Assert.Equal("9", unknownItem.SelectSingleNode("/DORTELOR/Answer/Body/Error/Code").InnerText);
                // Swapping PR for RA1 gives error code 2, as an unknown item gives 9.
                var unknownRa = Xml(DORRAVIACommunication.GetConsigmentStock(fx.Certificate, server.Url, Client, "en", "RA1", null));
                Assert.Equal("2", unknownRa.SelectSingleNode("/DORTELOR/Answer/Body/Error/Code").InnerText);
            }
        }

        [Fact]
        public void UnreachableServerThrows()
        {
            string url;
            // Disposing the server leaves a URL nobody listens on; Assert.Throws matches only the
            // exact Exception type.
            using (var server = fx.StartServer())
                url = server.Url;
            var e = Assert.Throws<Exception>(() => DORRAVIACommunication.GetHardwareProofOfPayment("1", fx.Certificate, url, Client, "PR", "en"));
            Assert.StartsWith("Exception occurred while trying to communicate with DORRAVIA", e.Message);
        }

        [Fact]
        public void OperatorNameIsTheCommonNameOfTheCertificate()
        {
            Assert.Equal("Jana Operatorka", CertificateUtils.FindCertCommonName(fx.Certificate));
        }
    }
}
