/*
 * Customer-group discounts live in the shared Discounts table and are marked by a non-null
 * CustomerGroupId. The writes and reads here filter on that, so rows without a group are neither
 * changed nor returned. Copy moves the editable fields from the message onto the entity, and
 * Select projects entities back to messages ordered by name. Each public method opens and disposes
 * its own data context.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.CustomerGroups;
    using Telravex.Exceptions;

    public static class CustomerGroupDiscountsLogic
    {
        public static long Create(CustomerGroupDiscount discount)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The group must exist. Its ShopId is copied so the discount lands in the group's
                // shop.
                var group = db.CustomerGroups.Find(discount.CustomerGroupId) ?? throw new RecordNotFoundException<CustomerGroup>();
                var entity = new Discount { ShopId = group.ShopId, CustomerGroupId = group.CustomerGroupId };
                db.Discounts.Add(Copy(discount, entity));
                db.SubmitChanges();
                return entity.DiscountId;
            }
        }

        public static long Update(CustomerGroupDiscount discount)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A discount with no group raises the not-found error. CustomerGroupId on the
                // message is never applied, so an update can't move a discount to another group.
                var entity = db.Discounts.FirstOrDefault(d => d.DiscountId == discount.DiscountId && d.CustomerGroupId != null) ?? throw new RecordNotFoundException<Discount>();
                Copy(discount, entity);
                db.SubmitChanges();
                return entity.DiscountId;
            }
        }

        public static void Delete(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // ExecuteDelete runs straight against the database without SubmitChanges. An id
                // that matches nothing, or a discount without a group, deletes nothing and raises
                // no error.
                db.Discounts.Where(d => d.DiscountId == discountId && d.CustomerGroupId != null).ExecuteDelete();
            }
        }

        public static CustomerGroupDiscount ReadById(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null instead of throwing when the id is missing or belongs to a discount
                // without a group.
                return Select(db.Discounts.Where(d => d.DiscountId == discountId)).FirstOrDefault();
            }
        }

        public static List<CustomerGroupDiscount> ReadByCustomerGroupId(long customerGroupId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.Discounts.Where(d => d.CustomerGroupId == customerGroupId)).ToList();
            }
        }

        public static List<CustomerGroupDiscount> ReadByShopId(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.Discounts.Where(d => d.ShopId == shopId)).ToList();
            }
        }

        /// <summary>
        /// Returns the same entity it filled, so it can be used inline inside Add.
        /// </summary>
        private static Discount Copy(CustomerGroupDiscount discount, Discount entity)
        {
            entity.Name = discount.Name;
            entity.Amount = discount.Amount;
            entity.IsPercentage = discount.IsPercentage;
            entity.StartDate = discount.StartDate;
            entity.EndDate = discount.EndDate;
            entity.IsActive = discount.IsActive;
            return entity;
        }

        private static IQueryable<CustomerGroupDiscount> Select(IQueryable<Discount> discounts)
        {
            // The null filter comes before the projection, so CustomerGroupId.Value is read only
            // for rows that have a group.
            return discounts.Where(d => d.CustomerGroupId != null).OrderBy(d => d.Name).Select(d => new CustomerGroupDiscount
            {
                DiscountId = d.DiscountId,
                CustomerGroupId = d.CustomerGroupId.Value,
                Name = d.Name,
                Amount = d.Amount,
                IsPercentage = d.IsPercentage,
                StartDate = d.StartDate,
                EndDate = d.EndDate,
                IsActive = d.IsActive
            });
        }
    }
}
