/*
 * Selected lists are named collections of chosen products that belong to a customer or a session,
 * and ListType tells the kinds apart. Selected items are the lines of a list; they can nest under
 * another item through ParentSelectedItemId and can carry a recurring profile. Orders refer to a
 * list through SelectedListId, and WithNavigations loads it.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class SelectedList
    {
        /// <summary>
        /// The ListType value that marks a list as a shopping cart.
        /// </summary>
        public const string ShoppingCart = "ShoppingCart";

        public long SelectedListId { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// An affiliate id stored on the list itself, separate from the SelectedListAffiliate link
        /// rows below.
        /// </summary>
        public long? AffiliateId { get; set; }
        public string ListType { get; set; }
        public string Name { get; set; }
        public DateTime? DateCreated { get; set; }
    }

    public class SelectedItem
    {
        public long SelectedItemId { get; set; }
        public long SelectedListId { get; set; }
        public long ProductId { get; set; }
        public long? ProductVariationId { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Null for a top-level line; otherwise the SelectedItemId of the line it belongs to.
        /// </summary>
        public long? ParentSelectedItemId { get; set; }
        public long? RecurringProfileId { get; set; }
    }

    public class SelectedListAffiliate
    {
        public long SelectedListAffiliateId { get; set; }
        public long SelectedListId { get; set; }
        public long AffiliateId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<SelectedList> SelectedLists { get; set; }
        public DbSet<SelectedItem> SelectedItems { get; set; }
        public DbSet<SelectedListAffiliate> SelectedListAffiliates { get; set; }
    }
}
