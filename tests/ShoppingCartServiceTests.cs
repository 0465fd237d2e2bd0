/*
 * Tests the shopping-cart service. It covers creating carts with affiliate and customer checks,
 * moving a session cart's items into a customer's existing cart, pricing a cart by currency,
 * locale and promotion code, and linking line items, recurring profiles and affiliates. Cart
 * creates carts through the service with a fixed session guid. Item writes SelectedItem rows
 * straight to the database. Fault returns the ShoppingCartsFault detail so that each case compares
 * one code.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Promotions;
using Telravex.Acs.Services.Messages.ShoppingCarts;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;

namespace Telravex.Acs.Tests
{
    public class ShoppingCartServiceTests
    {
        private readonly ShoppingCartService service = new ShoppingCartService();

        /// <summary>
        /// The cart's id serves as the SelectedListId of its items. The generated item id is
        /// returned.
        /// </summary>
        private static long Item(long cartId, long productId, int quantity)
        {
            return Add(new SelectedItem { SelectedListId = cartId, ProductId = productId, Quantity = quantity }).SelectedItemId;
        }

        /// <summary>
        /// Passes only for a FaultException carrying ShoppingCartsFault, and hands back its detail
        /// code for the caller to compare.
        /// </summary>
        private static ShoppingCartsFault.FaultDetail Fault(System.Action call)
        {
            return Assert.Throws<FaultException<ShoppingCartsFault>>(call).Detail.Detail;
        }

        private long Cart(long shopId, long? affiliateId = null, long? customerId = null)
        {
            return service.CreateShoppingCart(new CreateShoppingCartRequest { ShopId = shopId, AffiliateId = affiliateId, CustomerId = customerId, SessionGuid = "s" }).ShoppingCartId;
        }

        [Fact]
        public void CreatesCartsAndGivesThemToACustomer()
        {
            var affiliateId = Add(new Affiliate { ShopId = 1150, Code = "A1150", IsActive = true }).AffiliateId;
            // Creates a cart for customer 1150 with an affiliate of the same shop. Using that
            // affiliate from shop 1151 gives AffiliateNotFound, and shop id 0 fails validation.
            var customersCart = Cart(1150, affiliateId, 1150);
            Assert.Equal(ShoppingCartsFault.FaultDetail.AffiliateNotFound, Fault(() => Cart(1151, affiliateId)));
            Assert.Throws<FaultException<ValidationFault>>(() => Cart(0));

            // A cart without a customer, holding one item of product 1150.
            var sessionCart = Cart(1150);
            Item(sessionCart, 1150, 1);
            var set = new SetCustomerOnShoppingCartRequest { CustomerId = 1150, ShoppingCartId = sessionCart, ShopId = 1150 };
            // Customer 1150 already owns customersCart, so setting the customer on the session
            // cart returns that cart's id. The session cart's one item now counts in it.
            Assert.Equal(customersCart, service.SetCustomerOnShoppingCart(set).NewShoppingCartIdForCustomer);
            Assert.Equal(1, service.GetLineItemCount(new GetLineItemCountRequest { ShoppingCartId = customersCart }).LineItemCount);
            Assert.Equal(customersCart, service.GetShoppingCartIdFromCustomer(new GetShoppingCartIdFromCustomerRequest { CustomerId = 1150 }).ShoppingCartId);
            // Customer 11599 has no cart, which is reported as ShoppingCartNotFound rather than as
            // a zero id.
            Assert.Equal(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound, Fault(() => service.GetShoppingCartIdFromCustomer(new GetShoppingCartIdFromCustomerRequest { CustomerId = 11599 })));
            Assert.Single(service.GetShoppingCartFromCustomer(new GetShoppingCartFromCustomerRequest { CustomerId = 1150 }).ShoppingCart.LineItems);

            // Reusing the request to give customersCart to customer 1151 fails, because the cart
            // already belongs to customer 1150.
            set.ShoppingCartId = customersCart;
            set.CustomerId = 1151;
            Assert.Equal(ShoppingCartsFault.FaultDetail.ShoppingCartAlreadyAssignedToCustomer, Fault(() => service.SetCustomerOnShoppingCart(set)));
        }

        [Fact]
        public void PricesACartInACurrencyAndLocaleWithAPromotionCode()
        {
            // Shop 1152 prices the product in EUR at list 20 and sale 15, with an active 10
            // percent code TEN and an inactive code OLD.
            var eur = Add(new Currency { ShopId = 1152, Code = "EUR" }).Id;
            var productId = Add(new Product { ShopId = 1152, IsActive = true }).ProductId;
            Add(new ProductTranslation { ProductId = productId, LanguageLocalization = "en-US", Name = "Chair" });
            Add(new ProductTranslation { ProductId = productId, LanguageLocalization = "fr-FR", Name = "Chaise" });
            Add(new ProductPrice { ProductId = productId, CurrencyId = eur, Price = 20, SalePrice = 15 });
            Add(new Discount { ShopId = 1152, Code = "TEN", Amount = 10, IsPercentage = true, IsActive = true });
            Add(new Discount { ShopId = 1152, Code = "OLD", Amount = 5, IsActive = false });
            var cartId = Cart(1152);
            Item(cartId, productId, 2);

            // The sale price 15 is the unit price rather than the list price 20. Two units make a
            // total of 30, and fr-FR picks the name Chaise.
            var cart = service.GetShoppingCart(cartId, 1152, "EUR", "fr-FR").ShoppingCart;
            Assert.Equal(("Chaise", 15m, 30m), (cart.LineItems.Single().Name, cart.LineItems.Single().UnitPrice, cart.Total));
            var request = new GetShoppingCartFromIdRequest { ShoppingCartId = cartId, CurrencyCode = "EUR", LocalCode = "en-US", Promocode = "TEN" };
            // The active TEN code takes 10 percent of 30, giving 30 minus 3 = 27. The inactive OLD
            // code leaves the total at 30.
            Assert.Equal(27m, service.GetShoppingCartFromIdWithPromocode(request, 1152, new AppliedPromotion { Code = "TEN" }, 0).ShoppingCart.Total);
            Assert.Equal(30m, service.GetShoppingCartFromIdWithPromocode(request, 1152, new AppliedPromotion { Code = "OLD" }, 0).ShoppingCart.Total);
            // The admin checkout takes the promotion from the request's Promocode TEN and reports
            // the 3 taken off as DiscountTotal.
            Assert.Equal(3m, service.GetShoppingCartForAdminCheckout(request, 1152).ShoppingCart.DiscountTotal);
            // The line items follow LocalCode en-US, so the name is Chair.
            Assert.Equal("Chair", service.GetShoppingCartLineItems(request, 1152).Single().Name);

            // Asking under shop 1153 for a cart of shop 1152 fails with ShoppingCartNotFound.
            Assert.Equal(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound, Fault(() => service.GetShoppingCartFromId(request, 1153)));
        }

        [Fact]
        public void LinksLineItemsRecurringProfilesAndAffiliates()
        {
            var cartId = Cart(1154);
            var main = Item(cartId, 1154, 1);
            var extra = Item(cartId, 1155, 3);
            Add(new Affiliate { ShopId = 1154, Code = "B1154", IsActive = true });

            // Makes extra a child of main, which reads back as extra's ParentLineItemId.
            service.AssociateLineItems(new AssociateLineItemsRequest { LineItemId = main, AssociatedLineItems = new List<long> { extra } });
            // Attaches recurring profile 7 to main, whose product is 1154. The same call with
            // ProductId 1155 fails at the end of this test.
            service.CreateRecurringItem(new CreateRecurringItemRequest { SelectedItemId = main, RecurringProfileId = 7, ProductId = 1154 });
            // Of the two codes, only B1154 exists for shop 1154. The unknown code raises no fault
            // and adds no link, leaving exactly one affiliate link on the cart.
            service.AssociateAffiliates(new AssociateAffiliatesRequest { AffiliateCodes = new List<string> { "B1154", "unknown" }, SelectedListId = cartId, ShopId = 1154 });
            var items = service.GetLineItems(new GetLineItemsRequest { LineItemIds = new List<long> { main, extra } }).LineItems;
            Assert.Equal((long?)7, items.Single(i => i.LineItemId == main).RecurringProfileId);
            Assert.Equal(main, items.Single(i => i.LineItemId == extra).ParentLineItemId);
            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.Single(db.SelectedListAffiliates.Where(a => a.SelectedListId == cartId));
            }

            // main holds product 1154, not 1155, so this recurring item is rejected with
            // ShoppingCartNotFound.
            Assert.Equal(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound,
                Fault(() => service.CreateRecurringItem(new CreateRecurringItemRequest { SelectedItemId = main, RecurringProfileId = 7, ProductId = 1155 })));
        }
    }
}
