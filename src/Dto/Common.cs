/*
 * Shared request types: shop-scoped search and paging parameters, a key/value pair, and the enums
 * for product sort order and direction.
 */
namespace Telravex.Acs.Dto
{
    public class SearchParameters
    {
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public string LanguageLocalization { get; set; }
        public string CurrencyCode { get; set; }
        public string ModelNumber { get; set; }
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class TokenValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Default is member 0, so an unset ProductOrdering reads as Default.
    /// </summary>
    public enum ProductOrdering { Default, Name, NameDescending, Price, PriceDescending, Newest }

    public enum OrderDirection { Ascending, Descending }
}
