/*
 * Keeps a product's base and sale price per currency, together with its per-tier prices in that
 * currency. Currencies are given by code and resolved within the product's shop by GetCurrency,
 * which also requires the product to exist. Add and Update write the base price, then hand the
 * tier list to WriteTieredPrices, and a single SubmitChanges saves both, so a rejected tier list
 * leaves the base price unsaved too.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.ProductPrices;
    using Telravex.Acs.Services.Messages.ProductPrices.Serialisable;
    using Telravex.Exceptions;
    using ProductPrice = Telravex.Acs.Dal.ProductPrice;

    public static class ProductPricesLogic
    {
        public static AddProductPriceResponse Add(AddProductPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws if the product is missing or if its shop has no currency with this code.
                var currency = GetCurrency(db, request.ProductId, request.CurrencyCode);
                // Keeps one base price for each product and currency.
                if (db.ProductPrices.Any(p => p.ProductId == request.ProductId && p.CurrencyId == currency.Id))
                {
                    throw new InvalidOperationException("The product already has a price in that currency.");
                }
                db.ProductPrices.Add(new ProductPrice { ProductId = request.ProductId, CurrencyId = currency.Id, Price = request.Price, SalePrice = request.SalePrice });
                WriteTieredPrices(db, request.ProductId, currency, request.TieredPrices);
                db.SubmitChanges();
                return new AddProductPriceResponse();
            }
        }

        public static UpdateProductPriceResponse Update(UpdateProductPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var currency = GetCurrency(db, request.ProductId, request.CurrencyCode);
                // An update needs an existing price row and does not create one.
                var price = db.ProductPrices.FirstOrDefault(p => p.ProductId == request.ProductId && p.CurrencyId == currency.Id) ?? throw new RecordNotFoundException<ProductPrice>();
                price.Price = request.Price;
                price.SalePrice = request.SalePrice;
                // A null list leaves the stored tier prices as they are.
                WriteTieredPrices(db, request.ProductId, currency, request.TieredPrices);
                db.SubmitChanges();
                return new UpdateProductPriceResponse();
            }
        }

        public static ReadProductPriceResponse Read(ReadProductPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new ReadProductPriceResponse
                {
                    ProductPrice = (from p in db.ProductPrices
                                    join c in db.Currencies on p.CurrencyId equals c.Id
                                    where p.ProductId == request.ProductId && c.Code == request.CurrencyCode
                                    select new Messages.ProductPrices.Serialisable.ProductPrice { ProductId = p.ProductId, CurrencyCode = c.Code, Price = p.Price, SalePrice = p.SalePrice }).FirstOrDefault()
                };
            }
        }

        public static GetTieredProductPricesResponse GetTieredPrices(GetTieredProductPricesRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new GetTieredProductPricesResponse
                {
                    TieredPrices = (from p in db.ProductTierPrices
                                    join c in db.Currencies on p.CurrencyId equals c.Id
                                    join t in db.PriceTiers on p.PriceTierId equals t.PriceTierId
                                    where p.ProductId == request.ProductId && c.Code == request.CurrencyCode
                                    orderby t.Name
                                    select new TieredPrice { PriceTierId = t.PriceTierId, Name = t.Name, Price = p.Price }).ToList()
                };
            }
        }

        private static Currency GetCurrency(TelravexCommerceServerDataContext db, long productId, string currencyCode)
        {
            var product = db.Products.Find(productId) ?? throw new ProductNotFoundException();
            // Codes are looked up within the product's shop, so the same code in another shop is
            // not used.
            return db.Currencies.FirstOrDefault(c => c.ShopId == product.ShopId && c.Code == currencyCode) ?? throw new CurrencyNotFoundException();
        }

        private static void WriteTieredPrices(TelravexCommerceServerDataContext db, long productId, Currency currency, List<TieredPrice> tieredPrices)
        {
            // Null means leave the tier prices alone, while an empty list clears them.
            if (tieredPrices == null)
            {
                return;
            }
            // Each entry is checked in memory with one query per entry; any tier that is missing
            // or belongs to another shop stops the write before anything is removed.
            if (tieredPrices.Any(p => !db.PriceTiers.Any(t => t.PriceTierId == p.PriceTierId && t.ShopId == currency.ShopId)))
            {
                throw new RecordNotFoundException<PriceTier>();
            }
            // Replaces rather than merges: with stored tiers A and B and a list holding only A,
            // the B price is removed and A gets the new price.
            db.ProductTierPrices.RemoveRange(db.ProductTierPrices.Where(p => p.ProductId == productId && p.CurrencyId == currency.Id));
            db.ProductTierPrices.AddRange(tieredPrices.Select(p => new ProductTierPrice { ProductId = productId, CurrencyId = currency.Id, PriceTierId = p.PriceTierId, Price = p.Price }));
        }
    }
}
