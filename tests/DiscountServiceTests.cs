/*
 * Exercises DiscountService against the shared test database. Rows are seeded directly with
 * TestDatabase.Add, then read and changed through the service's request/response calls. Faults are
 * checked as FaultException with a typed detail. One test covers a department's discount and its
 * prices per currency. The other covers a shop's purchase discounts and the rule that a discount
 * referenced by an order line can no longer be updated or deleted. Each test uses its own shop
 * ids, so rows from the other test do not enter the counts it checks.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Discounts;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;

namespace Telravex.Acs.Tests
{
    public class DiscountServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets a fresh service
        /// object.
        /// </summary>
        private readonly DiscountService service = new DiscountService();

        [Fact]
        public void PricesADepartmentsDiscountPerCurrency()
        {
            // The discount belongs to department 1050, which the lookup below searches by.
            var discountId = Add(new Discount { ShopId = 1050, DepartmentId = 1050, Name = "Garden" }).DiscountId;
            var usd = Add(new Currency { ShopId = 1050, Code = "USD" }).Id;
            // This currency belongs to shop 1051, not to the discount's shop 1050, and is used
            // below for a price that must be refused.
            var foreign = Add(new Currency { ShopId = 1051, Code = "EUR" }).Id;
            Assert.Equal(discountId, service.GetDiscountByDepartmentId(new GetDiscountByDepartmentIdRequest { DepartmentId = 1050 }).Discount.DiscountId);
            // A request with no DepartmentId is rejected with a ValidationFault rather than
            // returning an empty result.
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetDiscountByDepartmentId(new GetDiscountByDepartmentIdRequest()));

            var priceId = service.CreateDiscountPrice(new CreateDiscountPriceRequest { DiscountId = discountId, CurrencyId = usd, Amount = 3 }).DiscountPriceId;
            service.UpdateDiscountPrice(new UpdateDiscountPriceRequest { DiscountPriceId = priceId, Amount = 4 });
            // The price is created at 3 and updated to 4. Exactly one price must come back, so the
            // update changes that row in place.
            Assert.Equal(4, Assert.Single(service.GetDiscountPrices(new GetDiscountPricesRequest { DiscountId = discountId }).DiscountPrices).Amount);

            // USD already has a price for this discount, and EUR belongs to another shop. Both
            // attempts must fail with the ServerError detail, not with a validation fault.
            foreach (var currency in new[] { usd, foreign })
            {
                var fault = Assert.Throws<FaultException<DiscountsFault>>(() => service.CreateDiscountPrice(new CreateDiscountPriceRequest { DiscountId = discountId, CurrencyId = currency, Amount = 1 }));
                Assert.Equal(DiscountsFault.FaultDetail.ServerError, fault.Detail.Detail);
            }
        }

        [Fact]
        public void MaintainsAShopsPurchaseDiscountsUntilOneIsInUse()
        {
            // This is a discount of shop 1052 tied to a customer. The single-row assertion below
            // shows ReadAllPurchaseDiscounts leaves it out.
            Add(new Discount { ShopId = 1052, CustomerId = 1, Name = "Customer's" });
            var id = service.CreatePurchaseDiscount(new CreatePurchaseDiscountRequest { ShopId = 1052, Discount = new Discount { Name = "Big order", Amount = 5 } }).DiscountId;
            // Created in shop 1053, so it must not appear in shop 1052's list.
            service.CreatePurchaseDiscount(new CreatePurchaseDiscountRequest { ShopId = 1053, Discount = new Discount { Name = "Elsewhere" } });
            // The discount is read back, its amount is changed from 5 to 7, and the whole object
            // is sent to UpdatePurchaseDiscount.
            var discount = service.GetPurchaseDiscountById(new GetPurchaseDiscountByIdRequest { DiscountId = id }).Discount;
            discount.Amount = 7;
            service.UpdatePurchaseDiscount(new UpdatePurchaseDiscountRequest { Discount = discount });
            Assert.Equal(7, Assert.Single(service.ReadAllPurchaseDiscounts(new ReadAllPurchaseDiscountsRequest { ShopId = 1052 }).Discounts).Amount);

            // No order line refers to this discount, so deleting it succeeds. A later lookup then
            // returns a null Discount instead of a fault.
            var unused = service.CreatePurchaseDiscount(new CreatePurchaseDiscountRequest { ShopId = 1052, Discount = new Discount { Name = "Once" } }).DiscountId;
            service.DeletePurchaseDiscount(new DeletePurchaseDiscountRequest { DiscountId = unused });
            Assert.Null(service.GetPurchaseDiscountById(new GetPurchaseDiscountByIdRequest { DiscountId = unused }).Discount);

            // Once an order line refers to the discount, both update and delete are refused with
            // DiscountInUse.
            Add(new OrderDetail { DiscountId = id });
            Assert.Equal(DiscountsFault.FaultDetail.DiscountInUse, Assert.Throws<FaultException<DiscountsFault>>(() => service.UpdatePurchaseDiscount(new UpdatePurchaseDiscountRequest { Discount = discount })).Detail.Detail);
            Assert.Equal(DiscountsFault.FaultDetail.DiscountInUse, Assert.Throws<FaultException<DiscountsFault>>(() => service.DeletePurchaseDiscount(new DeletePurchaseDiscountRequest { DiscountId = id })).Detail.Detail);
            // Single() also proves the deleted discount is gone and the discount in use remains.
            Assert.Equal(id, service.ReadAllPurchaseDiscounts(new ReadAllPurchaseDiscountsRequest { ShopId = 1052 }).Discounts.Single().DiscountId);
        }
    }
}
