/*
 * Handles shipping methods, their per-currency prices, and shipping labels for shipments, each in
 * its own data context. Each write first checks that its parent rows exist, then saves. All read
 * endpoints go through one private Read helper, which takes a filter on methods and an optional
 * currency code that also limits results to active methods priced in that currency. The eShip
 * members call an external client built from the static EShipUrl, so that field must be set before
 * they run.
 */
namespace Telravex.Acs.EntityServices.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ServiceModel;
    using EShip;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.ShippingMethods;
    using Telravex.Exceptions;
    using Detail = Telravex.Acs.Services.Messages.ShippingMethods.ShippingMethodFault.FaultDetail;
    using Dto = Telravex.Acs.Dto.ShippingMethods;

    public static class ShippingMethodsLogic
    {
        /// <summary>
        /// Address passed to every EShipClient this class builds. It is not set here; the eShip
        /// methods use whatever value it holds when they are called.
        /// </summary>
        public static string EShipUrl;

        public static CreateShippingMethodResponse Create(CreateShippingMethodRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                if (db.Shops.Find(request.ShopId) == null)
                {
                    throw Fault(Detail.ShopNotFound);
                }
                // The carrier must belong to the same shop as the new method, not just exist.
                CheckCarrier(db, request.CarrierId, request.ShopId);
                // A null price list becomes an empty one. Each currency code is resolved within
                // the request's shop. An unknown code throws while ToList runs, before anything is
                // added or saved.
                var prices = (request.Prices ?? new List<Dto.ShippingMethodPrice>()).Select(p => new ShippingMethodPrice
                {
                    CurrencyId = db.Currencies.Where(c => c.ShopId == request.ShopId && c.Code == p.CurrencyCode).Select(c => (long?)c.Id).FirstOrDefault() ?? throw Fault(Detail.CurrencyNotFound),
                    Price = p.Price
                }).ToList();
                var method = new ShippingMethod { ShopId = request.ShopId, CarrierId = request.CarrierId, Name = request.Name, IsActive = request.IsActive };
                db.ShippingMethods.Add(method);
                // The first save assigns the new method's ShippingMethodId, which the price rows
                // need before they can be saved in the second call.
                db.SubmitChanges();
                prices.ForEach(p => p.ShippingMethodId = method.ShippingMethodId);
                db.ShippingMethodPrices.AddRange(prices);
                db.SubmitChanges();
                return new CreateShippingMethodResponse { ShippingMethodId = method.ShippingMethodId };
            }
        }

        public static UpdateShippingMethodResponse Update(UpdateShippingMethodRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A missing method raises RecordNotFoundException here, not a ShippingMethodFault
                // as in the other operations.
                var method = db.ShippingMethods.Find(request.ShippingMethodId) ?? throw new RecordNotFoundException<ShippingMethod>();
                // The carrier is checked against the method's stored shop. The request cannot move
                // a method to another shop.
                CheckCarrier(db, request.CarrierId, method.ShopId);
                method.CarrierId = request.CarrierId;
                method.Name = request.Name;
                method.IsActive = request.IsActive;
                db.SubmitChanges();
                return new UpdateShippingMethodResponse();
            }
        }

        public static DeleteShippingMethodResponse Delete(DeleteShippingMethodRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The method and all its price rows are removed in one SubmitChanges. A missing id
                // throws before any removal.
                db.ShippingMethods.Remove(db.ShippingMethods.Find(request.ShippingMethodId) ?? throw Fault(Detail.ShippingMethodNotFound));
                db.ShippingMethodPrices.RemoveRange(db.ShippingMethodPrices.Where(p => p.ShippingMethodId == request.ShippingMethodId));
                db.SubmitChanges();
                return new DeleteShippingMethodResponse();
            }
        }

        public static GetShippingMethodResponse Read(GetShippingMethodRequest request)
        {
            // The id filter matches at most one method. With no currency code, inactive methods
            // are returned too.
            return new GetShippingMethodResponse { ShippingMethod = Read(m => m.ShippingMethodId == request.ShippingMethodId, null).FirstOrDefault() ?? throw Fault(Detail.ShippingMethodNotFound) };
        }

        public static GetShippingMethodsResponse ReadByShop(GetShippingMethodsByShopRequest request)
        {
            // Returns every method of the shop, active or not, with prices in all currencies.
            return new GetShippingMethodsResponse { ShippingMethods = Read(m => m.ShopId == request.ShopId, null) };
        }

        public static GetShippingMethodsResponse ReadActiveByShopAndCurrency(GetActiveShippingMethodsByShopAndCurrencyRequest request)
        {
            // Active filtering comes only from Read's currency argument. Methods that are inactive
            // or have no price in CurrencyCode are dropped, and only that currency's price is
            // kept.
            return new GetShippingMethodsResponse { ShippingMethods = Read(m => m.ShopId == request.ShopId, request.CurrencyCode) };
        }

        public static GetShippingMethodsResponse ReadByCarrier(GetShippingMethodsByCarrierRequest request)
        {
            return new GetShippingMethodsResponse { ShippingMethods = Read(m => m.CarrierId == request.CarrierId, null) };
        }

        public static GetShippingMethodsResponse ReadActiveByCarrierAndCurrency(GetActiveShippingMethodsByCarrierAndCurrencyRequest request)
        {
            return new GetShippingMethodsResponse { ShippingMethods = Read(m => m.CarrierId == request.CarrierId, request.CurrencyCode) };
        }

        public static GetActiveShippingMethodsByShopWitheShipResponse ReadActiveShippingMethodsByShopWitheShip(GetActiveShippingMethodsByShopWitheShipRequest request)
        {
            return new GetActiveShippingMethodsByShopWitheShipResponse
            {
                ShippingMethods = Read(m => m.ShopId == request.ShopId && m.IsActive, null),
                EShipServices = new EShipClient(EShipUrl).GetServices()
            };
        }

        public static GeteShipLabelsByShipmentFromeShipResponse GeteShipShippingMethodLabel(GeteShipLabelsByShipmentFromeShipRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shipment = db.Shipments.Find(request.ShipmentId) ?? throw Fault(Detail.ShipmentNotFound);
                // The label is requested from the eShip service before anything is stored locally.
                // The stored row copies the returned id, tracking number and label content.
                var label = new EShipClient(EShipUrl).CreateLabel(request.ServiceName, shipment.OrderId, shipment.ShipmentId, shipment.ShippingContactId);
                var stored = new ShippingLabel { ShipmentId = shipment.ShipmentId, LabelId = label.LabelId, TrackingNumber = label.TrackingNumber, Label = label.Label };
                db.ShippingLabels.Add(stored);
                db.SubmitChanges();
                return new GeteShipLabelsByShipmentFromeShipResponse { ShippingLabels = new List<ShippingLabel> { stored } };
            }
        }

        public static SaveShipLabelsByShipmentResponse SaveShippingLabelsByShipment(SaveShipLabelsByShipmentRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                if (db.Shipments.Find(request.ShipmentId) == null)
                {
                    throw Fault(Detail.ShipmentNotFound);
                }
                // Replaces the shipment's labels: existing rows are removed and the new ones added
                // in a single SubmitChanges. An empty list clears them.
                db.ShippingLabels.RemoveRange(db.ShippingLabels.Where(l => l.ShipmentId == request.ShipmentId));
                db.ShippingLabels.AddRange(request.ShippingLabels.Select(l => new ShippingLabel { ShipmentId = request.ShipmentId, LabelId = l.LabelId, TrackingNumber = l.TrackingNumber, Label = l.Label }));
                db.SubmitChanges();
                return new SaveShipLabelsByShipmentResponse();
            }
        }

        public static GetShipLabelsByShipmentResponse GetShippingLabelsByShipment(GetShipLabelsByShipmentRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Does not check that the shipment exists. An unknown id yields an empty list,
                // ordered by label id.
                return new GetShipLabelsByShipmentResponse { ShippingLabels = db.ShippingLabels.Where(l => l.ShipmentId == request.ShipmentId).OrderBy(l => l.ShippingLabelId).ToList() };
            }
        }

        private static List<Dto.ShippingMethod> Read(Expression<Func<ShippingMethod, bool>> filter, string activeInCurrencyCode)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Composed query that is not run here. It is used inside the method filter and
                // again to load prices. With a currency code, only that currency's prices remain.
                var prices = from p in db.ShippingMethodPrices
                             join c in db.Currencies on p.CurrencyId equals c.Id
                             where activeInCurrencyCode == null || c.Code == activeInCurrencyCode
                             select new { p.ShippingMethodId, c.Code, p.Price };
                // With a currency code, a method passes only if it is active and has a price in
                // that currency. For example, an active method priced in USD and EUR passes for
                // "EUR" and is returned with only its EUR price. Results are ordered by name.
                var methods = db.ShippingMethods.Where(filter)
                    .Where(m => activeInCurrencyCode == null || (m.IsActive && prices.Any(p => p.ShippingMethodId == m.ShippingMethodId)))
                    .OrderBy(m => m.Name)
                    .ToList();
                var ids = methods.Select(m => m.ShippingMethodId).ToList();
                // Loads all needed prices in one query and groups them per method in memory. A
                // method with no prices gets an empty list.
                var found = prices.Where(p => ids.Contains(p.ShippingMethodId)).ToList();
                return methods.Select(m => new Dto.ShippingMethod
                {
                    ShippingMethodId = m.ShippingMethodId,
                    ShopId = m.ShopId,
                    CarrierId = m.CarrierId,
                    Name = m.Name,
                    IsActive = m.IsActive,
                    Prices = found.Where(p => p.ShippingMethodId == m.ShippingMethodId).Select(p => new Dto.ShippingMethodPrice { CurrencyCode = p.Code, Price = p.Price }).ToList()
                }).ToList();
            }
        }

        private static void CheckCarrier(TelravexCommerceServerDataContext db, long carrierId, long shopId)
        {
            // Passes only when the carrier exists and belongs to the given shop. Otherwise it
            // throws CarrierNotFound.
            if (!db.Carriers.Any(c => c.CarrierId == carrierId && c.ShopId == shopId))
            {
                throw Fault(Detail.CarrierNotFound);
            }
        }

        private static FaultException<ShippingMethodFault> Fault(Detail detail)
        {
            // Centralises how fault details become the FaultException thrown to callers.
            return FaultsAssembler.MakeShippingMethodFaultException(detail);
        }
    }
}
