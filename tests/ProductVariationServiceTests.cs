/*
 * Drives the product variation service, covering creation with translations and currency prices,
 * reads by id, by type name and by product, updates, deletion, and the fault details returned for
 * each failure. Item makes sure the shop has a USD currency row and builds a variation DTO named
 * after its type name. Create returns the new id, and Fault checks the detail carried by a
 * ProductVariationsFault. Shops 750 and 751 keep the two tests' variations apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Price = Telravex.Acs.Dto.ProductVariationPrices.ProductVariationPrice;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ProductVariations;
using Xunit;
using Detail = Telravex.Acs.Services.Messages.ProductVariations.ProductVariationsFault.FaultDetail;
using VariationDto = Telravex.Acs.Dto.ProductVariations;

namespace Telravex.Acs.Tests
{
    public class ProductVariationServiceTests
    {
        private readonly ProductVariationService service = new ProductVariationService();

        /// <summary>
        /// Inserts the USD currency row only if the shop has no currency yet, so repeated calls for
        /// one shop add it once. The returned variation has one en-US translation whose Name equals
        /// the type name, a Sku of "V-" plus the type name and one USD price. For example,
        /// Item(751, 7511, "Small", 5) gives Sku "V-Small" and price 5 USD.
        /// </summary>
        private static VariationDto.ProductVariation Item(long shopId, long productId, string typeName, decimal price)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                if (!db.Currencies.Any(c => c.ShopId == shopId))
                {
                    db.Currencies.Add(new Currency { ShopId = shopId, Code = "USD" });
                    db.SubmitChanges();
                }
            }
            return new VariationDto.ProductVariation
            {
                ShopId = shopId, ProductId = productId, TypeName = typeName, Sku = "V-" + typeName,
                Translations = new List<VariationDto.ProductVariationTranslation> { new VariationDto.ProductVariationTranslation { LanguageLocalization = "en-US", Name = typeName } },
                Prices = new List<Price> { new Price { CurrencyCode = "USD", Price = price } }
            };
        }

        private long Create(VariationDto.ProductVariation variation)
        {
            return service.CreateProductVariation(new CreateProductVariationRequest { ProductVariation = variation }).ProductVariationId;
        }

        private static void Fault(Detail detail, Action call)
        {
            // Fails unless the call throws a ProductVariationsFault whose detail matches the
            // expected value.
            Assert.Equal(detail, Assert.Throws<FaultException<ProductVariationsFault>>(call).Detail.Detail);
        }

        [Fact]
        public void MaintainsAVariation()
        {
            var variation = Item(750, 7501, "Small", 5);
            // Adds a second translation so the read below can show that the name is picked by the
            // requested language.
            variation.Translations.Add(new VariationDto.ProductVariationTranslation { LanguageLocalization = "de-DE", Name = "Klein" });
            variation.Id = Create(variation);
            var read = service.GetProductVariation(new GetProductVariationRequest { ProductVariationId = variation.Id, ShopId = 750, LanguageLocalization = "de-DE" }).ProductVariation;
            // Asking for de-DE returns the German name, and the price comes back under the
            // currency code.
            Assert.Equal(("Klein", "USD", 5m), (read.Name, read.Prices.Single().CurrencyCode, read.Prices.Single().Price));

            // Only the type name and the price change, and the translations stay the same.
            variation.TypeName = "Large";
            variation.Prices[0].Price = 7;
            service.UpdateProductVariation(new UpdateProductVariationRequest { ProductVariation = variation });
            Assert.Equal(variation.Id, service.GetProductVariationByTypeName(new GetProductVariationByTypeNameRequest { ProductId = 7501, VariationTypeName = "Large" }).ProductVariationId);
            read = service.GetProductVariationNew(new NewGetProductVariationsRequest { ProductId = 7501, VariationId = variation.Id, ShopId = 750, LanguageLocalization = "en-US" }).ProductVariation;
            // The type name follows the update, but the en-US name is still "Small" because
            // renaming the type leaves the translation as it was.
            Assert.Equal(("Large", "Small", 7m), (read.TypeName, read.Name, read.Prices.Single().Price));

            service.DeleteProductVariation(new DeleteProductVariationRequest { ProductVariationId = variation.Id });
            // A second delete of the same id is reported as not found.
            Fault(Detail.ProductVariationNotFound, () => service.DeleteProductVariation(new DeleteProductVariationRequest { ProductVariationId = variation.Id }));
            Fault(Detail.ProductVariationNotFound, () => service.GetProductVariationByTypeName(new GetProductVariationByTypeNameRequest { ProductId = 7501, VariationTypeName = "Large" }));
            // A variation with no type name, translations or prices fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => Create(new VariationDto.ProductVariation { ShopId = 750, ProductId = 7501 }));
        }

        [Fact]
        public void RefusesDuplicatesUnknownCurrenciesAndForeignReads()
        {
            var small = Create(Item(751, 7511, "Small", 5));
            var large = Item(751, 7511, "Large", 6);
            large.Id = Create(large);
            // A second "Small" under the same product is refused even though its price differs.
            Fault(Detail.ProductVariationAlreadyExists, () => Create(Item(751, 7511, "Small", 1)));
            large.TypeName = "Small";
            // An update that renames a variation to a type name already used under the product is
            // refused the same way.
            Fault(Detail.ProductVariationAlreadyExists, () => service.UpdateProductVariation(new UpdateProductVariationRequest { ProductVariation = large }));
            // Restores the name so the currency code is the only cause of the next fault.
            large.TypeName = "Large";
            large.Prices[0].CurrencyCode = "EUR";
            // EUR has no currency row in shop 751, so the price's currency lookup fails.
            Fault(Detail.LookupFailure, () => service.UpdateProductVariation(new UpdateProductVariationRequest { ProductVariation = large }));
            var medium = Item(751, 7511, "Medium", 1);
            medium.Prices[0].CurrencyCode = "GBP";
            Fault(Detail.LookupFailure, () => Create(medium));

            // The id exists but belongs to shop 751, so reading it under shop 752 is not found.
            Fault(Detail.ProductVariationNotFound, () => service.GetProductVariation(new GetProductVariationRequest { ProductVariationId = small, ShopId = 752 }));
            // A matching shop but the wrong product id is also not found.
            Fault(Detail.ProductVariationNotFound, () => service.GetProductVariationNew(new NewGetProductVariationsRequest { ProductId = 7512, VariationId = small, ShopId = 751 }));
            // Large still reads at price 6, showing the updates that faulted above left the stored
            // variation unchanged.
            Assert.Equal(6m, service.GetProductVariation(new GetProductVariationRequest { ProductVariationId = large.Id, ShopId = 751 }).ProductVariation.Prices.Single().Price);
        }
    }
}
