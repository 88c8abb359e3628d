/*
 * Describes the account parent list call. GetAccountParentsQueryParams builds the query string
 * from optional paging, name, id range and ordering filters. GetAccountParentsResp and
 * AccountParent are the shapes of the paged JSON answer. The Orders enum used here is also used by
 * the ACL query.
 */
using TelviLix.Http;
using TelviLix.Services.Esc.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace TelviLix.Services.Esc.Operations.AccountParents
{
    /// <summary>
    /// Every property is optional; a null value leaves its parameter out of the query.
    /// </summary>
    public class GetAccountParentsQueryParams
    {

        public int? Limit { get; set; }

        public int? Offset { get; set; }

        public string Name { get; set; }

        public int? AccountParentIdFrom { get; set; }

        public int? AccountParentIdTo { get; set; }

        public GetAccountParentsOrderBy? OrderBy { get; set; }

        public Orders? Order { get; set; }

        /// <summary>
        /// Adds parameters in a fixed order through AddQueryParam. For example, Limit 10 and Order
        /// set produce limit and then order, with nothing in between.
        /// </summary>
        public string ToQueryString()
        {
            var queryParams = new StringBuilder();

            // Unlike the ACL query, limit is sent for any value that is set, including 0 or a
            // negative number.
            if (this.Limit.HasValue)
            {
                if (this.Limit.HasValue)
                    queryParams.AddQueryParam("limit", this.Limit.Value.ToString());
            }

            // Offset is likewise sent for any value that is set, negative ones included.
            if (this.Offset.HasValue)
            {
                if (this.Offset.HasValue)
                    queryParams.AddQueryParam("offset", this.Offset.Value.ToString());
            }

            // A name that is null or only whitespace is left out.
            if (!String.IsNullOrWhiteSpace(this.Name))
            {
                queryParams.AddQueryParam("name", this.Name);
            }

            // The id range bounds are sent independently, so either one can appear without the
            // other.
            if (this.AccountParentIdFrom.HasValue)
            {
                if (this.AccountParentIdFrom.HasValue)
                    queryParams.AddQueryParam("accountParentIdFrom", this.AccountParentIdFrom.Value.ToString());
            }

            if (this.AccountParentIdTo.HasValue)
            {
                if (this.AccountParentIdTo.HasValue)
                    queryParams.AddQueryParam("accountParentIdTo", this.AccountParentIdTo.Value.ToString());
            }

            // Enums are written by member name, or by number when the value is undefined.
            if (this.OrderBy.HasValue)
            {
                if (this.OrderBy.HasValue)
                    queryParams.AddQueryParam("orderBy", this.OrderBy.Value.ToString());
            }

            if (this.Order.HasValue)
            {
                if (this.Order.HasValue)
                    queryParams.AddQueryParam("order", this.Order.Value.ToString());
            }

            return queryParams.ToString();
        }
    }

    /// <summary>
    /// Paging envelope; offset, limit and total are nullable and stay null when missing from the
    /// JSON.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class GetAccountParentsResp
    {
        [Newtonsoft.Json.JsonProperty("offset")]
        public int? Offset { get; set; }

        [Newtonsoft.Json.JsonProperty("limit")]
        public int? Limit { get; set; }

        [Newtonsoft.Json.JsonProperty("total")]
        public int? Total { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public List<AccountParent> Content { get; set; }

    }
    /// <summary>
    /// One account parent; its id and name must be present, or deserialization throws.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class AccountParent
    {
        [Newtonsoft.Json.JsonProperty("accountParentId", Required = Newtonsoft.Json.Required.Always)]
        public int AccountParentId { get; set; }
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        public string Name { get; set; }
        /// <summary>
        /// worldId is not required, so a missing value leaves WorldID at 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("worldId")]
        public int WorldID { get; set; }
    }
}
