/*
 * Pushes a shop's contacts, orders and products to external systems through ErpClient. Each public
 * Create method loads the entity by id within the shop and asks the subclass to map it into an
 * ErpRecord. It then hands the record to Send, which calls ErpClient under the system name. The
 * four subclasses differ in system name, record type and field names. Send does not throw for a
 * missing entity or an ErpException; it records a message in Error, which stays null after a
 * success, so callers read Error after each Create.
 */
namespace Telravex.Acs.Integration
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ErpSystems;
    using Telravex.Acs.Dal;

    public abstract class ErpIntegration
    {
        /// <summary>
        /// Every lookup filters on this shop, so an id from another shop is reported as not found.
        /// </summary>
        private readonly long shopId;
        private readonly string system;

        protected ErpIntegration(long shopId, string system)
        {
            this.shopId = shopId;
            this.system = system;
        }

        /// <summary>
        /// Holds only the outcome of the latest Create call.
        /// </summary>
        public string Error { get; private set; }

        public void CreateContact(long contactId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var contact = db.Contacts.FirstOrDefault(c => c.ContactId == contactId && c.ShopId == shopId);
                Send("Contact", contactId, contact == null ? null : ContactRecord(contact));
            }
        }

        public void CreateOrder(long orderId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var order = db.Orders.FirstOrDefault(o => o.OrderId == orderId && o.ShopId == shopId);
                var lines = db.OrderDetails.Where(d => d.OrderId == orderId).OrderBy(d => d.OrderDetailId).ToList();
                Send("Order", orderId, order == null ? null : OrderRecord(order, lines));
            }
        }

        public void CreateProduct(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = db.Products.FirstOrDefault(p => p.ProductId == productId && p.ShopId == shopId);
                // The first translation and the first price row by id are used; the decimal? cast
                // makes a missing price null instead of 0, and a missing name is null too.
                var name = db.ProductTranslations.Where(t => t.ProductId == productId).OrderBy(t => t.ProductTranslationId).Select(t => t.Name).FirstOrDefault();
                var price = db.ProductPrices.Where(p => p.ProductId == productId).OrderBy(p => p.ProductPriceId).Select(p => (decimal?)p.Price).FirstOrDefault();
                Send("Product", productId, product == null ? null : ProductRecord(product, name, price));
            }
        }

        protected abstract ErpRecord ContactRecord(Contact contact);

        protected abstract ErpRecord OrderRecord(Order order, List<OrderDetail> lines);

        /// <summary>
        /// In all four systems products are keyed by Sku, while contacts and orders use the numeric
        /// id.
        /// </summary>
        protected abstract ErpRecord ProductRecord(Product product, string name, decimal? price);

        protected static decimal Total(List<OrderDetail> lines)
        {
            return lines.Sum(l => l.Quantity * l.Price);
        }

        protected static string Lines(List<OrderDetail> lines)
        {
            // Invariant culture keeps a period as the decimal separator. Example: those two lines
            // for products 17 and 20 read "2 x 17 @ 5.00, 1 x 20 @ 3.50".
            return string.Join(", ", lines.Select(l => string.Format(CultureInfo.InvariantCulture, "{0} x {1} @ {2}", l.Quantity, l.ProductId, l.Price)));
        }

        private void Send(string kind, long id, ErpRecord record)
        {
            // Cleared first, so a success after a failure leaves no stale message.
            Error = null;
            if (record == null)
            {
                // Example: for Navision, order 42 of shop 7 gives "Navision: Order 42 of shop 7
                // not found."
                Error = string.Format("{0}: {1} {2} of shop {3} not found.", system, kind, id, shopId);
                return;
            }
            try
            {
                // A new client is made for each send; only ErpException is caught, and other
                // exceptions reach the caller.
                new ErpClient(system).Create(record);
            }
            catch (ErpException ex)
            {
                Error = ex.Message;
            }
        }
    }

    public class CrmIntegration : ErpIntegration
    {
        public CrmIntegration(long shopId) : base(shopId, "Crm") { }

        protected override ErpRecord ContactRecord(Contact c)
        {
            return new ErpRecord("contact") { { "contactid", c.ContactId }, { "firstname", c.FirstName }, { "lastname", c.LastName }, { "emailaddress1", c.Email } };
        }

        protected override ErpRecord OrderRecord(Order o, List<OrderDetail> lines)
        {
            return new ErpRecord("salesorder") { { "ordernumber", o.OrderId }, { "customerid", o.CustomerId }, { "totalamount", Total(lines) }, { "salesorderdetails", Lines(lines) } };
        }

        protected override ErpRecord ProductRecord(Product p, string name, decimal? price)
        {
            return new ErpRecord("product") { { "productnumber", p.Sku }, { "name", name }, { "price", price } };
        }
    }

    public class NavisionIntegration : ErpIntegration
    {
        public NavisionIntegration(long shopId) : base(shopId, "Navision") { }

        protected override ErpRecord ContactRecord(Contact c)
        {
            // Trim drops the joining space when a name part is missing; two null parts give an
            // empty string.
            return new ErpRecord("Customer") { { "No.", c.ContactId }, { "Name", (c.FirstName + " " + c.LastName).Trim() }, { "E-Mail", c.Email } };
        }

        protected override ErpRecord OrderRecord(Order o, List<OrderDetail> lines)
        {
            return new ErpRecord("Sales Header") { { "No.", o.OrderId }, { "Sell-to Customer No.", o.CustomerId }, { "Amount", Total(lines) }, { "Sales Lines", Lines(lines) } };
        }

        protected override ErpRecord ProductRecord(Product p, string name, decimal? price)
        {
            return new ErpRecord("Item") { { "No.", p.Sku }, { "Description", name }, { "Unit Price", price } };
        }
    }

    public class GpIntegration : ErpIntegration
    {
        public GpIntegration(long shopId) : base(shopId, "Gp") { }

        protected override ErpRecord ContactRecord(Contact c)
        {
            // GP sends the address and city where the other systems send an email.
            return new ErpRecord("RM00101") { { "CUSTNMBR", c.ContactId }, { "CUSTNAME", (c.FirstName + " " + c.LastName).Trim() }, { "ADDRESS1", c.Address1 }, { "CITY", c.City } };
        }

        protected override ErpRecord OrderRecord(Order o, List<OrderDetail> lines)
        {
            return new ErpRecord("SOP10100") { { "SOPNUMBE", o.OrderId }, { "CUSTNMBR", o.CustomerId }, { "DOCAMNT", Total(lines) }, { "SOP10200", Lines(lines) } };
        }

        protected override ErpRecord ProductRecord(Product p, string name, decimal? price)
        {
            return new ErpRecord("IV00101") { { "ITEMNMBR", p.Sku }, { "ITEMDESC", name }, { "LISTPRCE", price } };
        }
    }

    public class AxIntegration : ErpIntegration
    {
        public AxIntegration(long shopId) : base(shopId, "Ax") { }

        protected override ErpRecord ContactRecord(Contact c)
        {
            return new ErpRecord("CustTable") { { "AccountNum", c.ContactId }, { "Name", (c.FirstName + " " + c.LastName).Trim() }, { "Email", c.Email } };
        }

        protected override ErpRecord OrderRecord(Order o, List<OrderDetail> lines)
        {
            // Unlike the other three systems, the Ax order record has no total amount.
            return new ErpRecord("SalesTable") { { "SalesId", o.OrderId }, { "CustAccount", o.CustomerId }, { "SalesLine", Lines(lines) } };
        }

        protected override ErpRecord ProductRecord(Product p, string name, decimal? price)
        {
            return new ErpRecord("InventTable") { { "ItemId", p.Sku }, { "ItemName", name }, { "Price", price } };
        }
    }
}
