/*
 * Request, response and fault types for creating shopping carts, setting a customer on a cart,
 * reading a cart by customer or by id with an optional currency and locale, reading line items and
 * their count, and linking line items, recurring profiles and affiliate codes.
 */
namespace Telravex.Acs.Services.Messages.ShoppingCarts
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.ShoppingCarts;

    public class CreateShoppingCartRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Both ids are nullable and SessionGuid is not Required, so a create request may name only
        /// the shop.
        /// </summary>
        public long? AffiliateId { get; set; }
        public long? CustomerId { get; set; }
        public string SessionGuid { get; set; }
    }

    public class CreateShoppingCartResponse
    {
        public long ShoppingCartId { get; set; }
    }

    public class SetCustomerOnShoppingCartRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        [Range(1, long.MaxValue)] public long ShoppingCartId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class SetCustomerOnShoppingCartResponse
    {
        public long NewShoppingCartIdForCustomer { get; set; }
    }

    public class GetShoppingCartFromCustomerRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        /// <summary>
        /// CurrencyCode and LocaleCode are optional and unvalidated; null passes.
        /// </summary>
        public string CurrencyCode { get; set; }
        public string LocaleCode { get; set; }
    }

    public class GetShoppingCartFromCustomerResponse
    {
        public ShoppingCartInfo ShoppingCart { get; set; }
    }

    public class GetShoppingCartFromIdRequest
    {
        [Range(1, long.MaxValue)] public long ShoppingCartId { get; set; }
        public string CurrencyCode { get; set; }
        public string LocalCode { get; set; }
        public string Promocode { get; set; }
        /// <summary>
        /// The nullable CustomerId carries no Range, and Promocode is optional.
        /// </summary>
        public long? CustomerId { get; set; }
    }

    public class GetShoppingCartFromIdResponse
    {
        public ShoppingCartInfo ShoppingCart { get; set; }
    }

    public class GetShoppingCartIdFromCustomerRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetShoppingCartIdFromCustomerResponse
    {
        public long ShoppingCartId { get; set; }
    }

    public class GetLineItemsRequest
    {
        /// <summary>
        /// Required rejects a null list but not an empty one, and nothing checks the ids inside it.
        /// </summary>
        [Required] public List<long> LineItemIds { get; set; }
        public string CurrencyCode { get; set; }
        public string Language { get; set; }
    }

    public class GetLineItemsResponse
    {
        /// <summary>
        /// Currency is one string for the whole response, not one per line item.
        /// </summary>
        public string Currency { get; set; }
        public List<LineItem> LineItems { get; set; }
    }

    public class GetLineItemCountRequest
    {
        [Range(1, long.MaxValue)] public long ShoppingCartId { get; set; }
    }

    public class GetLineItemCountResponse
    {
        public int LineItemCount { get; set; }
    }

    public class AssociateLineItemsRequest
    {
        [Range(1, long.MaxValue)] public long LineItemId { get; set; }
        /// <summary>
        /// Required rules out only null; an empty AssociatedLineItems list passes validation.
        /// </summary>
        [Required] public List<long> AssociatedLineItems { get; set; }
    }

    public class AssociateLineItemsResponse
    {
    }

    public class CreateRecurringItemRequest
    {
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
        [Range(1, long.MaxValue)] public long RecurringProfileId { get; set; }
        /// <summary>
        /// All three ids must be at least 1, and the response is empty.
        /// </summary>
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class CreateRecurringItemResponse
    {
    }

    public class AssociateAffiliatesRequest
    {
        /// <summary>
        /// AffiliateCodes are strings, not ids. A null list fails validation and an empty one
        /// passes.
        /// </summary>
        [Required] public List<string> AffiliateCodes { get; set; }
        [Range(1, long.MaxValue)] public long SelectedListId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class AssociateAffiliatesResponse
    {
    }

    public class ShoppingCartsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AffiliateNotFound, CustomerNotFound, ShoppingCartAlreadyAssignedToCustomer, ShoppingCartLineItemNotFound, ShoppingCartNotFound }
    }
}
