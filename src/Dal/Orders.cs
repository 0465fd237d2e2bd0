/*
 * Order, order line, shipment and payment profile entities, plus the queries that read orders.
 * Each order read first builds an Entity Framework query, then hands it to WithNavigations. That
 * method runs the query and fills the three unmapped properties of every order with separate
 * queries. OrderReadBySearch adds filters only for the criteria that were supplied. It counts the
 * matches before it sorts and pages them, so the caller gets the full total as well as a single
 * page.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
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
        public string ExternalId { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Set on orders created from another order; OrderReadByParentId in the recurring orders
        /// file selects on it.
        /// </summary>
        public long? ParentOrderId { get; set; }
        /// <summary>
        /// NotMapped keeps these three properties out of the schema; they stay null unless the
        /// order was loaded through WithNavigations.
        /// </summary>
        [NotMapped] public List<Payment> Payments { get; set; }
        [NotMapped] public SelectedList SelectedList { get; set; }
        [NotMapped] public OrderStatus OrderStatus { get; set; }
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
        public string Status { get; set; }
        public int AvailableDownloads { get; set; }
    }

    public class Shipment
    {
        public long ShipmentId { get; set; }
        public long OrderId { get; set; }
        public long? ShippingContactId { get; set; }
        public string TrackingNumber { get; set; }
    }

    public class PaymentProfile
    {
        public long PaymentProfileId { get; set; }
        public long ShopId { get; set; }
        public long CustomerId { get; set; }
        public long? BillingContactId { get; set; }
        public string CardHolderName { get; set; }
        public string CardType { get; set; }
        public string CardLastDigits { get; set; }
        /// <summary>
        /// IgnoreDataMember only keeps the property out of data contract serialization; without
        /// NotMapped it is still a database column.
        /// </summary>
        [IgnoreDataMember] public string CardNumber { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderDetail> OrderDetails { get; set; }
        public DbSet<Shipment> Shipments { get; set; }
        public DbSet<PaymentProfile> PaymentProfiles { get; set; }

        /// <summary>
        /// Yields a list of zero or one order with its payments, list and status filled in.
        /// </summary>
        public IEnumerable<Order> OrderReadById(long orderId)
        {
            return WithNavigations(Orders.Where(o => o.OrderId == orderId));
        }

        public IEnumerable<Order> OrderReadByCustomerId(long customerId, long shopId)
        {
            // A shopId of 0 turns off the shop filter, so the customer's orders from every shop
            // are returned, highest OrderId first.
            return WithNavigations(Orders.Where(o => o.CustomerId == customerId && (shopId == 0 || o.ShopId == shopId)).OrderByDescending(o => o.OrderId));
        }

        /// <summary>
        /// rowCount is passed by ref and receives the number of matches before paging. For example,
        /// with 45 matches, rowsPerPage 20 and pageNumber 3, rowCount becomes 45 and the list holds
        /// the last 5 orders.
        /// </summary>
        public IEnumerable<Order> OrderReadBySearch(long? orderId, long shopId, string billingLastName, string emailAddress, string trackingNumber, string orderStatusName,
            string productName, DateTime? dateFrom, DateTime? dateTo, string sortBy, string sortOrder, int pageNumber, int rowsPerPage, ref int? rowCount)
        {
            // A null orderId, dateFrom or dateTo drops only its own condition. The shop filter is
            // always applied, so unlike in OrderReadByCustomerId a shopId of 0 matches only rows
            // whose ShopId is 0. Both date bounds are inclusive.
            var orders = Orders.Where(o => o.ShopId == shopId && (orderId == null || o.OrderId == orderId)
                && (dateFrom == null || o.DateCreated >= dateFrom) && (dateTo == null || o.DateCreated <= dateTo));
            if (!string.IsNullOrEmpty(billingLastName) || !string.IsNullOrEmpty(emailAddress))
            {
                // Both criteria are tested against the billing contact only. The last name is a
                // prefix match through LIKE and the email is an exact match. When only one is
                // given, the clause for the other one is true.
                orders = orders.Where(o => Contacts.Any(c => c.ContactId == o.BillingContactId
                    && (string.IsNullOrEmpty(billingLastName) || EF.Functions.Like(c.LastName, billingLastName + "%"))
                    && (string.IsNullOrEmpty(emailAddress) || c.Email == emailAddress)));
            }
            if (!string.IsNullOrEmpty(trackingNumber))
            {
                // An order matches when the tracking number is stored on one of its shipments or
                // on any shipping label of those shipments.
                orders = orders.Where(o => Shipments.Any(s => s.OrderId == o.OrderId && (s.TrackingNumber == trackingNumber || ShippingLabels.Any(l => l.ShipmentId == s.ShipmentId && l.TrackingNumber == trackingNumber))));
            }
            if (!string.IsNullOrEmpty(orderStatusName))
            {
                orders = orders.Where(o => OrderStatuses.Any(s => s.OrderStatusId == o.OrderStatusId && s.StatusName == orderStatusName));
            }
            if (!string.IsNullOrEmpty(productName))
            {
                // Substring match on product names in every language, since LanguageLocalization
                // is not filtered. The order matches when any of its lines does.
                orders = orders.Where(o => OrderDetails.Any(d => d.OrderId == o.OrderId
                    && ProductTranslations.Any(t => t.ProductId == d.ProductId && EF.Functions.Like(t.Name, "%" + productName + "%"))));
            }
            // This runs a separate COUNT query after all filters but before sorting and paging, so
            // it reflects every match rather than the page size.
            rowCount = orders.Count();
            // Any sortOrder other than DESC in any letter case, including null, sorts ascending.
            var descending = string.Equals(sortOrder, "DESC", StringComparison.OrdinalIgnoreCase);
            // A null or unrecognised sortBy falls back to sorting by OrderId.
            switch (sortBy)
            {
                case "OrderDate":
                    orders = Sort(orders, o => o.DateCreated, descending);
                    break;
                case "OrderStatus":
                    orders = Sort(orders, o => o.OrderStatusId, descending);
                    break;
                default:
                    orders = Sort(orders, o => o.OrderId, descending);
                    break;
            }
            if (rowsPerPage > 0)
            {
                // pageNumber is 1-based and values below 1 are treated as page 1; a rowsPerPage of
                // 0 or less skips paging and returns every match.
                orders = orders.Skip((Math.Max(pageNumber, 1) - 1) * rowsPerPage).Take(rowsPerPage);
            }
            return WithNavigations(orders);
        }

        /// <summary>
        /// Returns the query without running it; enumerating it yields zero or one line.
        /// </summary>
        public IQueryable<OrderDetail> OrderDetailReadById(long orderDetailId)
        {
            return OrderDetails.Where(d => d.OrderDetailId == orderDetailId);
        }

        /// <summary>
        /// Generic over the key type so that date, status id and order id keys can share one helper
        /// and still be passed as translatable expressions.
        /// </summary>
        private static IQueryable<Order> Sort<TKey>(IQueryable<Order> orders, Expression<Func<Order, TKey>> key, bool descending)
        {
            return descending ? orders.OrderByDescending(key) : orders.OrderBy(key);
        }

        /// <summary>
        /// Runs the order query once, then three more queries per order. For 20 orders that makes 1
        /// + 60 round trips.
        /// </summary>
        private List<Order> WithNavigations(IQueryable<Order> orders)
        {
            var list = orders.ToList();
            foreach (var order in list)
            {
                // Include loads each payment's GenericPayment row in the same query; payments are
                // ordered by PaymentId.
                order.Payments = Payments.Include(p => p.GenericPayment).Where(p => p.OrderId == order.OrderId).OrderBy(p => p.PaymentId).ToList();
                // A null SelectedListId matches no list, so SelectedList stays null.
                order.SelectedList = SelectedLists.FirstOrDefault(l => l.SelectedListId == order.SelectedListId);
                order.OrderStatus = OrderStatuses.FirstOrDefault(s => s.OrderStatusId == order.OrderStatusId);
            }
            return list;
        }
    }
}
