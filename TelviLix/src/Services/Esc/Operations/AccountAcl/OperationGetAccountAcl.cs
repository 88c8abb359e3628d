/*
 * Describes the account ACL list call. GetAccountAclQueryParams turns optional filters into a
 * query string, skipping every unset filter. GetAccountAclResp and AccountAcl are the JSON shapes
 * of the paged answer that comes back. Enum filters are written by member name, and several ACL
 * fields must be present when the answer is read.
 */
using TelviLix.Http;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Services.Esc.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace TelviLix.Services.Esc.Operations.AccountAcl
{
    /// <summary>
    /// Every property is optional; a null value, and for some properties an out-of-range one,
    /// leaves that parameter out of the query.
    /// </summary>
    public class GetAccountAclQueryParams
    {

        public int? Limit { get; set; }

        public int? Offset { get; set; }

        public string Name { get; set; }

        public int? AccountAclIdFrom { get; set; }

        public int? AccountAclIdTo { get; set; }

        public int[] AccountParentId { get; set; }

        public ScaPermission? DesktopScaPermission { get; set; }

        public ScaPermission? MobileScaPermission { get; set; }

        public GetAccountAclOrderBy? OrderBy { get; set; }

        /// <summary>
        /// Fully qualified so it uses the Orders enum from the AccountParents namespace.
        /// </summary>
        public global::TelviLix.Services.Esc.Operations.AccountParents.Orders? Order { get; set; }

        /// <summary>
        /// Appends parameters onto one StringBuilder with AddQueryParam, in a fixed order from
        /// limit through order. For example, Limit 0, Offset 0 and AccountParentId {3, 5} produce
        /// offset=0 and then two accountParentId entries, while limit is dropped.
        /// </summary>
        public string ToQueryString()
        {
            var queryParams = new StringBuilder();

            // Limit is sent only when it is positive; null, 0 and negative values are skipped.
            if (this.Limit.HasValue && this.Limit.Value > 0)
                queryParams.AddQueryParam("limit", this.Limit.Value.ToString());

            // Offset 0 is sent because it is a valid start, but a negative offset is skipped.
            if (this.Offset.HasValue && this.Offset.Value >= 0)
                queryParams.AddQueryParam("offset", this.Offset.Value.ToString());

            // A name that is null, empty or only whitespace is left out.
            if (!String.IsNullOrWhiteSpace(this.Name))
                queryParams.AddQueryParam("name", this.Name);

            if (this.AccountAclIdFrom.HasValue)
                queryParams.AddQueryParam("accountAclIdFrom", this.AccountAclIdFrom.Value.ToString());

            if (this.AccountAclIdTo.HasValue)
                queryParams.AddQueryParam("accountAclIdTo", this.AccountAclIdTo.Value.ToString());

            // Each id becomes its own repeated accountParentId parameter. A null or empty array
            // adds nothing, and the null check keeps foreach from throwing.
            if (this.AccountParentId != null && this.AccountParentId.Length > 0)
            {
                foreach (var accountParentId in this.AccountParentId)
                {
                    queryParams.AddQueryParam("accountParentId", accountParentId.ToString());
                }
            }

            // The enum is written by its member name, or by its number if the value is not a
            // defined member.
            if (this.DesktopScaPermission.HasValue)
                queryParams.AddQueryParam("desktopScaPermission", this.DesktopScaPermission.Value.ToString());

            if (this.MobileScaPermission.HasValue)
                queryParams.AddQueryParam("mobileScaPermission", this.MobileScaPermission.Value.ToString());

            if (this.OrderBy.HasValue)
                queryParams.AddQueryParam("orderBy", this.OrderBy.Value.ToString());

            if (this.Order.HasValue)
                queryParams.AddQueryParam("order", this.Order.Value.ToString());

            return queryParams.ToString();
        }
    }

    /// <summary>
    /// Paging envelope for the list. Its fields are nullable, so any that are missing from the JSON
    /// stay null.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class GetAccountAclResp
    {
        [Newtonsoft.Json.JsonProperty("offset")]
        public int? Offset { get; set; }

        [Newtonsoft.Json.JsonProperty("limit")]
        public int? Limit { get; set; }

        [Newtonsoft.Json.JsonProperty("total")]
        public int? Total { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public List<AccountAcl> Content { get; set; }

    }

    /// <summary>
    /// One ACL entry. Properties marked Required.Always make deserialization throw when they are
    /// missing or null, and the enums are read from their names by StringEnumConverter.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class AccountAcl
    {
        [Newtonsoft.Json.JsonProperty("accountAclId", Required = Newtonsoft.Json.Required.Always)]
        public int AccountAclId { get; set; }
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        public string Name { get; set; }
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// The JSON name allowedEmailAddressRegex maps to AllowedEmailRegex.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("allowedEmailAddressRegex")]
        public string AllowedEmailRegex { get; set; }
        [Newtonsoft.Json.JsonProperty("desktopScaPermission", Required = Newtonsoft.Json.Required.Always)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ScaPermission DesktopScaPermission { get; set; }

        /// <summary>
        /// A missing trusted user id stays null, unlike the required permission beside it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("desktopScaTrustedAuthUserId")]
        public int? DesktopScaTrustedAuthUserId { get; set; }

        [Newtonsoft.Json.JsonProperty("mobileScaPermission", Required = Newtonsoft.Json.Required.Always)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ScaPermission MobileScaPermission { get; set; }

        [Newtonsoft.Json.JsonProperty("mobileScaTrustedAuthUserId")]
        public int? MobileScaTrustedAuthUserId { get; set; }
        [Newtonsoft.Json.JsonProperty("accountParentId", Required = Newtonsoft.Json.Required.Always)]
        public int AccountParentId { get; set; }
    }
}
