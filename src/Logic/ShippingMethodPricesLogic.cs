/*
 * Keeps at most one price per shipping method and currency, with the currency found by code among
 * the currencies of the shop owning the method. Every call except ReadByShippingMethod resolves
 * method and currency through GetCurrency, which raises a fault when either is missing; a missing
 * price then gives a not-found exception on update or remove and a null price on read.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.ShippingMethodPrices;
    using Telravex.Exceptions;

    public static class ShippingMethodPricesLogic
    {
        public static AddShippingMethodPriceResponse Add(AddShippingMethodPriceRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var currency = GetCurrency(db, request.ShippingMethodId, request.CurrencyCode);
                // A second price for the same method and currency is refused with
                // InvalidOperationException rather than a fault.
                if (db.ShippingMethodPrices.Any(p => p.ShippingMethodId == request.ShippingMethodId && p.CurrencyId == currency.Id))
                {
                    throw new InvalidOperationException("The shipping method already has a price in that currency.");
                }
                var price = new ShippingMethodPrice { ShippingMethodId = request.ShippingMethodId, CurrencyId = currency.Id, Price = request.Price };
                db.ShippingMethodPrices.Add(price);
                db.SubmitChanges();
                // The id is read after SubmitChanges, when the new row has its generated key.
                return new AddShippingMethodPriceResponse { ShippingMethodPriceId = price.ShippingMethodPriceId };
            }
        }

        public static UpdateShippingMethodPriceByShippingMethodAndCurrencyResponse UpdateByShippingMethodAndCurrency(UpdateShippingMethodPriceByShippingMethodAndCurrencyRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only Price changes; method and currency stay as found.
                var price = GetPrice(db, request.ShippingMethodId, request.CurrencyCode) ?? throw new RecordNotFoundException<ShippingMethodPrice>();
                price.Price = request.Price;
                db.SubmitChanges();
                return new UpdateShippingMethodPriceByShippingMethodAndCurrencyResponse();
            }
        }

        public static RemoveShippingMethodPriceByShippingMethodAndCurrencyResponse RemoveByShippingMethodAndCurrency(RemoveShippingMethodPriceByShippingMethodAndCurrencyRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Removes the single matching price; a missing method or currency faults before
                // the not-found check.
                db.ShippingMethodPrices.Remove(GetPrice(db, request.ShippingMethodId, request.CurrencyCode) ?? throw new RecordNotFoundException<ShippingMethodPrice>());
                db.SubmitChanges();
                return new RemoveShippingMethodPriceByShippingMethodAndCurrencyResponse();
            }
        }

        public static GetShippingMethodPricesByShippingMethodResponse ReadByShippingMethod(GetShippingMethodPricesByShippingMethodRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The method's existence is not checked here, so an unknown id returns an empty
                // list.
                return new GetShippingMethodPricesByShippingMethodResponse { ShippingMethodPrices = db.ShippingMethodPrices.Where(p => p.ShippingMethodId == request.ShippingMethodId).ToList() };
            }
        }

        public static GetShippingMethodPriceByCurrencyResponse ReadByShippingMethodAndCurrency(GetShippingMethodPriceByCurrencyRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Unknown method or currency still throws a fault here; only a missing price comes
                // back as null.
                return new GetShippingMethodPriceByCurrencyResponse { ShippingMethodPrice = GetPrice(db, request.ShippingMethodId, request.CurrencyCode) };
            }
        }

        private static ShippingMethodPrice GetPrice(TelravexCommerceServerDataContext db, long shippingMethodId, string currencyCode)
        {
            var currency = GetCurrency(db, shippingMethodId, currencyCode);
            // FirstOrDefault yields null when no price exists, leaving callers to throw or return
            // it.
            return db.ShippingMethodPrices.FirstOrDefault(p => p.ShippingMethodId == shippingMethodId && p.CurrencyId == currency.Id);
        }

        private static Currency GetCurrency(TelravexCommerceServerDataContext db, long shippingMethodId, string currencyCode)
        {
            // Resolving the method first gives its ShopId, so a currency code defined only in
            // another shop yields CurrencyNotFound.
            var method = db.ShippingMethods.Find(shippingMethodId) ?? throw FaultsAssembler.MakeShippingMethodPriceFaultException(ShippingMethodPriceFault.FaultDetail.NoForiegnKey);
            return db.Currencies.FirstOrDefault(c => c.ShopId == method.ShopId && c.Code == currencyCode) ?? throw FaultsAssembler.MakeShippingMethodPriceFaultException(ShippingMethodPriceFault.FaultDetail.CurrencyNotFound);
        }
    }
}
