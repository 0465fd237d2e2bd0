/*
 * Request shapes for reading one locale, all locales or a shop's locales, or for getting or
 * creating one by code. Response types cover a single locale and a list.
 */
namespace Telravex.Acs.Services.Messages.Locales
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class GetLocaleRequest
    {
        [Range(1, long.MaxValue)] public long LocaleId { get; set; }
    }

    public class GetLocalesAllRequest
    {
    }

    public class GetLocalesByShopRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetOrCreateLocaleByCodeRequest
    {
        [Required] public string Code { get; set; }
        /// <summary>
        /// Only Code is Required; Name may be null.
        /// </summary>
        public string Name { get; set; }
    }

    public class LocaleResponse
    {
        public Locale Locale { get; set; }
    }

    public class LocalesResponse
    {
        public List<Locale> Locales { get; set; }
    }
}
