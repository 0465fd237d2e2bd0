/*
 * Tests adding, reading and updating a product's price in a currency along with its tiered prices.
 * It also checks the faults for unknown products, unknown currencies, tiers from another shop and
 * missing fields. Fault checks both the fault type and its detail code, and Tiers builds a
 * one-entry tier list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ProductPrices;
using Telravex.Acs.Services.Messages.ProductPrices.Serialisable;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Detail = Telravex.Acs.Services.Messages.ProductPrices.ProductPricesFault.FaultDetail;

namespace Telravex.Acs.Tests
{
    public class ProductPriceServiceTests
    {
        private readonly ProductPriceService service = new ProductPriceService();

        private static void Fault(Detail detail, Action call)
        {
            Assert.Equal(detail, Assert.Throws<FaultException<ProductPricesFault>>(call).Detail.Detail);
        }

        private static List<TieredPrice> Tiers(long tierId, decimal price)
        {
            return new List<TieredPrice> { new TieredPrice { PriceTierId = tierId, Price = price } };
        }

        [Fact]
        public void MaintainsAProductsPricesAndTiers()
        {
            // The product, the USD currency and the Gold tier belong to shop 850. The EUR currency
            // and the Other tier belong to shop 851, so this product cannot use them.
            var productId = Add(new Product { ShopId = 850, Sku = "P850" }).ProductId;
            Add(new Currency { ShopId = 850, Code = "USD" });
            Add(new Currency { ShopId = 851, Code = "EUR" });
            var gold = Add(new PriceTier { ShopId = 850, Name = "Gold" }).PriceTierId;
            var foreign = Add(new PriceTier { ShopId = 851, Name = "Other" }).PriceTierId;

            // Adding sets the USD price to 10 and Gold's tier price to 8.
            service.AddProductPrice(new AddProductPriceRequest { ProductId = productId, CurrencyCode = "USD", Price = 10, TieredPrices = Tiers(gold, 8) });
            Assert.Equal(10, service.ReadProductPrice(new ReadProductPriceRequest { ProductId = productId, CurrencyCode = "USD" }).ProductPrice.Price);
            // A second price for the same product and currency is refused with UnexpectedFault, so
            // changes must go through UpdateProductPrice.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.AddProductPrice(new AddProductPriceRequest { ProductId = productId, CurrencyCode = "USD", Price = 9 }));

            // The update replaces the price, sets a sale price and changes Gold's tier price from
            // 8 to 7.
            service.UpdateProductPrice(new UpdateProductPriceRequest { ProductId = productId, CurrencyCode = "USD", Price = 12, SalePrice = 11, TieredPrices = Tiers(gold, 7) });
            var price = service.ReadProductPrice(new ReadProductPriceRequest { ProductId = productId, CurrencyCode = "USD" }).ProductPrice;
            Assert.Equal(new decimal?[] { 12, 11 }, new[] { price.Price, price.SalePrice });
            var tier = Assert.Single(service.GetTieredProductPrices(new GetTieredProductPricesRequest { ProductId = productId, CurrencyCode = "USD" }).TieredPrices);
            Assert.Equal(("Gold", 7m), (tier.Name, tier.Price));
            // A tier from another shop makes the update fault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.UpdateProductPrice(new UpdateProductPriceRequest { ProductId = productId, CurrencyCode = "USD", Price = 1, TieredPrices = Tiers(foreign, 1) }));

            Fault(Detail.ProductNotFound, () => service.AddProductPrice(new AddProductPriceRequest { ProductId = 999850, CurrencyCode = "USD", Price = 1 }));
            // EUR exists only for shop 851, so it counts as not found for this shop 850 product.
            Fault(Detail.CurrencyNotFound, () => service.UpdateProductPrice(new UpdateProductPriceRequest { ProductId = productId, CurrencyCode = "EUR", Price = 1 }));
            // Leaving out CurrencyCode gives a validation fault whose error keys name that field.
            Assert.Contains("CurrencyCode", Assert.Throws<FaultException<ValidationFault>>(() => service.ReadProductPrice(new ReadProductPriceRequest { ProductId = productId })).Detail.Errors.Keys);
        }
    }
}
