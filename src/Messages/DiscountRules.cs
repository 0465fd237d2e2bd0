/*
 * Message shapes for discount rule create, update, delete and reads, with no validation attributes
 * on any field.
 */
namespace Telravex.Acs.Services.Messages.DiscountRules
{
    using System.Collections.Generic;
    using Telravex.Acs.Dto.DiscountRules;

    public class CreateDiscountRuleRequest
    {
        /// <summary>
        /// The rule is passed whole as a Dto DiscountRule.
        /// </summary>
        public DiscountRule DiscountRule { get; set; }
    }

    public class CreateDiscountRuleResponse
    {
        /// <summary>
        /// Create and update responses carry a Message string beside the id.
        /// </summary>
        public long DiscountRuleId { get; set; }
        public string Message { get; set; }
    }

    public class UpdateDiscountRuleRequest
    {
        public DiscountRule DiscountRule { get; set; }
    }

    public class UpdateDiscountRuleResponse
    {
        public long DiscountRuleId { get; set; }
        public string Message { get; set; }
    }

    public class DeleteDiscountRuleRequest
    {
        public long DiscountRuleId { get; set; }
    }

    public class DeleteDiscountRuleResponse
    {
    }

    public class GetDiscountRuleRequest
    {
        /// <summary>
        /// Only the single-rule read takes a Locale; the by-shop read does not.
        /// </summary>
        public long DiscountRuleId { get; set; }
        public string Locale { get; set; }
    }

    public class GetDiscountRuleResponse
    {
        public DiscountRule DiscountRule { get; set; }
    }

    public class GetDiscountRulesByShopRequest
    {
        /// <summary>
        /// ShopId has no Range attribute, so 0 is accepted as sent.
        /// </summary>
        public long ShopId { get; set; }
    }

    public class GetDiscountRulesByShopResponse
    {
        public List<DiscountRule> DiscountRules { get; set; }
    }
}
