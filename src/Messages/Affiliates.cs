/*
 * Request and response contracts for creating, updating, deleting and reading affiliates by id, by
 * shop and code, or by shop and search term, plus the fault details for affiliate operations.
 * Create and update carry a whole Affiliate object, which must be present. Id-based requests
 * require positive ids through Range(1, long.MaxValue).
 */
namespace Telravex.Acs.Services.Messages.Affiliates
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Affiliates;

    public class CreateAffiliateRequest
    {
        [Required] public Affiliate Affiliate { get; set; }
    }

    public class CreateAffiliateResponse
    {
        /// <summary>
        /// Id of the created affiliate, returned to the caller.
        /// </summary>
        public long AffiliateId { get; set; }
    }

    public class UpdateAffiliateRequest
    {
        [Required] public Affiliate Affiliate { get; set; }
    }

    public class UpdateAffiliateResponse
    {
    }

    public class DeleteAffiliateRequest
    {
        [Range(1, long.MaxValue)] public long AffiliateId { get; set; }
    }

    public class DeleteAffiliateResponse
    {
    }

    public class ReadAffiliateRequest
    {
        [Range(1, long.MaxValue)] public long AffiliateId { get; set; }
    }

    public class ReadAffiliateByCodeRequest
    {
        /// <summary>
        /// Carries no validation attribute, unlike the id fields of the other requests.
        /// </summary>
        public long ShopId { get; set; }
        [Required] public string Code { get; set; }
    }

    public class ReadAffiliateResponse
    {
        public Affiliate Affiliate { get; set; }
    }

    public class ReadAffiliateBySearchTermRequest
    {
        public long ShopId { get; set; }
        /// <summary>
        /// Optional: it carries no Required attribute, so it may be null.
        /// </summary>
        public string SearchTerm { get; set; }
    }

    public class ReadAffiliateBySearchTermResponse
    {
        public List<Affiliate> Affiliates { get; set; }
    }

    public class AffiliateFault
    {
        /// <summary>
        /// Reasons an affiliate operation can fail: a taken code or name, or a duplicate code.
        /// </summary>
        public enum Detail { AffiliateCodeExist, AffiliateNameExist, DuplicateCode }
    }
}
