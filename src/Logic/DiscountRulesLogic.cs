/*
 * Each discount rule owns one row in Discounts together with its DiscountPrices, its
 * DiscountRuleTranslations names and its DiscountRuleItems of product and quantity. Create and
 * Update both end in Save. Save writes the rule and discount fields, submits, then inserts every
 * child row afresh. Update first removes the old children so that Save can rebuild them. Reads go
 * through Read, which assembles a rule with its names, discount and items.
 */
namespace Telravex.Acs.EntityServices.Logic
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services;
    using Telravex.Exceptions;
    using RuleDto = Telravex.Acs.Dto.DiscountRules.DiscountRule;
    using RuleItemDto = Telravex.Acs.Dto.DiscountRules.DiscountRuleItem;

    /// <summary>
    /// Outcome of IsDuplicateRuleItem. ProductName is set only when a clash is found.
    /// </summary>
    public class RuleItemValidationResult
    {
        public bool ValidationSuccessful { get; set; }
        public string ProductName { get; set; }
    }

    public static class DiscountRulesLogic
    {
        public static RuleItemValidationResult IsDuplicateRuleItem(RuleDto rule)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An inactive rule checks no products, so it always passes.
                var productIds = rule.IsActive ? rule.DiscountRuleItems.Select(i => i.ProductId).ToList() : new List<long>();
                // Finds the first of this rule's products that already appears in another active
                // rule. The rule's own id is left out, so re-checking a stored rule does not clash
                // with itself.
                var duplicate = (from i in db.DiscountRuleItems
                                 join r in db.DiscountRules on i.DiscountRuleId equals r.DiscountRuleId
                                 where r.IsActive && r.DiscountRuleId != rule.Id && productIds.Contains(i.ProductId)
                                 select (long?)i.ProductId).FirstOrDefault();
                // The product name comes from any translation of that product, with no locale
                // filter, and is null when none exist.
                return new RuleItemValidationResult
                {
                    ValidationSuccessful = duplicate == null,
                    ProductName = duplicate == null ? null : db.ProductTranslations.Where(t => t.ProductId == duplicate).Select(t => t.Name).FirstOrDefault()
                };
            }
        }

        public static long Create(RuleDto rule)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The discount row is saved before the rule so its DiscountId can be stored on the
                // rule.
                var discount = new Discount { ShopId = rule.ShopId, IsPercentage = true, IsActive = true };
                db.Discounts.Add(discount);
                db.SubmitChanges();
                var entity = new DiscountRule { ShopId = rule.ShopId, DiscountId = discount.DiscountId };
                db.DiscountRules.Add(entity);
                Save(db, entity, discount, rule);
                return entity.DiscountRuleId;
            }
        }

        public static void Update(RuleDto rule)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var entity = db.DiscountRules.Find(rule.Id) ?? throw new RecordNotFoundException<DiscountRule>();
                var discount = db.Discounts.Find(entity.DiscountId);
                var prices = db.DiscountPrices.Where(p => p.DiscountId == discount.DiscountId).ToList();
                var newPrices = rule.Discount.Prices ?? new List<DiscountPrice>();
                // Only the percentage and the prices count as a change: a different amount, a
                // different number of prices, or a new price with no stored price of the same
                // currency and amount. Stored {USD 5} against new {USD 6} is a change; the same
                // prices in another order are not. Names, items and flags never count.
                var changed = discount.Amount != rule.Discount.Percentage || prices.Count != newPrices.Count
                              || newPrices.Any(n => !prices.Any(p => p.CurrencyId == n.CurrencyId && p.Amount == n.Amount));
                // Only a changed discount that is in use is refused, so renaming a rule in use or
                // editing its items still goes through.
                if (changed && DiscountsLogic.IsDiscountInUse(discount.DiscountId))
                {
                    throw new FaultException("DiscountInUse");
                }
                // Old prices, names and items are removed here and Save adds the full new set. The
                // message must therefore carry every child, not just the changed ones.
                db.DiscountPrices.RemoveRange(prices);
                db.DiscountRuleTranslations.RemoveRange(db.DiscountRuleTranslations.Where(t => t.DiscountRuleId == entity.DiscountRuleId));
                db.DiscountRuleItems.RemoveRange(db.DiscountRuleItems.Where(i => i.DiscountRuleId == entity.DiscountRuleId));
                Save(db, entity, discount, rule);
            }
        }

        public static void Delete(long discountRuleId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var entity = db.DiscountRules.Find(discountRuleId) ?? throw new RecordNotFoundException<DiscountRule>();
                // A rule whose discount is in use cannot be deleted at all.
                if (DiscountsLogic.IsDiscountInUse(entity.DiscountId))
                {
                    throw new FaultException("DiscountInUse");
                }
                db.DiscountPrices.RemoveRange(db.DiscountPrices.Where(p => p.DiscountId == entity.DiscountId));
                db.DiscountRuleTranslations.RemoveRange(db.DiscountRuleTranslations.Where(t => t.DiscountRuleId == discountRuleId));
                db.DiscountRuleItems.RemoveRange(db.DiscountRuleItems.Where(i => i.DiscountRuleId == discountRuleId));
                // The children, the discount and the rule are all removed in one SubmitChanges.
                db.Discounts.Remove(db.Discounts.Find(entity.DiscountId));
                db.DiscountRules.Remove(entity);
                db.SubmitChanges();
            }
        }

        public static RuleDto GetById(long discountRuleId, string locale)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Read(db, db.DiscountRules.Find(discountRuleId) ?? throw new RecordNotFoundException<DiscountRule>(), locale);
            }
        }

        public static List<RuleDto> GetByShop(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The rules are fetched with ToList before Read runs, since Read issues further
                // queries on the same context for each rule. No locale is passed, so Name stays
                // null unless a translation has no localization.
                return db.DiscountRules.Where(r => r.ShopId == shopId).OrderBy(r => r.DiscountRuleId).ToList().Select(r => Read(db, r, null)).ToList();
            }
        }

        private static void Save(TelravexCommerceServerDataContext db, DiscountRule entity, Discount discount, RuleDto rule)
        {
            // A null Names list is treated as empty.
            var names = rule.Names ?? new List<DiscountRuleTranslation>();
            entity.IsActive = rule.IsActive;
            entity.IsAutoBenefit = rule.IsAutoBenefit;
            // The discount's own Name is the first translation given, or null when there are none.
            discount.Name = names.Select(n => n.Name).FirstOrDefault();
            discount.Amount = rule.Discount.Percentage;
            // This first submit gives a new rule its DiscountRuleId before the child rows that
            // refer to it are built.
            db.SubmitChanges();
            db.DiscountPrices.AddRange((rule.Discount.Prices ?? new List<DiscountPrice>()).Select(p => new DiscountPrice { DiscountId = discount.DiscountId, CurrencyId = p.CurrencyId, Amount = p.Amount }));
            db.DiscountRuleTranslations.AddRange(names.Select(n => new DiscountRuleTranslation { DiscountRuleId = entity.DiscountRuleId, LanguageLocalization = n.LanguageLocalization, Name = n.Name }));
            db.DiscountRuleItems.AddRange((rule.DiscountRuleItems ?? new List<RuleItemDto>()).Select(i => new DiscountRuleItem { DiscountRuleId = entity.DiscountRuleId, ProductId = i.ProductId, Quantity = i.Quantity }));
            db.SubmitChanges();
        }

        private static RuleDto Read(TelravexCommerceServerDataContext db, DiscountRule entity, string locale)
        {
            var names = db.DiscountRuleTranslations.Where(t => t.DiscountRuleId == entity.DiscountRuleId).ToList();
            // Name is picked in memory from the loaded translations for the locale. Items are
            // left-joined to product translations in that locale, so an item with no such
            // translation still appears with ProductName null. Items are ordered by their id.
            return new RuleDto
            {
                Id = entity.DiscountRuleId,
                ShopId = entity.ShopId,
                IsActive = entity.IsActive,
                IsAutoBenefit = entity.IsAutoBenefit,
                Name = names.Where(n => n.LanguageLocalization == locale).Select(n => n.Name).FirstOrDefault(),
                Names = names,
                Discount = new Dto.DiscountRules.Discount
                {
                    Percentage = db.Discounts.Where(d => d.DiscountId == entity.DiscountId).Select(d => d.Amount).FirstOrDefault(),
                    Prices = db.DiscountPrices.Where(p => p.DiscountId == entity.DiscountId).ToList()
                },
                DiscountRuleItems = (from i in db.DiscountRuleItems
                                     where i.DiscountRuleId == entity.DiscountRuleId
                                     join t in db.ProductTranslations.Where(t => t.LanguageLocalization == locale) on i.ProductId equals t.ProductId into translations
                                     from t in translations.DefaultIfEmpty()
                                     orderby i.DiscountRuleItemId
                                     select new RuleItemDto { ProductId = i.ProductId, Quantity = i.Quantity, ProductName = t.Name }).ToList()
            };
        }
    }
}
