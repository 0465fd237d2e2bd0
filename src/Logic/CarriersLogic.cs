/*
 * Carrier records are created, updated, deleted and read here. Each call opens its own data
 * context and disposes it before returning, so the entities handed back are detached. Lookups by
 * id throw RecordNotFoundException when nothing matches.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Carriers;
    using Telravex.Exceptions;

    public static class CarriersLogic
    {
        public static long Create(CreateCarrierRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var carrier = new Carrier { ShopId = request.ShopId, Name = request.Name, IsActive = request.IsActive };
                db.Carriers.Add(carrier);
                db.SubmitChanges();
                // The id is read after SubmitChanges, so it carries the key the row got on save.
                return carrier.CarrierId;
            }
        }

        /// <summary>
        /// Only Name and IsActive change; the shop a carrier belongs to stays as stored.
        /// </summary>
        public static void Update(UpdateCarrierRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var carrier = db.Carriers.Find(request.CarrierId) ?? throw new RecordNotFoundException<Carrier>();
                carrier.Name = request.Name;
                carrier.IsActive = request.IsActive;
                db.SubmitChanges();
            }
        }

        public static void Delete(long carrierId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Carriers.Remove(db.Carriers.Find(carrierId) ?? throw new RecordNotFoundException<Carrier>());
                db.SubmitChanges();
            }
        }

        public static Carrier ReadCarrier(long carrierId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Carriers.Find(carrierId) ?? throw new RecordNotFoundException<Carrier>();
            }
        }

        public static List<Carrier> ReadByShop(long shopId, bool active)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // With active true only active carriers are returned. With false the flag is
                // ignored, and active and inactive carriers come back together.
                return db.Carriers.Where(c => c.ShopId == shopId && (!active || c.IsActive)).ToList();
            }
        }
    }
}
