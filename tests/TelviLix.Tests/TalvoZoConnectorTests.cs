/*
 * Checks how the TalvoZo connector reports a refused login and how its configuration parses the
 * company-to-billing map.
 */
using System;
using TelviLix.Exceptions;
using TelviLix.Services.TalvoZo;
using Xunit;

namespace TelviLix.Tests
{
    public sealed class TalvoZoConnectorTests : IDisposable
    {
        private readonly StandIns _s = new StandIns();

        public void Dispose() => _s.Dispose();

        private RaTalvoZoConnector Connector(string password = "heslo") => new RaTalvoZoConnector(_s.TalvoZo.Url, "talvozo", password);

        [Fact]
        public void WrongPassword_IsAConnectorError()
        {
            // A wrong password makes the server answer 401, which the connector reports under its
            // own error code with the status in the message.
            var ex = Assert.Throws<TelviLixException>(() => Connector("x").GetTmUserInfo("12345678"));
            Assert.Equal(ErrorCode.RaTalvoZoConnectorError, ex.ErrorCode);
            Assert.Contains("401", ex.Message);
        }

        [Fact]
        public void CompanyBillingMap_SkipsBadItems()
        {
            // Items split on ';' and each needs '=>': the empty item and "3000" without a billing
            // type are skipped, leaving 1000 and 2000.
            var config = new RaTalvoZoConnectorConfigData("http://x", "u", "p", "1000=>Q-PE:RS-CZ;2000=>Q-PE:RS-SK;;3000");
            Assert.Equal(2, config.CompanyIdToBillingType.Count);
            Assert.Equal("Q-PE:RS-SK", config.CompanyIdToBillingType["2000"]);
        }
    }
}
