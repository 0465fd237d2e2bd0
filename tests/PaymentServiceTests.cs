/*
 * Checks that a gift card is found by PIN only when shop, currency and expiry all fit, and that
 * each of the other cases faults with GiftCardNotFound.
 */
using System;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.Payments;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class PaymentServiceTests
    {
        private readonly PaymentService service = new PaymentService();

        [Fact]
        public void FindsAValidGiftCardByPinForCurrencyAndShop()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The currency is saved first so its generated Id exists for the cards below.
                var usd = new Currency { ShopId = 1350, Code = "USD" };
                db.Add(usd);
                db.SubmitChanges();
                db.AddRange(
                    new GiftCard { ShopId = 1350, CurrencyId = usd.Id, Pin = "1350-A", Balance = 25 },
                    new GiftCard { ShopId = 1350, CurrencyId = usd.Id, Pin = "1350-B", Balance = 25, ExpiryDate = DateTime.Today.AddDays(-1) });
                db.SubmitChanges();
            }

            Assert.Equal(25, service.GetValidGiftCardByPinForCurrency(new GetValidGiftCardByPinForCurrencyRequest { Pin = "1350-A", CurrencyCode = "USD", ShopId = 1350 }).GiftCard.Balance);
            // Three misses: the right PIN in the wrong currency, the expired card, and a PIN that
            // does not exist.
            foreach (var (pin, code) in new[] { ("1350-A", "EUR"), ("1350-B", "USD"), ("none", "USD") })
            {
                var fault = Assert.Throws<FaultException<PaymentsFault>>(() => service.GetValidGiftCardByPinForCurrency(new GetValidGiftCardByPinForCurrencyRequest { Pin = pin, CurrencyCode = code, ShopId = 1350 }));
                Assert.Equal(PaymentsFault.FaultDetail.GiftCardNotFound, fault.Detail.Detail);
            }
        }
    }
}
