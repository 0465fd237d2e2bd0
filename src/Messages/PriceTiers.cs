/*
 * Price tier messages: the requests and the fault live in this namespace, and the responses live
 * in the Serialisable namespace below. Only CreatePriceTierRequest is validated, so the Id-based
 * requests accept 0.
 */
namespace Telravex.Acs.Services.Messages.PriceTier
{
    using System.ComponentModel.DataAnnotations;

    public class CreatePriceTierRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class UpdatePriceTierRequest
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public class GetPriceTierRequest
    {
        public long Id { get; set; }
    }

    public class GetAllPriceTiersRequest
    {
        public long ShopId { get; set; }
    }

    public class DeletePriceTierRequest
    {
        public long Id { get; set; }
    }

    public class PriceTiersFault
    {
        /// <summary>
        /// Detail defaults to PriceTierAlreadyExists, its only member.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { PriceTierAlreadyExists }
    }
}

namespace Telravex.Acs.Services.Messages.PriceTier.Serialisable
{
    using System.Collections.Generic;
    using Telravex.Acs.Dto.PriceTiers;

    public class CreatePriceTierResponse
    {
    }

    public class UpdatePriceTierResponse
    {
    }

    /// <summary>
    /// PriceTier here binds to the Dto.PriceTiers type through the using directive, which C#
    /// searches before the enclosing PriceTier namespace.
    /// </summary>
    public class GetPriceTierResponse
    {
        public PriceTier PriceTier { get; set; }
    }

    public class GetAllPriceTiersResponse
    {
        public List<PriceTier> PriceTiers { get; set; }
    }

    public class DeletePriceTierResponse
    {
    }
}
