/*
 * Reads and writes discounts and their per-currency prices, and each public method opens its own
 * data context and disposes it before returning, so results are materialised inside the using
 * block. IsDiscountInUse is the guard shared by SaveDiscount and UpdatePurchaseDiscount: once any
 * order detail references a discount, both refuse to change it and throw a FaultException.
 * CreatePurchaseDiscount normalises a discount and passes it to SaveDiscount, while
 * UpdatePurchaseDiscount copies chosen fields onto the stored row. RemovePurchaseDiscount deletes
 * a discount's prices before the discount itself.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Discounts;
    using Telravex.Exceptions;

    public static class DiscountsLogic
    {
        /// <summary>
        /// True as soon as one order detail row carries this discount id, so a zero or unknown id
        /// gives false.
        /// </summary>
        public static bool IsDiscountInUse(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.OrderDetails.Any(d => d.DiscountId == discountId);
            }
        }

        public static GetDiscountByDepartmentIdResponse GetDiscountByDepartmentId(GetDiscountByDepartmentIdRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Null when the department has no discount; with several matches the query sets no
                // order, so which one comes back is not fixed.
                return new GetDiscountByDepartmentIdResponse { Discount = db.Discounts.FirstOrDefault(d => d.DepartmentId == request.DepartmentId) };
            }
        }

        public static CreateDiscountPriceResponse CreateDiscountPrice(CreateDiscountPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The discount is loaded first because its ShopId decides which currencies are
                // allowed.
                var discount = db.Discounts.Find(request.DiscountId) ?? throw new RecordNotFoundException<Discount>();
                // A currency id that exists but belongs to another shop fails the same way as an
                // unknown one.
                if (!db.Currencies.Any(c => c.Id == request.CurrencyId && c.ShopId == discount.ShopId))
                {
                    throw new CurrencyNotFoundException();
                }
                // Keeps at most one price for each discount and currency pair.
                if (db.DiscountPrices.Any(p => p.DiscountId == request.DiscountId && p.CurrencyId == request.CurrencyId))
                {
                    throw new InvalidOperationException("The discount already has a price in that currency.");
                }
                var price = new DiscountPrice { DiscountId = request.DiscountId, CurrencyId = request.CurrencyId, Amount = request.Amount };
                db.DiscountPrices.Add(price);
                db.SubmitChanges();
                // The id is read after the save, so the caller gets the id stored for the new row.
                return new CreateDiscountPriceResponse { DiscountPriceId = price.DiscountPriceId };
            }
        }

        public static UpdateDiscountPriceResponse UpdateDiscountPrice(UpdateDiscountPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var price = db.DiscountPrices.Find(request.DiscountPriceId) ?? throw new RecordNotFoundException<DiscountPrice>();
                // Only the amount changes; the discount and currency of the price stay fixed.
                price.Amount = request.Amount;
                db.SubmitChanges();
                return new UpdateDiscountPriceResponse();
            }
        }

        public static GetDiscountPricesResponse GetDiscountPricesByDiscountId(GetDiscountPricesRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new GetDiscountPricesResponse { DiscountPrices = db.DiscountPrices.Where(p => p.DiscountId == request.DiscountId).ToList() };
            }
        }

        public static List<Discount> GetPurchaseDiscounts(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // ToList runs the query before the context is disposed, because a deferred query
                // would later be enumerated against a disposed context.
                return db.Discounts.Where(d => d.ShopId == shopId && d.IsPurchaseDiscount).OrderBy(d => d.Name).ToList();
            }
        }

        public static long CreatePurchaseDiscount(Discount discount, long shopId)
        {
            // Zeroing the id makes SaveDiscount skip the in-use check, and the shop and purchase
            // flag are forced whatever the caller sent.
            discount.DiscountId = 0;
            discount.ShopId = shopId;
            discount.IsPurchaseDiscount = true;
            return SaveDiscount(discount);
        }

        public static long SaveDiscount(Discount discount)
        {
            // Id 0 means a discount not yet stored, which no order detail can reference.
            if (discount.DiscountId != 0 && IsDiscountInUse(discount.DiscountId))
            {
                throw new FaultException("DiscountInUse");
            }
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Update attaches the whole object, so every property the caller sent is written,
                // unlike UpdatePurchaseDiscount, which copies six fields.
                db.Discounts.Update(discount);
                db.SubmitChanges();
                return discount.DiscountId;
            }
        }

        public static long UpdatePurchaseDiscount(Discount discount)
        {
            // Runs before the lookup, so an id used by any order fails with the fault even if it
            // is not a purchase discount.
            if (IsDiscountInUse(discount.DiscountId))
            {
                throw new FaultException("DiscountInUse");
            }
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Filters on IsPurchaseDiscount, so an existing discount that is not a purchase
                // discount is reported as not found.
                var entity = db.Discounts.FirstOrDefault(d => d.DiscountId == discount.DiscountId && d.IsPurchaseDiscount) ?? throw new RecordNotFoundException<Discount>();
                // ShopId, IsPurchaseDiscount and the id are not copied, so they keep their stored
                // values.
                entity.Name = discount.Name;
                entity.Amount = discount.Amount;
                entity.IsPercentage = discount.IsPercentage;
                entity.StartDate = discount.StartDate;
                entity.EndDate = discount.EndDate;
                entity.IsActive = discount.IsActive;
                db.SubmitChanges();
                return entity.DiscountId;
            }
        }

        public static Discount GetPurchaseDiscount(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null for an unknown id and does not check IsPurchaseDiscount.
                return db.Discounts.Find(discountId);
            }
        }

        public static void RemovePurchaseDiscount(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // ExecuteDelete runs at once against the database without SubmitChanges; prices go
                // first so none is left pointing at the removed discount.
                db.DiscountPrices.Where(p => p.DiscountId == discountId).ExecuteDelete();
                db.Discounts.Where(d => d.DiscountId == discountId).ExecuteDelete();
            }
        }
    }
}
