/*
 * Manages gift registries, their requested items, per-item notes and the orders that reference an
 * item, and each method opens its own data context. Registries belong to customers, and a
 * registry's shop is reached only through its customer, as SearchGiftRegistries does. Items hang
 * off a registry and are unique per product and variation, while notes are keyed by a selected
 * item id together with a registry item id. Reads that find nothing return null inside their
 * response, while updates throw RecordNotFoundException.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.GiftRegistries;
    using Telravex.Exceptions;

    public static class GiftRegistriesLogic
    {
        public static long CreateGiftRegistry(long customerId, string name, string description, string registrant)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The creation time is the server's local time from DateTime.Now, and
                // UpdateGiftRegistry never changes it.
                var giftRegistry = new GiftRegistry { CustomerId = customerId, Name = name, Description = description, Registrant = registrant, DateCreated = DateTime.Now };
                db.GiftRegistries.Add(giftRegistry);
                db.SubmitChanges();
                return giftRegistry.GiftRegistryId;
            }
        }

        public static UpdateGiftRegistryResponse UpdateGiftRegistry(UpdateGiftRegistryRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only name, description and registrant are replaced; the owning customer stays
                // the same.
                var giftRegistry = db.GiftRegistries.Find(request.GiftRegistryId) ?? throw new RecordNotFoundException<GiftRegistry>();
                giftRegistry.Name = request.Name;
                giftRegistry.Description = request.Description;
                giftRegistry.Registrant = request.Registrant;
                db.SubmitChanges();
                return new UpdateGiftRegistryResponse();
            }
        }

        public static GetGiftRegistryResponse ReadGiftRegistry(GetGiftRegistryRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Find returns null for an unknown id, and that null is passed on inside the
                // response.
                return new GetGiftRegistryResponse { GiftRegistry = db.GiftRegistries.Find(request.GiftRegistryId) };
            }
        }

        public static GetGiftRegistriesByCustomerIdResponse ReadGiftRegistriesByCustomerId(GetGiftRegistriesByCustomerIdRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Not sorted, and an empty list when the customer has no registries.
                return new GetGiftRegistriesByCustomerIdResponse { GiftRegistries = db.GiftRegistries.Where(g => g.CustomerId == request.CustomerId).ToList() };
            }
        }

        public static SearchGiftRegistriesResponse SearchGiftRegistries(SearchGiftRegistriesRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null term becomes empty so Contains always gets a string, and an empty term
                // then matches every registry of the shop.
                var term = request.SearchTerm ?? string.Empty;
                // The join to customers limits results to registries whose customer belongs to the
                // shop; the term may match either the name or the registrant.
                var giftRegistries = from g in db.GiftRegistries
                                     join c in db.Customers on g.CustomerId equals c.CustomerId
                                     where c.ShopId == request.ShopId && (g.Name.Contains(term) || g.Registrant.Contains(term))
                                     select g;
                return new SearchGiftRegistriesResponse { GiftRegistries = giftRegistries.ToList() };
            }
        }

        public static AddGiftRegistryItemResponse AddGiftRegistryItem(AddGiftRegistryItemRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The registry must exist before items can be added to it.
                if (db.GiftRegistries.Find(request.GiftRegistryId) == null)
                {
                    throw new RecordNotFoundException<GiftRegistry>();
                }
                // Rejects a second item for the same product and variation in one registry.
                if (db.GiftRegistryItems.Any(i => i.GiftRegistryId == request.GiftRegistryId && i.ProductId == request.ProductId && i.ProductVariationId == request.ProductVariationId))
                {
                    throw new GiftRegistryItemAlreadyExistsException();
                }
                var item = new GiftRegistryItem { GiftRegistryId = request.GiftRegistryId, ProductId = request.ProductId, ProductVariationId = request.ProductVariationId, QuantityRequested = request.QuantityRequested };
                db.GiftRegistryItems.Add(item);
                db.SubmitChanges();
                // The id is read after the save, so it holds the value stored for the new row.
                return new AddGiftRegistryItemResponse { GiftRegistryItemId = item.GiftRegistryItemId };
            }
        }

        public static GetGiftRegistryItemsResponse GetGiftRegistryItems(GetGiftRegistryItemsRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new GetGiftRegistryItemsResponse { GiftRegistryItems = db.GiftRegistryItems.Where(i => i.GiftRegistryId == request.GiftRegistryId).ToList() };
            }
        }

        public static UpdateGiftRegistryItemRequestedQuantityResponse UpdateGiftRegistryItem(UpdateGiftRegistryItemRequestedQuantityRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = db.GiftRegistryItems.Find(request.GiftRegistryItemId) ?? throw new RecordNotFoundException<GiftRegistryItem>();
                // Only the requested quantity changes, and the updated tracked entity is returned.
                item.QuantityRequested = request.QuantityRequested;
                db.SubmitChanges();
                return new UpdateGiftRegistryItemRequestedQuantityResponse { GiftRegistryItem = item };
            }
        }

        public static void AddNote(long selectedItemId, long giftRegistryItemId, string note)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Looks up an existing note by both ids, so the method acts as an upsert.
                var itemNote = db.GiftRegistryItemNotes.FirstOrDefault(n => n.SelectedItemId == selectedItemId && n.GiftRegistryItemId == giftRegistryItemId);
                if (itemNote == null)
                {
                    // A new note is added to the set, and the text is assigned below on both
                    // paths, so one SubmitChanges either inserts or updates.
                    itemNote = new GiftRegistryItemNote { SelectedItemId = selectedItemId, GiftRegistryItemId = giftRegistryItemId };
                    db.GiftRegistryItemNotes.Add(itemNote);
                }
                itemNote.Note = note;
                db.SubmitChanges();
            }
        }

        public static string GetNote(long selectedItemId, long giftRegistryItemId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Null when no note exists for the pair.
                return db.GiftRegistryItemNotes.Where(n => n.SelectedItemId == selectedItemId && n.GiftRegistryItemId == giftRegistryItemId).Select(n => n.Note).FirstOrDefault();
            }
        }

        public static GetOrdersByGiftRegistryItemResponse GetOrderByGiftRegistryItem(long giftRegistryItemId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Filters orders with Any rather than joining details, so an order with several
                // lines for the item appears once.
                var orders = db.Orders.Where(o => db.OrderDetails.Any(d => d.OrderId == o.OrderId && d.GiftRegistryItemId == giftRegistryItemId));
                return new GetOrdersByGiftRegistryItemResponse { Orders = orders.ToList() };
            }
        }
    }
}
