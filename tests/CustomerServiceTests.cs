/*
 * Tests CustomerService: customers with their user accounts, the mapping of error codes to
 * CustomersFault messages, paged search, and customer discounts that lock once an order uses them.
 * AddShop seeds a shop and a role directly, and the service then creates customers in it.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Customers;
using Telravex.Acs.Services.Messages.Discounts;
using Xunit;
using CustomerDto = Telravex.Acs.Dto.Customers.Customer;

namespace Telravex.Acs.Tests
{
    public class CustomerServiceTests
    {
        private readonly CustomerService service = new CustomerService();

        /// <summary>
        /// Each shop gets a role named "Buyer" plus the shop id, so role names differ between tests
        /// and Create can pass a role that exists.
        /// </summary>
        private static void AddShop(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Shops.Add(new Shop { ShopId = shopId, Name = "Shop " + shopId });
                db.Roles.Add(new Role { Name = "Buyer" + shopId });
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Every customer gets the same password and first name, and an email built from its user
        /// name. The role stays null unless one is given.
        /// </summary>
        private long Create(long shopId, string userName, string lastName, string role = null)
        {
            return service.CreateCustomer(new CreateCustomerRequest { Customer = new CustomerDto { ShopId = shopId, UserName = userName, Password = "secret", Role = role, FirstName = "Ann", LastName = lastName, Email = userName + "@example.com" } }).CustomerId;
        }

        [Fact]
        public void MaintainsACustomerWithItsUser()
        {
            AddShop(200);
            var id = Create(200, "ann200", "Lee", "Buyer200");
            var customer = service.GetCustomerById(new GetCustomerByIdRequest { CustomerId = id }).Customer;
            Assert.Equal("ann200", customer.UserName);

            customer.LastName = "Park";
            service.UpdateCustomer(new UpdateCustomerRequest { Customer = customer });
            Assert.Equal("Park", service.GetCustomerById(new GetCustomerByIdRequest { CustomerId = id }).Customer.LastName);
            Create(200, "bob200", "Stone");
            customer.UserName = "bob200";
            // Giving Ann the user name bob200 already holds raises UnexpectedFault. The search
            // below still finds one bob200, so the change was not stored.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.UpdateCustomer(new UpdateCustomerRequest { Customer = customer }));
            Assert.Single(service.GetCustomersBySearch(new GetCustomersBySearchRequest { ShopId = 200, SearchTerm = "bob200" }).Customers);

            service.DeleteCustomer(new DeleteCustomerRequest { CustomerId = id });
            var fault = Assert.Throws<FaultException<CustomersFault>>(() => service.DeleteCustomer(new DeleteCustomerRequest { CustomerId = id }));
            // Deleting the same customer a second time faults with the "CustomerNotFound" message.
            Assert.Equal("CustomerNotFound", fault.Message);
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateCustomer(new CreateCustomerRequest { Customer = new CustomerDto { ShopId = 200 } }));
        }

        [Fact]
        public void CreateMapsTheLogicsErrorCodes()
        {
            AddShop(201);
            Create(201, "bob201", "Stone");
            // Shop 299 is never added, which gives "ShopNotFound". A repeated user name in the
            // same shop gives "DuplicateUsername", and an unknown role gives "InvalidRole".
            Assert.Equal("ShopNotFound", Assert.Throws<FaultException<CustomersFault>>(() => Create(299, "x", "y")).Message);
            Assert.Equal("DuplicateUsername", Assert.Throws<FaultException<CustomersFault>>(() => Create(201, "bob201", "y")).Message);
            Assert.Equal("InvalidRole", Assert.Throws<FaultException<CustomersFault>>(() => Create(201, "cy201", "y", "NoSuchRole")).Message);
        }

        [Fact]
        public void SearchesAShopsCustomersWithPaging()
        {
            AddShop(202);
            Create(202, "a202", "Adams");
            Create(202, "b202", "Baker");
            Create(202, "c202", "Clark");

            // The term "202" matches all three user names. With 2 rows per page, page 2 holds only
            // the third match.
            var response = service.GetCustomersBySearch(new GetCustomersBySearchRequest { ShopId = 202, SearchTerm = "202", PageNumber = 2, RowsPerPage = 2 });

            // TotalRowCount counts every match, 3, not just the single row on the returned page.
            Assert.Equal(3, response.TotalRowCount);
            Assert.Equal("Clark", Assert.Single(response.Customers).LastName);
        }

        [Fact]
        public void MaintainsACustomersDiscountsUntilOneIsInUse()
        {
            // No customer with id 250 is created by this test. The discount is tied to that id
            // only through the request.
            var id = service.CreateCustomerDiscount(new CreateCustomerDiscountRequest { CustomerId = 250, Discount = new Discount { ShopId = 203, Name = "Loyal", Amount = 5 } }).DiscountId;
            var discount = service.GetCustomerDiscountById(new GetCustomerDiscountByIdRequest { DiscountId = id }).Discount;
            discount.Amount = 7;
            service.UpdateCustomerDiscount(new UpdateCustomerDiscountRequest { CustomerId = 250, Discount = discount });
            Assert.Equal(7, service.GetAllCustomerDiscounts(new GetAllCustomerDiscountsRequest { CustomerId = 250 }).Discounts.Single().Amount);

            using (var db = new TelravexCommerceServerDataContext())
            {
                // An order detail that references the discount makes it in use. After this, both
                // update and delete raise DiscountsFault.
                db.OrderDetails.Add(new OrderDetail { DiscountId = id });
                db.SubmitChanges();
            }
            Assert.Throws<FaultException<DiscountsFault>>(() => service.UpdateCustomerDiscount(new UpdateCustomerDiscountRequest { CustomerId = 250, Discount = discount }));
            Assert.Throws<FaultException<DiscountsFault>>(() => service.DeleteCustomerDiscount(new DeleteCustomerDiscountRequest { DiscountId = id }));

            var unused = service.CreateCustomerDiscount(new CreateCustomerDiscountRequest { CustomerId = 250, Discount = new Discount { ShopId = 203, Name = "Once" } }).DiscountId;
            // A discount no order uses can still be deleted, leaving only the one in use for
            // customer 250.
            service.DeleteCustomerDiscount(new DeleteCustomerDiscountRequest { DiscountId = unused });
            Assert.Equal(id, service.GetAllCustomerDiscounts(new GetAllCustomerDiscountsRequest { CustomerId = 250 }).Discounts.Single().DiscountId);
        }
    }
}
