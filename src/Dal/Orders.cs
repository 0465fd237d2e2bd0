namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class Order
    {
        public long OrderId { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public long? SelectedListId { get; set; }
        public long CurrencyId { get; set; }
        public long? BillingContactId { get; set; }
        public long? ShippingContactId { get; set; }
        public long OrderStatusId { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class OrderDetail
    {
        public long OrderDetailId { get; set; }
        public long OrderId { get; set; }
        public long? DiscountId { get; set; }
        public long ProductId { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public long? GiftRegistryItemId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderDetail> OrderDetails { get; set; }
    }
}
