/*
 * Exercises GiftRegistryService in three areas. The first is creating, updating, reading and
 * searching registries per customer and shop. The second is adding items, with one entry per
 * product and variation pair. The third is keeping notes that link a shopping-cart line to a
 * registry item. Customers, carts and orders are seeded with TestDatabase.Add. The last test
 * places a real order through OrderService so that GetOrdersByGiftRegistryItem has an order to
 * find.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.GiftRegistries;
using Telravex.Acs.Services.Messages.Orders;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;

namespace Telravex.Acs.Tests
{
    public class GiftRegistryServiceTests
    {
        private readonly GiftRegistryService service = new GiftRegistryService();

        /// <summary>
        /// Creates a registry with only customer, name and registrant set and returns its new id.
        /// </summary>
        private long Create(long customerId, string name, string registrant)
        {
            return service.CreateGiftRegistry(new CreateGiftRegistryRequest { CustomerId = customerId, Name = name, Registrant = registrant }).GiftRegistryId;
        }

        [Fact]
        public void CreatesUpdatesReadsAndSearchesGiftRegistries()
        {
            var customerId = Add(new Customer { ShopId = 1230 }).CustomerId;
            var id = Create(customerId, "Wedding", "Ann");
            Create(customerId, "Baby", "Ann and Bob");
            // This registry has the same name and registrant but belongs to a customer of shop
            // 1231. The shop 1230 searches below must not return it.
            Create(Add(new Customer { ShopId = 1231 }).CustomerId, "Wedding", "Ann");

            service.UpdateGiftRegistry(new UpdateGiftRegistryRequest { GiftRegistryId = id, Name = "Our wedding", Description = "June", Registrant = "Carl" });
            var read = service.GetGiftRegistry(new GetGiftRegistryRequest { GiftRegistryId = id }).GiftRegistry;
            // The update replaces name, description and registrant together, and the tuple checks
            // all three in one assertion.
            Assert.Equal(("Our wedding", "June", "Carl"), (read.Name, read.Description, read.Registrant));
            Assert.Equal(2, service.GetGiftRegistriesByCustomerId(new GetGiftRegistriesByCustomerIdRequest { CustomerId = customerId }).GiftRegistries.Count);
            // 'Bob' occurs only in the registrant 'Ann and Bob', so the search matches on
            // registrant. 'wedd' then finds the renamed 'Our wedding' by its name.
            Assert.Equal("Baby", Assert.Single(service.SearchGiftRegistries(new SearchGiftRegistriesRequest { ShopId = 1230, SearchTerm = "Bob" }).GiftRegistries).Name);
            Assert.Equal(id, Assert.Single(service.SearchGiftRegistries(new SearchGiftRegistriesRequest { ShopId = 1230, SearchTerm = "wedd" }).GiftRegistries).GiftRegistryId);
            // A request with neither a name nor a registrant is refused with a ValidationFault.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateGiftRegistry(new CreateGiftRegistryRequest { CustomerId = customerId }));
        }

        [Fact]
        public void AddsListsAndUpdatesItemsOncePerProduct()
        {
            var id = Create(Add(new Customer { ShopId = 1232 }).CustomerId, "List", null);
            // Product 5 alone and product 5 with variation 8 count as different items, so both
            // adds succeed.
            var item = service.AddGiftRegistryItem(new AddGiftRegistryItemRequest { GiftRegistryId = id, ProductId = 5, QuantityRequested = 1 }).GiftRegistryItemId;
            service.AddGiftRegistryItem(new AddGiftRegistryItemRequest { GiftRegistryId = id, ProductId = 5, ProductVariationId = 8, QuantityRequested = 1 });

            // Adding product 5 again with no variation duplicates the first item, so it fails with
            // DuplicateItem.
            var fault = Assert.Throws<FaultException<GiftRegistriesFault>>(() => service.AddGiftRegistryItem(new AddGiftRegistryItemRequest { GiftRegistryId = id, ProductId = 5 }));
            Assert.Equal(GiftRegistriesFault.FaultDetail.DuplicateItem, fault.Detail.Detail);
            // The update returns the changed item, so its new quantity is checked without a
            // separate read.
            Assert.Equal(4, service.UpdateGiftRegistryItem(new UpdateGiftRegistryItemRequestedQuantityRequest { GiftRegistryItemId = item, QuantityRequested = 4 }).GiftRegistryItem.QuantityRequested);
            // Ordering by item id puts the first-added item first: 4 after the update, then 1 for
            // the variation item.
            Assert.Equal(new[] { 4, 1 }, service.GetGiftRegistryItems(new GetGiftRegistryItemsRequest { GiftRegistryId = id }).GiftRegistryItems.OrderBy(i => i.GiftRegistryItemId).Select(i => i.QuantityRequested));
        }

        [Fact]
        public void KeepsNotesAndFindsTheOrdersOfABoughtItem()
        {
            var id = Create(Add(new Customer { ShopId = 1233 }).CustomerId, "List", null);
            var item = service.AddGiftRegistryItem(new AddGiftRegistryItemRequest { GiftRegistryId = id, ProductId = 6, QuantityRequested = 2 }).GiftRegistryItemId;
            // Seeds the USD currency that the order below names by code.
            Add(new Currency { ShopId = 1233, Code = "USD" });
            // The cart has two lines. The line for product 6 will carry notes, and the other line,
            // for product 7, will have none.
            var cart = Add(new SelectedList { ShopId = 1233, ListType = SelectedList.ShoppingCart }).SelectedListId;
            var line = Add(new SelectedItem { SelectedListId = cart, ProductId = 6, Quantity = 1 }).SelectedItemId;
            var other = Add(new SelectedItem { SelectedListId = cart, ProductId = 7, Quantity = 1 }).SelectedItemId;
            // This order of shop 1233 contains product 6 but has no registry note. The
            // single-order check at the end expects it not to be returned.
            Add(new OrderDetail { OrderId = Add(new Order { ShopId = 1233, CurrencyId = 1, OrderStatusId = 1 }).OrderId, ProductId = 6, Quantity = 1 });

            service.AddGiftRegistryItemNote(new AddGiftRegistryItemNoteRequest { SelectedItemId = line, GiftRegistryItemId = item, Note = "Congrats" });
            // A second note for the same line and item follows the first, and the read returns the
            // latest one, 'Enjoy'.
            service.AddGiftRegistryItemNote(new AddGiftRegistryItemNoteRequest { SelectedItemId = line, GiftRegistryItemId = item, Note = "Enjoy" });
            Assert.Equal("Enjoy", service.GetGiftRegistryItemNote(new GetGiftRegistryItemNoteRequest { SelectedItemId = line, GiftRegistryItemId = item }).Note);
            // A line with no note gives a null Note, not a fault.
            Assert.Null(service.GetGiftRegistryItemNote(new GetGiftRegistryItemNoteRequest { SelectedItemId = other, GiftRegistryItemId = item }).Note);
            // The order is placed from the cart holding the noted line. Only this order, not the
            // one seeded directly above, is expected for the item.
            var order = new OrderService().CreateOrder(new CreateOrderRequest { Order = new Dto.Orders.Order { ShopId = 1233, ShoppingCartId = cart, CurrencyCode = "USD" } }).OrderId;
            Assert.Equal(order, Assert.Single(service.GetOrdersByGiftRegistryItem(new GetOrdersByGiftRegistryItemRequest { GiftRegistryItemId = item }).Orders).OrderId);
        }
    }
}
