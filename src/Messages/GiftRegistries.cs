/*
 * Message shapes for gift registries. They cover creating, updating and reading registries,
 * searching them in a shop, adding and updating requested items, notes on selected items, and
 * orders tied to an item. Id fields marked Range(1, long.MaxValue) reject 0 and negatives when
 * validated, and Required strings reject null, empty or whitespace-only text. Registry, item and
 * order data come back as Dal types.
 */
namespace Telravex.Acs.Services.Messages.GiftRegistries
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class CreateGiftRegistryRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        [Required] public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Registrant is optional; only Name is Required.
        /// </summary>
        public string Registrant { get; set; }
    }

    public class CreateGiftRegistryResponse
    {
        public long GiftRegistryId { get; set; }
    }

    public class UpdateGiftRegistryRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryId { get; set; }
        [Required] public string Name { get; set; }
        public string Description { get; set; }
        public string Registrant { get; set; }
    }

    public class UpdateGiftRegistryResponse
    {
    }

    public class GetGiftRegistryRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryId { get; set; }
    }

    public class GetGiftRegistryResponse
    {
        public GiftRegistry GiftRegistry { get; set; }
    }

    /// <summary>
    /// Registries are listed per customer here and per shop in the search request below.
    /// </summary>
    public class GetGiftRegistriesByCustomerIdRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetGiftRegistriesByCustomerIdResponse
    {
        public List<GiftRegistry> GiftRegistries { get; set; }
    }

    public class SearchGiftRegistriesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// SearchTerm has no Required attribute, so null or empty text passes.
        /// </summary>
        public string SearchTerm { get; set; }
    }

    public class SearchGiftRegistriesResponse
    {
        public List<GiftRegistry> GiftRegistries { get; set; }
    }

    public class AddGiftRegistryItemRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryId { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        /// <summary>
        /// This field is nullable and has no Range attribute, so null passes and a set value of 0
        /// is not rejected.
        /// </summary>
        public long? ProductVariationId { get; set; }
        /// <summary>
        /// The quantity has no range check, so 0 or a negative count passes validation.
        /// </summary>
        public int QuantityRequested { get; set; }
    }

    public class AddGiftRegistryItemResponse
    {
        public long GiftRegistryItemId { get; set; }
    }

    public class GetGiftRegistryItemsRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryId { get; set; }
    }

    public class GetGiftRegistryItemsResponse
    {
        public List<GiftRegistryItem> GiftRegistryItems { get; set; }
    }

    public class UpdateGiftRegistryItemRequestedQuantityRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryItemId { get; set; }
        public int QuantityRequested { get; set; }
    }

    public class UpdateGiftRegistryItemRequestedQuantityResponse
    {
        /// <summary>
        /// This response returns a GiftRegistryItem object, not an id.
        /// </summary>
        public GiftRegistryItem GiftRegistryItem { get; set; }
    }

    public class AddGiftRegistryItemNoteRequest
    {
        /// <summary>
        /// A note is addressed by two ids, each of which must be at least 1;
        /// GetGiftRegistryItemNoteRequest takes the same pair.
        /// </summary>
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
        [Range(1, long.MaxValue)] public long GiftRegistryItemId { get; set; }
        [Required] public string Note { get; set; }
    }

    public class AddGiftRegistryItemNoteResponse
    {
    }

    public class GetGiftRegistryItemNoteRequest
    {
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
        [Range(1, long.MaxValue)] public long GiftRegistryItemId { get; set; }
    }

    public class GetGiftRegistryItemNoteResponse
    {
        /// <summary>
        /// The note comes back as a bare string, not wrapped in an object.
        /// </summary>
        public string Note { get; set; }
    }

    public class GetOrdersByGiftRegistryItemRequest
    {
        [Range(1, long.MaxValue)] public long GiftRegistryItemId { get; set; }
    }

    public class GetOrdersByGiftRegistryItemResponse
    {
        public List<Order> Orders { get; set; }
    }

    public class GiftRegistriesFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// The enum's 0 member, DuplicateItem, is what Detail holds when it is never set.
        /// </summary>
        public enum FaultDetail { DuplicateItem, GiftRegistryCannotBeDeletedDueToAssociation, GiftRegistryExist, GiftRegistryItemCannotBeDeletedDueToAssociation }
    }
}
