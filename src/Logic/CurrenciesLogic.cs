/*
 * Currency records are read by code or by shop, each call with its own short-lived data context.
 * Single-currency reads throw RecordNotFoundException when no row matches, while list reads return
 * an empty list.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Exceptions;

    public static class CurrenciesLogic
    {
        public static Currency GetCurrency(string code)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Matches the code across every shop and takes the first row found, so when
                // several shops use the same code this query doesn't fix which one comes back.
                return db.Currencies.FirstOrDefault(c => c.Code == code) ?? throw new RecordNotFoundException<Currency>();
            }
        }

        public static Currency GetCurrency(string code, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Currencies.FirstOrDefault(c => c.Code == code && c.ShopId == shopId) ?? throw new RecordNotFoundException<Currency>();
            }
        }

        public static List<Currency> GetCurrencies(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Hidden currencies are left out here, while GetAllCurrencies includes them.
                return db.Currencies.Where(c => c.ShopId == shopId && !c.IsHidden).ToList();
            }
        }

        public static List<Currency> GetAllCurrencies(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Currencies.Where(c => c.ShopId == shopId).ToList();
            }
        }
    }
}
