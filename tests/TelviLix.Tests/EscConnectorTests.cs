/*
 * Checks that the ESC connector turns its query parameters into the paging, sorting and filtering
 * the server applies, through both the blocking and the async calls, against the registry of a
 * fresh StandIns.
 */
using System;
using System.Linq;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using Xunit;

namespace TelviLix.Tests
{
    /// <summary>The query parameters of the wizard's lists, as the ESC stand-in reads them.</summary>
    public sealed class EscConnectorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts its own servers and
        /// registry and Dispose stops them.
        /// </summary>
        private readonly StandIns _s = new StandIns();
        private readonly EscRaRestApiConnector _esc;

        public EscConnectorTests()
        {
            _esc = _s.EscConnector();
        }

        public void Dispose() => _s.Dispose();

        [Fact]
        public async System.Threading.Tasks.Task AccountParents_ArePagedSortedAndFiltered()
        {
            // Of the five parents sorted by name descending, Offset 1 skips the first and Limit 2
            // keeps the next two, while Total still counts all five.
            var page = _esc.GetAccountParents(new GetAccountParentsQueryParams
            {
                Limit = 2, Offset = 1, OrderBy = GetAccountParentsOrderBy.name, Order = Orders.DESC
            });
            Assert.Equal(5, page.Total);
            Assert.Equal(new[] { "Epsilon a.s.", "Delta s.r.o." }, page.Content.Select(c => c.Name));

            // The name filter matches within names, here the suffix shared by the a.s. companies,
            // and AccountParentIdFrom 12 then leaves only parent 21.
            var found = await _esc.GetAccountParentsAsync(new GetAccountParentsQueryParams { Name = "a.s.", AccountParentIdFrom = 12 });
            Assert.Equal(21, found.Content.Single().AccountParentId);
            Assert.Equal(102, found.Content.Single().WorldID);
        }

        [Fact]
        public async System.Threading.Tasks.Task AccountAcls_AreFilteredByParentsAndPermissions()
        {
            // Both conditions apply together: of the ACLs under parents 10 and 11, the two with
            // the desktop permission Allow come back, as 100 then 101.
            var acls = _esc.GetAccountAcls(new GetAccountAclQueryParams
            {
                AccountParentId = new[] { 10, 11 }, DesktopScaPermission = ScaPermission.Allow
            });
            Assert.Equal(new[] { 100, 101 }, acls.Content.Select(a => a.AccountAclId));

            var seal = await _esc.GetAccountAclsAsync(new GetAccountAclQueryParams { AccountParentId = new[] { 20 } });
            Assert.Equal(ScaPermission.AllowForSharedTrustedAuthUser, seal.Content.Single().DesktopScaPermission);
            Assert.Equal(501, seal.Content.Single().DesktopScaTrustedAuthUserId);
        }
    }
}
