/*
 * Reads and changes wish lists, which are SelectedList rows whose ListType is the "WishList"
 * constant, and their SelectedItem rows. Each lookup goes through WishLists or FindItem, so an id
 * that belongs to a shopping cart is treated as not found. Changes return the list's refreshed
 * items. CopyWishListItemToCart links to ShoppingCartsLogic and creates the customer's cart when
 * none exists.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Logics;
    using Telravex.Acs.Services.Messages.WishList;
    using Telravex.Exceptions;

    public static class WishListLogic
    {
        /// <summary>
        /// ListType value that marks a SelectedList as a wish list.
        /// </summary>
        private const string WishList = "WishList";

        public static GetWishListResponse GetWishList(GetWishListRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var wishList = WishLists(db).FirstOrDefault(l => l.SelectedListId == request.SelectedListId);
                // An unknown id returns a response with a null WishList and null Items instead of
                // throwing.
                return new GetWishListResponse { WishList = wishList, Items = wishList == null ? null : Items(db, wishList.SelectedListId) };
            }
        }

        public static GetWishListsByNameAndCustomerIdResponse GetWishListsByNameAndCustomerId(GetWishListsByNameAndCustomerIdRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Name matching is exact, and more than one list may match.
                return new GetWishListsByNameAndCustomerIdResponse { WishLists = WishLists(db).Where(l => l.CustomerId == request.CustomerId && l.Name == request.Name).ToList() };
            }
        }

        public static GetWishListsBySearchTermResponse GetWishListsBySearchTerm(GetWishListsBySearchTermRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null search term becomes an empty string, so the Contains filter still runs.
                var term = request.SearchTerm ?? string.Empty;
                return new GetWishListsBySearchTermResponse { WishLists = WishLists(db).Where(l => l.CustomerId == request.CustomerId && l.Name.Contains(term)).ToList() };
            }
        }

        public static UpdateWishListItemQuantityResponse UpdateWishListItemQuantity(UpdateWishListItemQuantityRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = FindItem(db, request.SelectedItemId);
                item.Quantity = request.Quantity;
                db.SubmitChanges();
                return new UpdateWishListItemQuantityResponse { Items = Items(db, item.SelectedListId) };
            }
        }

        public static RemoveItemFromWishListResponse RemoveItemFromWishList(RemoveItemFromWishListRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = FindItem(db, request.SelectedItemId);
                // Removes the item and its direct child items in one save. Deeper descendants are
                // not matched by this filter.
                db.SelectedItems.RemoveRange(db.SelectedItems.Where(i => i.SelectedItemId == item.SelectedItemId || i.ParentSelectedItemId == item.SelectedItemId));
                db.SubmitChanges();
                return new RemoveItemFromWishListResponse { Items = Items(db, item.SelectedListId) };
            }
        }

        public static DeleteWishListResponse DeleteWishList(DeleteWishListRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var wishList = WishLists(db).FirstOrDefault(l => l.SelectedListId == request.SelectedListId) ?? throw new RecordNotFoundException<SelectedList>();
                // The items are removed together with the list in the same SubmitChanges.
                db.SelectedItems.RemoveRange(db.SelectedItems.Where(i => i.SelectedListId == wishList.SelectedListId));
                db.SelectedLists.Remove(wishList);
                db.SubmitChanges();
                return new DeleteWishListResponse();
            }
        }

        public static CopyWishListItemToCartResponse CopyWishListItemToCart(CopyWishListItemToCartRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = FindItem(db, request.SelectedItemId);
                var wishList = db.SelectedLists.Find(item.SelectedListId);
                // Only a wish list with a customer can be copied from, because the target cart is
                // looked up by customer.
                var customerId = wishList.CustomerId ?? throw new InvalidOperationException("The wish list has no customer.");
                // Uses the customer's newest cart in the wish list's shop. If none exists,
                // CreateShoppingCart saves a new one through its own context before the item is
                // added here.
                var cartId = db.SelectedLists.Where(l => l.ListType == SelectedList.ShoppingCart && l.ShopId == wishList.ShopId && l.CustomerId == customerId)
                    .OrderByDescending(l => l.SelectedListId).Select(l => (long?)l.SelectedListId).FirstOrDefault()
                    ?? ShoppingCartsLogic.CreateShoppingCart(null, customerId, wishList.ShopId, null);
                // Only the product, variation and quantity are copied. The wish list item stays in
                // place.
                db.SelectedItems.Add(new SelectedItem { SelectedListId = cartId, ProductId = item.ProductId, ProductVariationId = item.ProductVariationId, Quantity = item.Quantity });
                db.SubmitChanges();
                return new CopyWishListItemToCartResponse { ShoppingCartId = cartId };
            }
        }

        private static IQueryable<SelectedList> WishLists(TelravexCommerceServerDataContext db)
        {
            return db.SelectedLists.Where(l => l.ListType == WishList);
        }

        private static List<SelectedItem> Items(TelravexCommerceServerDataContext db, long selectedListId)
        {
            return db.SelectedItems.Where(i => i.SelectedListId == selectedListId).ToList();
        }

        private static SelectedItem FindItem(TelravexCommerceServerDataContext db, long selectedItemId)
        {
            // The item must belong to a wish list. Items in shopping carts are rejected as not
            // found.
            return db.SelectedItems.FirstOrDefault(i => i.SelectedItemId == selectedItemId && WishLists(db).Any(l => l.SelectedListId == i.SelectedListId))
                ?? throw new RecordNotFoundException<SelectedItem>();
        }
    }
}
