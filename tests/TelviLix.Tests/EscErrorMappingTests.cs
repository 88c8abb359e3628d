/*
 * Checks how EscUtils turns an HTTP response into success or a typed ESC exception, how it rejects
 * answers that cannot be deserialized, and which error a connector call gives when nothing
 * listens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelviLix.Http;
using TelviLix.Http.Exceptions;
using TelviLix.Services.Esc.Exceptions;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Utils;
using Xunit;

namespace TelviLix.Tests
{
    public class EscErrorMappingTests
    {
        /// <summary>
        /// The failure flag is set from status 300 up; a null body stays null rather than an empty
        /// array, and the headers are empty.
        /// </summary>
        private static HttpResponse Response(int status, string body) =>
            new HttpResponse(status >= 300, status, body == null ? null : Encoding.UTF8.GetBytes(body), new Dictionary<string, string>());

        [Theory]
        [InlineData(400, typeof(EscFormatAnswerException))]
        [InlineData(401, typeof(EscUnauthorizedException))]
        [InlineData(403, typeof(EscForbiddenException))]
        [InlineData(404, typeof(EscNotFoundException))]
        [InlineData(409, typeof(EscConflictException))]
        public void ErrorStatus_BecomesItsExceptionWithTheServersError(int status, Type expected)
        {
            var ex = Assert.Throws(expected, () => EscUtils.CheckHttpResponse(
                Response(status, "{\"code\":\"C1\",\"message\":\"M1\",\"additionalInfo\":\"A1\",\"requestUUID\":\"u\"}")));

            // The message joins the code, message and additional info of the JSON error body with
            // colons, leaving the request UUID out; each of these exceptions is a
            // TelviLixException with ErrorCode EscError.
            Assert.Equal("C1:M1:A1", ex.Message);
            Assert.Equal(ErrorCode.EscError, ((Exceptions.TelviLixException)ex).ErrorCode);
        }

        [Fact]
        public void OtherStatusOrNoBody_IsStillAnError()
        {
            // 204 without a body raises nothing; an unmapped status raises
            // EscUnexpectedStatusException carrying it; a body that is not JSON still gives its
            // status's exception, only with no parsed error.
            EscUtils.CheckHttpResponse(Response(204, null));
            Assert.Equal(500, Assert.Throws<EscUnexpectedStatusException>(() => EscUtils.CheckHttpResponse(Response(500, "{}"))).Status);
            Assert.Null(Assert.Throws<EscNotFoundException>(() => EscUtils.CheckHttpResponse(Response(404, "<html/>"))).EscErrorResponse);
        }

        [Fact]
        public void AnswerWithoutRequiredFields_IsAFormatError()
        {
            Assert.Throws<EscFormatAnswerException>(() => EscUtils.DeserializeObject<EscAddCertRequestResp>("{\"keyPairId\":\"k\"}"));
            Assert.Throws<EscFormatAnswerException>(() => EscUtils.DeserializeObject<EscGetAccountResp>(new byte[0]));
        }

        [Fact]
        public void UnreachableServer_IsAnHttpError()
        {
            // Nothing listens on port 1 of loopback, so the request fails, and the blocking call
            // surfaces it as an AggregateException around the HttpClientException.
            var ex = Assert.Throws<AggregateException>(() => new Services.Esc.EscRaRestApiConnector(new HttpClient(), "http://127.0.0.1:1", null).GetAccount("1"));
            Assert.Equal(ErrorCode.HttpError, Assert.IsType<HttpClientException>(ex.InnerException).ErrorCode);
        }
    }
}
