/*
 * Maintains named price tiers per shop and returns them as DTOs. Create and Update both go through
 * CheckUnique, which keeps tier names unique within a shop, and deleting a tier also deletes the
 * product prices set for it.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.PriceTier;
    using Telravex.Exceptions;
    using PriceTiersDto = Telravex.Acs.Dto.PriceTiers;

    public static class PriceTiersLogic
    {
        public static void Create(CreatePriceTierRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // 0 is passed as the excluded id, so any tier of the shop with this name blocks
                // the create.
                CheckUnique(db, request.ShopId, request.Name, 0);
                db.PriceTiers.Add(new PriceTier { ShopId = request.ShopId, Name = request.Name });
                db.SubmitChanges();
            }
        }

        public static void Update(UpdatePriceTierRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var tier = db.PriceTiers.Find(request.Id) ?? throw new RecordNotFoundException<PriceTier>();
                // The shop comes from the stored tier, so a rename cannot move a tier to another
                // shop.
                CheckUnique(db, tier.ShopId, request.Name, tier.PriceTierId);
                tier.Name = request.Name;
                db.SubmitChanges();
            }
        }

        public static void Delete(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.PriceTiers.Remove(db.PriceTiers.Find(id) ?? throw new RecordNotFoundException<PriceTier>());
                // ExecuteDelete removes the tier prices at once, before SubmitChanges removes the
                // tier tracked above.
                db.ProductTierPrices.Where(p => p.PriceTierId == id).ExecuteDelete();
                db.SubmitChanges();
            }
        }

        public static PriceTiersDto.PriceTier GetById(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An unknown id throws instead of returning null.
                return Select(db.PriceTiers.Where(t => t.PriceTierId == id)).FirstOrDefault() ?? throw new RecordNotFoundException<PriceTier>();
            }
        }

        public static List<PriceTiersDto.PriceTier> GetPriceTiers(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.PriceTiers.Where(t => t.ShopId == shopId).OrderBy(t => t.Name)).ToList();
            }
        }

        /// <summary>
        /// Stays an IQueryable, so the projection is part of the database query and only the three
        /// mapped columns are read.
        /// </summary>
        private static IQueryable<PriceTiersDto.PriceTier> Select(IQueryable<PriceTier> tiers)
        {
            return tiers.Select(t => new PriceTiersDto.PriceTier { Id = t.PriceTierId, ShopId = t.ShopId, Name = t.Name });
        }

        private static void CheckUnique(TelravexCommerceServerDataContext db, long shopId, string name, long id)
        {
            // The tier being renamed is excluded, so renaming tier 5 from Gold to Gold finds only
            // itself and passes.
            if (db.PriceTiers.Any(t => t.ShopId == shopId && t.Name == name && t.PriceTierId != id))
            {
                throw new FaultException(string.Format("A price tier named {0} already exists.", name));
            }
        }
    }
}
