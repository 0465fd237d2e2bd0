/*
 * One recurring purchase: a product and quantity tied to a parent order and a recurring profile,
 * with its next date and a cancelled flag.
 */
namespace Telravex.Acs.Dto.Carts
{
    using System;

    public class RecurringItem
    {
        public long Id { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public long ParentOrderId { get; set; }
        public long ProductId { get; set; }
        public int Quantity { get; set; }
        public long RecurringProfileId { get; set; }
        public DateTime NextDate { get; set; }
        public bool IsCancelled { get; set; }
        public long? ShippingContactId { get; set; }
    }
}
