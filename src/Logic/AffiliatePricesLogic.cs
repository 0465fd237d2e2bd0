/*
 * Adds, updates and reads an affiliate's price for a product in one currency. Add and Update first
 * resolve the currency through GetCurrency, which checks three things: that the product exists,
 * that the affiliate belongs to the product's shop, and that the shop has the currency code. Each
 * failed check throws its own exception. Read skips these checks and returns a null price when
 * nothing matches.
 */
namespace Telravex.Acs.Services.Logics
{
    using System;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.AffiliatePrices;
    using Telravex.Exceptions;

    public static class AffiliatePricesLogic
    {
        public static AddAffiliatePriceResponse Add(AddAffiliatePriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var currency = GetCurrency(db, request.AffiliateId, request.ProductId, request.CurrencyCode);
                // A second price for the same affiliate, product and currency is refused; Update
                // changes an existing one instead.
                if (db.AffiliatePrices.Any(p => p.AffiliateId == request.AffiliateId && p.ProductId == request.ProductId && p.CurrencyId == currency.Id))
                {
                    throw new InvalidOperationException("The affiliate already has a price for the product in that currency.");
                }
                db.AffiliatePrices.Add(new AffiliatePrice { AffiliateId = request.AffiliateId, ProductId = request.ProductId, CurrencyId = currency.Id, Price = request.Price });
                db.SubmitChanges();
                return new AddAffiliatePriceResponse();
            }
        }

        public static UpdateAffiliatePriceResponse Update(UpdateAffiliatePriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var currency = GetCurrency(db, request.AffiliateId, request.ProductId, request.CurrencyCode);
                // Update never creates a missing price; it throws instead.
                var price = db.AffiliatePrices.FirstOrDefault(p => p.AffiliateId == request.AffiliateId && p.ProductId == request.ProductId && p.CurrencyId == currency.Id) ?? throw new RecordNotFoundException<AffiliatePrice>();
                price.Price = request.Price;
                db.SubmitChanges();
                return new UpdateAffiliatePriceResponse();
            }
        }

        public static ReadAffiliatePriceResponse Read(ReadAffiliatePriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Matches the currency by code alone, without checking the product's shop or the
                // affiliate; the decimal? cast makes a missing price come back as null rather than
                // 0.
                return new ReadAffiliatePriceResponse
                {
                    Price = (from p in db.AffiliatePrices
                             join c in db.Currencies on p.CurrencyId equals c.Id
                             where p.AffiliateId == request.AffiliateId && p.ProductId == request.ProductId && c.Code == request.CurrencyCode
                             select (decimal?)p.Price).FirstOrDefault()
                };
            }
        }

        private static Currency GetCurrency(TelravexCommerceServerDataContext db, long affiliateId, long productId, string currencyCode)
        {
            // The order of checks decides which exception a caller sees: a missing product wins
            // over a missing affiliate, which wins over an unknown currency.
            var product = db.Products.Find(productId) ?? throw new ProductNotFoundException();
            if (!db.Affiliates.Any(a => a.AffiliateId == affiliateId && a.ShopId == product.ShopId))
            {
                throw new RecordNotFoundException<Affiliate>();
            }
            // Currencies belong to a shop, so the code is looked up within the product's shop.
            return db.Currencies.FirstOrDefault(c => c.ShopId == product.ShopId && c.Code == currencyCode) ?? throw new CurrencyNotFoundException();
        }
    }
}
