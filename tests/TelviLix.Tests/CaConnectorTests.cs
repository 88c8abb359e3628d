/*
 * Feeds hand-built DORTELOR answers to CaGetUserCertsResp.FromXmlString and checks which exception
 * each one raises. Head takes the header Type, the SubType and the body. With racom and
 * getusercerts as the header, an error status is reported as a CA error; changing either header
 * value, or passing text that is not XML, gives CaFormatAnswerException.
 */
using TelviLix.Services.Ca.Exceptions;
using TelviLix.Services.Ca.Operations;
using Xunit;

namespace TelviLix.Tests
{
    /// <summary>The CA's answers as CaGetUserCertsResp reads them (the request itself runs in the TelviLix jobs).</summary>
    public sealed class CaConnectorTests
    {
        private const string Head = "<DORTELOR><Answer><Header><Type>{0}</Type><SubType>{1}</SubType></Header><Body>{2}</Body></Answer></DORTELOR>";

        [Fact]
        public void Answers_AreCheckedForTypeSubTypeAndStatus()
        {
            var error = Assert.Throws<CaErrorAnswerException>(() => CaGetUserCertsResp.FromXmlString(
                string.Format(Head, "racom", "getusercerts", "<Status>error</Status><Error><Code>E1</Code><Message>bad</Message></Error>")));
            // The exception message joins Code and Message with a colon.
            Assert.Equal("E1:bad", error.Message);
            Assert.Equal(ErrorCode.CaError, error.ErrorCode);

            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString(string.Format(Head, "other", "getusercerts", "<Status>ok</Status>")));
            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString(string.Format(Head, "racom", "getcert", "<Status>ok</Status>")));
            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString("not xml"));
        }
    }
}
