/*
 * Tests WishListService against a real data context: each test seeds rows through
 * TestDatabase.Add, calls service operations, then checks the returned messages or queries the
 * database directly. Lists carry a ListType, and the tests check that wish-list operations ignore
 * or reject lists of type ShoppingCart.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.WishList;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;

namespace Telravex.Acs.Tests
{
    public class WishListServiceTests
    {
        private readonly WishListService service = new WishListService();

        /// <summary>
        /// Saves a SelectedList row and returns the stored entity, so callers can read its
        /// generated SelectedListId.
        /// </summary>
        private static SelectedList List(long shopId, long customerId, string type, string name)
        {
            return Add(new SelectedList { ShopId = shopId, CustomerId = customerId, ListType = type, Name = name });
        }

        [Fact]
        public void ReadsFindsAndSearchesACustomersWishLists()
        {
            var customerId = Add(new Customer { ShopId = 1200 }).CustomerId;
            var birthday = List(1200, customerId, "WishList", "Birthday").SelectedListId;
            List(1200, customerId, "WishList", "Christmas");
            // This cart shares the name "Birthday" with a wish list, so the name lookup below must
            // return only the WishList-type row.
            var cart = List(1200, customerId, "ShoppingCart", "Birthday").SelectedListId;
            Add(new SelectedItem { SelectedListId = birthday, ProductId = 7, Quantity = 2 });

            var read = service.GetWishList(new GetWishListRequest { SelectedListId = birthday });
            Assert.Equal("Birthday", read.WishList.Name);
            Assert.Equal(7, Assert.Single(read.Items).ProductId);
            // Reading a cart by id gives a null WishList, not a fault.
            Assert.Null(service.GetWishList(new GetWishListRequest { SelectedListId = cart }).WishList);
            Assert.Equal(birthday, Assert.Single(service.GetWishListsByNameAndCustomerId(new GetWishListsByNameAndCustomerIdRequest { CustomerId = customerId, Name = "Birthday" }).WishLists).SelectedListId);
            // "rist" occurs only inside "Christmas", so a single hit shows the search matches
            // mid-name substrings.
            Assert.Equal("Christmas", Assert.Single(service.GetWishListsBySearchTerm(new GetWishListsBySearchTermRequest { CustomerId = customerId, SearchTerm = "rist" }).WishLists).Name);
            // Each lookup faults with ValidationFault when its required inputs are missing: a list
            // id here, and below a Name or a whole empty request.
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetWishList(new GetWishListRequest()));
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetWishListsByNameAndCustomerId(new GetWishListsByNameAndCustomerIdRequest { CustomerId = customerId }));
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetWishListsBySearchTerm(new GetWishListsBySearchTermRequest()));
        }

        [Fact]
        public void UpdatesAndRemovesItemsAndDeletesAWishList()
        {
            var list = List(1201, 0, "WishList", "Mine").SelectedListId;
            var item = Add(new SelectedItem { SelectedListId = list, ProductId = 1, Quantity = 1 }).SelectedItemId;
            // This child points at the first item through ParentSelectedItemId; the removal check
            // below expects it to go with its parent.
            Add(new SelectedItem { SelectedListId = list, ProductId = 2, Quantity = 1, ParentSelectedItemId = item });
            var other = Add(new SelectedItem { SelectedListId = list, ProductId = 3, Quantity = 1 }).SelectedItemId;
            // The cart item lets the update check below confirm that items outside a wish list are
            // refused.
            var cartItem = Add(new SelectedItem { SelectedListId = List(1201, 0, "ShoppingCart", null).SelectedListId, ProductId = 1, Quantity = 1 }).SelectedItemId;

            Assert.Equal(5, service.UpdateWishListItemQuantity(new UpdateWishListItemQuantityRequest { SelectedItemId = item, Quantity = 5 }).Items.Single(i => i.SelectedItemId == item).Quantity);
            Assert.Throws<FaultException<ValidationFault>>(() => service.UpdateWishListItemQuantity(new UpdateWishListItemQuantityRequest { Quantity = 5 }));
            // An item that exists but belongs to a cart raises UnexpectedFault rather than
            // ValidationFault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.UpdateWishListItemQuantity(new UpdateWishListItemQuantityRequest { SelectedItemId = cartItem, Quantity = 2 }));
            // Removing the parent leaves only the unrelated item, so its child was removed too.
            Assert.Equal(other, Assert.Single(service.RemoveItemFromWishList(new RemoveItemFromWishListRequest { SelectedItemId = item }).Items).SelectedItemId);

            service.DeleteWishList(new DeleteWishListRequest { SelectedListId = list });
            Assert.Null(service.GetWishList(new GetWishListRequest { SelectedListId = list }).WishList);
            // A fresh context is opened here to check that deleting the list also removed its item
            // rows.
            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.False(db.SelectedItems.Any(i => i.SelectedListId == list));
            }
        }

        [Fact]
        public void CopiesAnItemIntoTheCustomersCartCreatingItOnce()
        {
            var customerId = Add(new Customer { ShopId = 1202 }).CustomerId;
            var item = Add(new SelectedItem { SelectedListId = List(1202, customerId, "WishList", "W").SelectedListId, ProductId = 9, Quantity = 3 }).SelectedItemId;

            var cart = service.CopyWishListItemToCart(new CopyWishListItemToCartRequest { SelectedItemId = item }).ShoppingCartId;
            // A second copy returns the same cart id, so the customer's cart is created on the
            // first call and reused afterwards.
            Assert.Equal(cart, service.CopyWishListItemToCart(new CopyWishListItemToCartRequest { SelectedItemId = item }).ShoppingCartId);
            using (var db = new TelravexCommerceServerDataContext())
            {
                var list = db.SelectedLists.Find(cart);
                Assert.Equal(("ShoppingCart", customerId), (list.ListType, list.CustomerId.Value));
                // Each copy still adds its own row with the source quantity 3, so two rows result
                // rather than one merged row.
                Assert.Equal(new[] { 3, 3 }, db.SelectedItems.Where(i => i.SelectedListId == cart && i.ProductId == 9).Select(i => i.Quantity));
            }
        }
    }
}
