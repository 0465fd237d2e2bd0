/*
 * Manages a shop's manufacturers: creating them, changing their name and active flag, looking them
 * up and listing them, paged search by name, and the discounts tied to one manufacturer. Each
 * manufacturer method opens its own data context and saves before returning when it changes data.
 * Discount writes set the manufacturer id and then pass the discount to DiscountsLogic.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Manufacturers;
    using Telravex.Exceptions;

    public static class ManufacturersLogic
    {
        public static long Create(Manufacturer manufacturer)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The id is reset so the entity is added as new even when the caller passed one,
                // as an imported row may. The generated id is read back after the save.
                manufacturer.ManufacturerId = 0;
                db.Manufacturers.Add(manufacturer);
                db.SubmitChanges();
                return manufacturer.ManufacturerId;
            }
        }

        public static void Update(Manufacturer manufacturer)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only Name and IsActive are copied, so ShopId and any other fields keep their
                // stored values.
                var entity = db.Manufacturers.Find(manufacturer.ManufacturerId) ?? throw new RecordNotFoundException<Manufacturer>();
                entity.Name = manufacturer.Name;
                entity.IsActive = manufacturer.IsActive;
                db.SubmitChanges();
            }
        }

        public static bool DoesExist(Manufacturer manufacturer)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Names clash only within one shop. The manufacturer's own id is excluded, so
                // saving an unchanged name is not a duplicate, while a new one with id 0 is
                // compared against all.
                return db.Manufacturers.Any(m => m.ShopId == manufacturer.ShopId && m.Name == manufacturer.Name && m.ManufacturerId != manufacturer.ManufacturerId);
            }
        }

        public static void ToggleActive(long manufacturerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var manufacturer = db.Manufacturers.Find(manufacturerId) ?? throw new RecordNotFoundException<Manufacturer>();
                manufacturer.IsActive = !manufacturer.IsActive;
                db.SubmitChanges();
            }
        }

        public static Manufacturer GetById(long manufacturerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null for an unknown id.
                return db.Manufacturers.Find(manufacturerId);
            }
        }

        public static Manufacturer GetByName(string name, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Manufacturers.FirstOrDefault(m => m.ShopId == shopId && m.Name == name);
            }
        }

        public static List<Manufacturer> GetAll(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Manufacturers.Where(m => m.ShopId == shopId).OrderBy(m => m.Name).ToList();
            }
        }

        public static List<Manufacturer> GetAllActive(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Manufacturers.Where(m => m.ShopId == shopId && m.IsActive).OrderBy(m => m.Name).ToList();
            }
        }

        public static ManufacturerReadPagedBySearchResponse GetBySearch(ManufacturerReadPagedBySearchRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var term = request.SearchTerm ?? string.Empty;
                // A null search term becomes empty, and an empty term matches every name.
                var found = db.Manufacturers.Where(m => m.ShopId == request.ShopId && m.Name.Contains(term));
                var count = found.Count();
                // RowsPerPage of zero or less puts all matches on one page, and page numbers below
                // 1 count as 1. For example, 45 matches at 20 per page on page 3 skips 40 and
                // returns 5.
                var rows = request.RowsPerPage > 0 ? request.RowsPerPage : count;
                return new ManufacturerReadPagedBySearchResponse
                {
                    Manufacturers = found.OrderBy(m => m.Name).Skip(Math.Max(request.PageNumber - 1, 0) * rows).Take(rows).ToList(),
                    TotalRowCount = count
                };
            }
        }

        public static List<Discount> GetDiscounts(long manufacturerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns the discounts tied to the manufacturer, in no set order.
                return db.Discounts.Where(d => d.ManufacturerId == manufacturerId).ToList();
            }
        }

        public static long CreateDiscount(Discount discount, long manufacturerId)
        {
            // The incoming id is cleared and the manufacturer id forced, so the caller's values
            // for both are ignored.
            discount.DiscountId = 0;
            discount.ManufacturerId = manufacturerId;
            return DiscountsLogic.SaveDiscount(discount);
        }

        public static long UpdateDiscount(Discount discount, long manufacturerId)
        {
            // Unlike CreateDiscount, this keeps the id, so the discount named by it is saved under
            // this manufacturer.
            discount.ManufacturerId = manufacturerId;
            return DiscountsLogic.SaveDiscount(discount);
        }

        public static Discount GetDiscount(long discountId)
        {
            return DiscountsLogic.GetPurchaseDiscount(discountId);
        }

        public static void RemoveDiscount(long discountId)
        {
            DiscountsLogic.RemovePurchaseDiscount(discountId);
        }
    }
}
