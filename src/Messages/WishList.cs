/*
 * Request and response types for reading wish lists by id, by name or by search term, and for
 * changing or removing wish list items. The item-changing calls return an Items list, and copying
 * an item to the cart returns a cart id.
 */
namespace Telravex.Acs.Services.Messages.WishList
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class GetWishListRequest
    {
        [Range(1, long.MaxValue)] public long SelectedListId { get; set; }
    }

    public class GetWishListResponse
    {
        public SelectedList WishList { get; set; }
        public List<SelectedItem> Items { get; set; }
    }

    public class GetWishListsByNameAndCustomerIdRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class GetWishListsByNameAndCustomerIdResponse
    {
        /// <summary>
        /// The name lookup returns a list rather than one SelectedList.
        /// </summary>
        public List<SelectedList> WishLists { get; set; }
    }

    public class GetWishListsBySearchTermRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        /// <summary>
        /// SearchTerm is optional; null passes validation.
        /// </summary>
        public string SearchTerm { get; set; }
    }

    public class GetWishListsBySearchTermResponse
    {
        public List<SelectedList> WishLists { get; set; }
    }

    public class UpdateWishListItemQuantityRequest
    {
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
        /// <summary>
        /// Quantity has no Range, so 0 or a negative number passes validation.
        /// </summary>
        public int Quantity { get; set; }
    }

    public class UpdateWishListItemQuantityResponse
    {
        /// <summary>
        /// The response carries an Items list rather than one updated item.
        /// </summary>
        public List<SelectedItem> Items { get; set; }
    }

    public class RemoveItemFromWishListRequest
    {
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
    }

    public class RemoveItemFromWishListResponse
    {
        public List<SelectedItem> Items { get; set; }
    }

    public class DeleteWishListRequest
    {
        [Range(1, long.MaxValue)] public long SelectedListId { get; set; }
    }

    public class DeleteWishListResponse
    {
    }

    public class CopyWishListItemToCartRequest
    {
        [Range(1, long.MaxValue)] public long SelectedItemId { get; set; }
    }

    public class CopyWishListItemToCartResponse
    {
        /// <summary>
        /// Only the cart id comes back, and the request names no cart, customer or shop.
        /// </summary>
        public long ShoppingCartId { get; set; }
    }
}
