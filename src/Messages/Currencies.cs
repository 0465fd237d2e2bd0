/*
 * Message shapes for creating, updating, deleting and reading shop currencies, either one by code
 * or as lists. Required on Code rejects null, empty and whitespace-only strings when validated.
 */
namespace Telravex.Acs.Services.Messages.Currencies
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class CreateCurrencyRequest
    {
        /// <summary>
        /// This field has no Range attribute, so a ShopId of 0 passes validation here, while
        /// ReadCurrenciesRequest rejects it.
        /// </summary>
        public long ShopId { get; set; }
        [Required] public string Code { get; set; }
        public string Description { get; set; }
        public bool IsHidden { get; set; }
    }

    public class CreateCurrencyResponse
    {
        public long CurrencyId { get; set; }
    }

    public class UpdateCurrencyRequest
    {
        /// <summary>
        /// The currency is identified by Id here, not by CurrencyId as the create response names
        /// it.
        /// </summary>
        [Range(1, long.MaxValue)] public long Id { get; set; }
        [Required] public string Code { get; set; }
        public string Description { get; set; }
        public bool IsHidden { get; set; }
    }

    public class UpdateCurrencyResponse
    {
    }

    public class DeleteCurrencyRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class DeleteCurrencyResponse
    {
    }

    public class ReadCurrencyByCodeRequest
    {
        public long ShopId { get; set; }
        [Required] public string Code { get; set; }
    }

    public class ReadCurrencyByCodeResponse
    {
        public Currency Currency { get; set; }
    }

    public class ReadCurrenciesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class ReadCurrenciesResponse
    {
        public List<Currency> Currencies { get; set; }
    }

    /// <summary>
    /// This has the same shape as ReadCurrenciesRequest; only the request type tells the two reads
    /// apart.
    /// </summary>
    public class ReadAllCurrenciesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class ReadAllCurrenciesResponse
    {
        public List<Currency> Currencies { get; set; }
    }
}
