/*
 * Tests DiscountRuleService, where a rule wraps a discount and one product item. Broken rules come
 * back as a response message with id 0 rather than a fault, while changes to a discount that an
 * order uses raise DiscountsFault. Product seeds products and their nl-NL names, and Rule builds
 * the request DTO that the tests then change and resend.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.DiscountRules;
using Telravex.Acs.Services.Messages.Discounts;
using Xunit;
using Rule = Telravex.Acs.Dto.DiscountRules.DiscountRule;
using RuleDiscount = Telravex.Acs.Dto.DiscountRules.Discount;
using RuleItem = Telravex.Acs.Dto.DiscountRules.DiscountRuleItem;

namespace Telravex.Acs.Tests
{
    public class DiscountRuleServiceTests
    {
        private readonly DiscountRuleService service = new DiscountRuleService();

        /// <summary>
        /// The product is saved first so that its generated ProductId can key the nl-NL
        /// translation, whose Name is what rule reads show as ProductName.
        /// </summary>
        private static long Product(long shopId, string name)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = db.Products.Add(new Product { ShopId = shopId, Sku = name }).Entity;
                db.SubmitChanges();
                db.ProductTranslations.Add(new ProductTranslation { ProductId = product.ProductId, LanguageLocalization = "nl-NL", Name = name });
                db.SubmitChanges();
                return product.ProductId;
            }
        }

        /// <summary>
        /// Builds an active rule with one nl-NL name, the given percentage, and one item of
        /// quantity 2 for each product id.
        /// </summary>
        private static Rule Rule(long shopId, decimal percentage, params long[] productIds)
        {
            return new Rule
            {
                ShopId = shopId, IsActive = true, Discount = new RuleDiscount { Percentage = percentage },
                Names = new List<DiscountRuleTranslation> { new DiscountRuleTranslation { LanguageLocalization = "nl-NL", Name = "Twee halen" } },
                DiscountRuleItems = productIds.Select(p => new RuleItem { ProductId = p, Quantity = 2 }).ToList()
            };
        }

        [Fact]
        public void MaintainsADiscountRuleAndRejectsDuplicateAndExtraRuleItems()
        {
            long mug = Product(1080, "Mok"), cup = Product(1080, "Kop");
            var id = service.CreateDiscountRule(new CreateDiscountRuleRequest { DiscountRule = Rule(1080, 0, mug) }).DiscountRuleId;
            Assert.True(id > 0);
            // The mug already belongs to an active rule, so this create is refused with a message
            // naming the product. The rule also has two items, yet the duplicate message is the
            // one returned.
            var duplicate = service.CreateDiscountRule(new CreateDiscountRuleRequest { DiscountRule = Rule(1080, 0, cup, mug) });
            Assert.Equal("Mok - is defiend as a rule item in another active discount rule!", duplicate.Message);
            // Two products in no other rule trigger the one-item message, and no rule is created,
            // so the id is 0.
            var twoItems = service.CreateDiscountRule(new CreateDiscountRuleRequest { DiscountRule = Rule(1080, 10, cup, Product(1080, "Bord")) });
            Assert.StartsWith("You can have only one rule item", twoItems.Message);
            Assert.Equal(0, twoItems.DiscountRuleId);

            var rule = Rule(1080, 15, cup);
            rule.Id = id;
            rule.Discount.Prices = new List<DiscountPrice> { new DiscountPrice { CurrencyId = 1, Amount = 3 } };
            // The update reuses the first rule's id, swaps its item to the cup, and adds a price
            // of 3 in currency 1.
            service.UpdateDiscountRule(new UpdateDiscountRuleRequest { DiscountRule = rule });
            var read = service.GetDiscountRule(new GetDiscountRuleRequest { DiscountRuleId = id, Locale = "nl-NL" }).DiscountRule;
            Assert.Equal("Twee halen", read.Name);
            Assert.Equal(15, read.Discount.Percentage);
            Assert.Equal(3, Assert.Single(read.Discount.Prices).Amount);
            Assert.Equal("Kop", Assert.Single(read.DiscountRuleItems).ProductName);
            rule.DiscountRuleItems.Add(new RuleItem { ProductId = mug, Quantity = 1 });
            // Adding a second item makes the update return the one-item message. The read that
            // follows still shows a single item.
            Assert.StartsWith("You can have only one rule item", service.UpdateDiscountRule(new UpdateDiscountRuleRequest { DiscountRule = rule }).Message);
            Assert.Single(service.GetDiscountRule(new GetDiscountRuleRequest { DiscountRuleId = id }).DiscountRule.DiscountRuleItems);
            // The shop lists only the first rule, since both later creates were refused.
            Assert.Equal(id, Assert.Single(service.GetDiscountRulesByShop(new GetDiscountRulesByShopRequest { ShopId = 1080 }).DiscountRules).Id);

            service.DeleteDiscountRule(new DeleteDiscountRuleRequest { DiscountRuleId = id });
            Assert.Empty(service.GetDiscountRulesByShop(new GetDiscountRulesByShopRequest { ShopId = 1080 }).DiscountRules);
        }

        [Fact]
        public void KeepsTheDiscountOfARuleInUse()
        {
            var rule = Rule(1081, 10, Product(1081, "Pen"));
            rule.Id = service.CreateDiscountRule(new CreateDiscountRuleRequest { DiscountRule = rule }).DiscountRuleId;
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The order detail references the discount behind the rule, found through
                // DiscountRules.Find, which makes the rule's discount in use.
                db.OrderDetails.Add(new OrderDetail { DiscountId = db.DiscountRules.Find(rule.Id).DiscountId, Quantity = 1 });
                db.SubmitChanges();
            }

            rule.IsActive = false;
            // Deactivating a rule whose discount is in use is still allowed.
            service.UpdateDiscountRule(new UpdateDiscountRuleRequest { DiscountRule = rule });
            Assert.False(service.GetDiscountRule(new GetDiscountRuleRequest { DiscountRuleId = rule.Id }).DiscountRule.IsActive);
            rule.Discount.Percentage = 20;
            // Changing the percentage of a discount in use faults with DiscountInUse, and deleting
            // the rule faults as well.
            var fault = Assert.Throws<FaultException<DiscountsFault>>(() => service.UpdateDiscountRule(new UpdateDiscountRuleRequest { DiscountRule = rule }));
            Assert.Equal(DiscountsFault.FaultDetail.DiscountInUse, fault.Detail.Detail);
            Assert.Throws<FaultException<DiscountsFault>>(() => service.DeleteDiscountRule(new DeleteDiscountRuleRequest { DiscountRuleId = rule.Id }));
        }
    }
}
