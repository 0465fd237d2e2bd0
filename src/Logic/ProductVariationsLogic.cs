/*
 * Maintains product variations: a type name and SKU per product, with translated names and
 * per-currency prices. Create and update both go through Write. Write requires the type name to be
 * unique within its product, resolves currency codes to the shop's currency ids, and replaces
 * prices and translations only when they are supplied. Reads go through Read, which takes a filter
 * expression and projects one variation, choosing its name for the requested language. Delete
 * removes the dependent translations and prices before the variation row.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.ProductVariations;
    using Telravex.Exceptions;
    using Dto = Telravex.Acs.Dto.ProductVariations;
    using PriceDto = Telravex.Acs.Dto.ProductVariationPrices.ProductVariationPrice;

    public static class ProductVariationsLogic
    {
        public static CreateProductVariationResponse CreateProductVariation(Dto.ProductVariation dto)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var variation = new ProductVariation();
                db.ProductVariations.Add(variation);
                Write(db, variation, dto);
                // Write has already saved the variation, so its id is read from the stored row.
                return new CreateProductVariationResponse { ProductVariationId = variation.ProductVariationId };
            }
        }

        public static UpdateProductVariationResponse UpdateProductVariation(Dto.ProductVariation dto)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                Write(db, db.ProductVariations.Find(dto.Id) ?? throw new ProductVariationNotFoundException(), dto);
                return new UpdateProductVariationResponse();
            }
        }

        public static void DeleteProductVariation(long productVariationId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var variation = db.ProductVariations.Find(productVariationId) ?? throw new ProductVariationNotFoundException();
                // ExecuteDelete runs in the database immediately. Translations and prices are gone
                // before SubmitChanges removes the variation itself.
                db.ProductVariationTranslations.Where(t => t.ProductVariationId == productVariationId).ExecuteDelete();
                db.ProductVariationPrices.Where(p => p.ProductVariationId == productVariationId).ExecuteDelete();
                db.ProductVariations.Remove(variation);
                db.SubmitChanges();
            }
        }

        public static GetProductVariationResponse GetProductVariation(long productVariationId, long shopId, string languageLocalization)
        {
            // Scoped to the shop, so a variation id belonging to another shop reports not found.
            return new GetProductVariationResponse { ProductVariation = Read(v => v.ProductVariationId == productVariationId && v.ShopId == shopId, languageLocalization) };
        }

        public static NewGetProductVariationResponse GetProductVariationNew(long productId, long variationId, long shopId, string languageLocalization)
        {
            // Also requires that the variation belongs to productId.
            return new NewGetProductVariationResponse { ProductVariation = Read(v => v.ProductVariationId == variationId && v.ProductId == productId && v.ShopId == shopId, languageLocalization) };
        }

        public static GetProductVariationByTypeNameResponse GetProductVariationByTypeName(string variationTypeName, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The cast to long? makes "no match" come back as null instead of 0, and the null
                // then throws.
                var id = db.ProductVariations.Where(v => v.ProductId == productId && v.TypeName == variationTypeName).Select(v => (long?)v.ProductVariationId).FirstOrDefault();
                return new GetProductVariationByTypeNameResponse { ProductVariationId = id ?? throw new ProductVariationNotFoundException() };
            }
        }

        private static void Write(TelravexCommerceServerDataContext db, ProductVariation variation, Dto.ProductVariation dto)
        {
            // The row being written is excluded, so an update that keeps its own type name passes.
            if (db.ProductVariations.Any(v => v.ProductId == dto.ProductId && v.TypeName == dto.TypeName && v.ProductVariationId != variation.ProductVariationId))
            {
                throw new ProductVariationAlreadyExistsException();
            }
            // ToList resolves every currency code now, within dto.ShopId. An unknown code
            // therefore throws before the variation is touched. A null Prices leaves the stored
            // prices as they are.
            var prices = dto.Prices?.Select(p => new ProductVariationPrice
            {
                CurrencyId = db.Currencies.Where(c => c.ShopId == dto.ShopId && c.Code == p.CurrencyCode).Select(c => (long?)c.Id).FirstOrDefault()
                    ?? throw new LookupValueDoesNotExistException<Currency>(p.CurrencyCode),
                Price = p.Price
            }).ToList();
            variation.ShopId = dto.ShopId;
            variation.ProductId = dto.ProductId;
            variation.TypeName = dto.TypeName;
            variation.Sku = dto.Sku;
            // The variation is saved before its dependents, so ProductVariationId is read only
            // after the row has been stored.
            db.SubmitChanges();
            if (prices != null)
            {
                prices.ForEach(p => p.ProductVariationId = variation.ProductVariationId);
                // A non-null list replaces all prices, and an empty list removes them.
                db.ProductVariationPrices.RemoveRange(db.ProductVariationPrices.Where(p => p.ProductVariationId == variation.ProductVariationId));
                db.ProductVariationPrices.AddRange(prices);
            }
            // Translations follow the same rule: null leaves them unchanged, and any list replaces
            // them all.
            if (dto.Translations != null)
            {
                db.ProductVariationTranslations.RemoveRange(db.ProductVariationTranslations.Where(t => t.ProductVariationId == variation.ProductVariationId));
                db.ProductVariationTranslations.AddRange(dto.Translations.Select(t => new ProductVariationTranslation { ProductVariationId = variation.ProductVariationId, LanguageLocalization = t.LanguageLocalization, Name = t.Name }));
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// For Name, translations are sorted so that one in the requested language ranks 0 and
        /// comes first. Otherwise another translation's name is used, or null if there are none.
        /// Example: "Red" (en-GB) and "Rouge" (fr-FR); asking for fr-FR gives "Rouge", while de-DE
        /// gives whichever one the database returns first. Prices are joined to currencies so they
        /// report codes, not ids.
        /// </summary>
        private static Dto.ProductVariation Read(Expression<Func<ProductVariation, bool>> filter, string languageLocalization)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.ProductVariations.Where(filter).Select(v => new Dto.ProductVariation
                {
                    Id = v.ProductVariationId,
                    ShopId = v.ShopId,
                    ProductId = v.ProductId,
                    TypeName = v.TypeName,
                    Sku = v.Sku,
                    Name = db.ProductVariationTranslations.Where(t => t.ProductVariationId == v.ProductVariationId).OrderBy(t => t.LanguageLocalization == languageLocalization ? 0 : 1).Select(t => t.Name).FirstOrDefault(),
                    Translations = db.ProductVariationTranslations.Where(t => t.ProductVariationId == v.ProductVariationId)
                        .Select(t => new Dto.ProductVariationTranslation { LanguageLocalization = t.LanguageLocalization, Name = t.Name }).ToList(),
                    Prices = (from p in db.ProductVariationPrices
                              join c in db.Currencies on p.CurrencyId equals c.Id
                              where p.ProductVariationId == v.ProductVariationId
                              select new PriceDto { CurrencyCode = c.Code, Price = p.Price }).ToList()
                }).FirstOrDefault() ?? throw new ProductVariationNotFoundException();
            }
        }
    }
}
