/*
 * Declares the RA calls to the ESC service. These add a certificate request, add a certificate and
 * add account state for an account id, and read external certificate detail by decimal serial
 * number.
 */
namespace TelviLix.Services.Esc
{
    public interface IEscRaConnector
    {
        Operations.EscAddCertRequestResp PostAddCertRequest(string accountId, Operations.EscAddCertRequestReq certRequestReq);
        Operations.EscAddCertResp PostAddCert(string accountId, Operations.EscAddCertReq certReq);
        Operations.EscAddAccountStateResp PostAddAccountState(string accountId, Operations.EscAddAccountStateReq accountReq);
        Operations.EscGetExtCertDetailResp GetExtCertDetail(string certSerialNumberDec);
    }
}
