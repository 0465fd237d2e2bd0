/*
 * Request and response contracts for adding, updating and reading an affiliate's price for a
 * product in a currency, plus the fault details those operations report. Range(1, long.MaxValue)
 * on ids requires positive values, and Required keeps the currency code from being null.
 */
namespace Telravex.Acs.Services.Messages.AffiliatePrices
{
    using System.ComponentModel.DataAnnotations;

    public class AddAffiliatePriceRequest
    {
        [Range(1, long.MaxValue)] public long AffiliateId { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        /// <summary>
        /// Carries no validation attribute, so any decimal value passes.
        /// </summary>
        public decimal Price { get; set; }
    }

    public class AddAffiliatePriceResponse
    {
    }

    public class UpdateAffiliatePriceRequest
    {
        [Range(1, long.MaxValue)] public long AffiliateId { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
    }

    public class UpdateAffiliatePriceResponse
    {
    }

    public class ReadAffiliatePriceRequest
    {
        [Range(1, long.MaxValue)] public long AffiliateId { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class ReadAffiliatePriceResponse
    {
        /// <summary>
        /// Nullable, so a response can carry no price.
        /// </summary>
        public decimal? Price { get; set; }
    }

    public class AffiliatePricesFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// Reasons an affiliate price operation can fail. Keep the member names as they are, since
        /// callers refer to them.
        /// </summary>
        public enum FaultDetail { CurrencyNotFound, NoForiegnKey, ProductNotFound }
    }
}
