/*
 * Looks up a usable gift card by PIN and lists the payment statuses.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Exceptions;

    public static class PaymentsLogic
    {
        public static Dto.Payments.GiftCard GetValidGiftCardByPinForCurrency(string pin, string currencyCode, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A card is usable only in this shop and the named currency, with a positive
                // balance and either no expiry date or one on or after today's local date, so a
                // card expiring today still matches.
                var giftCard = (from g in db.GiftCards
                                join c in db.Currencies on g.CurrencyId equals c.Id
                                where g.Pin == pin && c.Code == currencyCode && g.ShopId == shopId && g.Balance > 0 && (g.ExpiryDate == null || g.ExpiryDate >= DateTime.Today)
                                select new Dto.Payments.GiftCard { GiftCardId = g.GiftCardId, Pin = g.Pin, Balance = g.Balance, ExpiryDate = g.ExpiryDate }).FirstOrDefault();
                // No usable card throws instead of returning null.
                return giftCard ?? throw new RecordNotFoundException<Dto.Payments.GiftCard>();
            }
        }

        public static List<PaymentStatus> GetPaymentStatuses()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // All statuses, in the order the database returns them.
                return db.PaymentStatuses.ToList();
            }
        }
    }
}
