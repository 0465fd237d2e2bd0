/*
 * A recurring item entity, which records for a product line of a parent order when it next recurs
 * and under which recurring profile, plus a read of the orders created from a given parent.
 * OrderReadByParentId filters on Order.ParentOrderId and returns newest first. It fills payments,
 * list and status through WithNavigations from the orders file.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    public class RecurringItem
    {
        public long RecurringItemId { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public long ParentOrderId { get; set; }
        public long SelectedItemId { get; set; }
        public long ProductId { get; set; }
        public int Quantity { get; set; }
        public long RecurringProfileId { get; set; }
        public DateTime NextDate { get; set; }
        /// <summary>
        /// Not checked by the read below, which selects orders rather than recurring items.
        /// </summary>
        public bool IsCancelled { get; set; }
        public long? ShippingContactId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<RecurringItem> RecurringItems { get; set; }

        public IEnumerable<Order> OrderReadByParentId(long parentOrderId)
        {
            return WithNavigations(Orders.Where(o => o.ParentOrderId == parentOrderId).OrderByDescending(o => o.OrderId));
        }
    }
}
