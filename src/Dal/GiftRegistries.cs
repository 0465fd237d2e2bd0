/*
 * Entity types for customer gift registries, the products requested in each and notes attached to
 * those items, registered as sets on the shared data context. Items point to their registry and
 * notes to their item through id fields, and OrderDetail.GiftRegistryItemId in the orders file
 * points back at registry items.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class GiftRegistry
    {
        public long GiftRegistryId { get; set; }
        public long CustomerId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Registrant { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class GiftRegistryItem
    {
        public long GiftRegistryItemId { get; set; }
        public long GiftRegistryId { get; set; }
        public long ProductId { get; set; }
        /// <summary>
        /// Null when the requested product has no specific variation.
        /// </summary>
        public long? ProductVariationId { get; set; }
        public int QuantityRequested { get; set; }
        /// <summary>
        /// Stored beside QuantityRequested; nothing here keeps it at or below that value.
        /// </summary>
        public int QuantityPurchased { get; set; }
    }

    public class GiftRegistryItemNote
    {
        public long GiftRegistryItemNoteId { get; set; }
        public long SelectedItemId { get; set; }
        public long GiftRegistryItemId { get; set; }
        public string Note { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<GiftRegistry> GiftRegistries { get; set; }
        public DbSet<GiftRegistryItem> GiftRegistryItems { get; set; }
        public DbSet<GiftRegistryItemNote> GiftRegistryItemNotes { get; set; }
    }
}
