/*
 * Exercises the affiliate price service end to end against the test database. Rows are seeded with
 * TestDatabase.Add under shop ids 1120 and 1121, so the second shop supplies an affiliate and a
 * currency that do not belong to the first. The test checks add, read and update, then which
 * failures come back as typed faults and which as unexpected ones.
 */
using System;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.AffiliatePrices;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Detail = Telravex.Acs.Services.Messages.AffiliatePrices.AffiliatePricesFault.FaultDetail;

namespace Telravex.Acs.Tests
{
    public class AffiliatePriceServiceTests
    {
        private readonly AffiliatePriceService service = new AffiliatePriceService();

        private static void Fault(Detail detail, Action call)
        {
            // Checks both the fault type and the specific detail code it carries.
            Assert.Equal(detail, Assert.Throws<FaultException<AffiliatePricesFault>>(call).Detail.Detail);
        }

        [Fact]
        public void MaintainsAnAffiliatesPrices()
        {
            var productId = Add(new Product { ShopId = 1120, Sku = "P1120" }).ProductId;
            var affiliateId = Add(new Affiliate { ShopId = 1120, Code = "AP", Name = "Partner" }).AffiliateId;
            var foreign = Add(new Affiliate { ShopId = 1121, Code = "AP", Name = "Other shop" }).AffiliateId;
            Add(new Currency { ShopId = 1120, Code = "USD" });
            Add(new Currency { ShopId = 1121, Code = "EUR" });
            var read = new ReadAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "USD" };

            service.AddAffiliatePrice(new AddAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "USD", Price = 9 });
            Assert.Equal(9, service.ReadAffiliatePrice(read).Price);
            service.UpdateAffiliatePrice(new UpdateAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "USD", Price = 8 });
            Assert.Equal(8, service.ReadAffiliatePrice(read).Price);
            // A second add for the same affiliate, product and currency is not a typed fault; it
            // surfaces as UnexpectedFault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.AddAffiliatePrice(new AddAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "USD", Price = 7 }));
            // An affiliate from shop 1121 pricing shop 1120's product also ends in UnexpectedFault
            // rather than a typed detail.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.AddAffiliatePrice(new AddAffiliatePriceRequest { AffiliateId = foreign, ProductId = productId, CurrencyCode = "USD", Price = 7 }));

            Fault(Detail.ProductNotFound, () => service.AddAffiliatePrice(new AddAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = 991120, CurrencyCode = "USD", Price = 1 }));
            // EUR exists only in shop 1121, so the update reports CurrencyNotFound for the
            // affiliate's shop.
            Fault(Detail.CurrencyNotFound, () => service.UpdateAffiliatePrice(new UpdateAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "EUR", Price = 1 }));
            // A read with that currency gives a null Price instead of a fault.
            Assert.Null(service.ReadAffiliatePrice(new ReadAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId, CurrencyCode = "EUR" }).Price);
            // Leaving out CurrencyCode fails validation, and the error is keyed by the property
            // name.
            Assert.Contains("CurrencyCode", Assert.Throws<FaultException<ValidationFault>>(() => service.ReadAffiliatePrice(new ReadAffiliatePriceRequest { AffiliateId = affiliateId, ProductId = productId })).Detail.Errors.Keys);
        }
    }
}
