/*
 * Declares a CA connector that fetches user certificates for a request.
 */
namespace TelviLix.Services.Ca
{
    public interface TalneVoConnector
    {
        Operations.CaGetUserCertsResp PostGetUserCerts(Operations.CaGetUserCertsReq certsReq);
    }
}
