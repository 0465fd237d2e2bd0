/*
 * Maintains a shop's recurring profiles, each a name plus a cycle length given as a count and a
 * duration modifier, and the link rows tying profiles to products. Create and Update first pass
 * through CheckUnique, which keeps names and cycle lengths distinct within a shop; the read
 * methods share Select, which sorts by name and projects to DTOs inside the query.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.RecurringProfiles;
    using Telravex.Exceptions;
    using RecurringProfileDto = Telravex.Acs.Dto.RecurringProfiles.RecurringProfile;

    public static class RecurringProfilesLogic
    {
        public static void Create(RecurringProfileDto profile)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Passing 0 as the excluded id makes the check cover every profile in the shop
                // unless one is stored with id 0.
                CheckUnique(db, profile.ShopId, profile, 0);
                db.RecurringProfiles.Add(new RecurringProfile { ShopId = profile.ShopId, Name = profile.Name, InitialCycleDuration = profile.InitialCycleDuration, DurationModifierId = profile.DurationModifierId, IsActive = profile.IsActive });
                db.SubmitChanges();
            }
        }

        public static void Update(RecurringProfileDto profile)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var stored = db.RecurringProfiles.Find(profile.Id) ?? throw new RecordNotFoundException<RecurringProfile>();
                // The shop comes from the stored row, so the DTO's ShopId is ignored, and the
                // profile's own id is excluded so resaving unchanged values passes.
                CheckUnique(db, stored.ShopId, profile, stored.RecurringProfileId);
                stored.Name = profile.Name;
                stored.InitialCycleDuration = profile.InitialCycleDuration;
                stored.DurationModifierId = profile.DurationModifierId;
                stored.IsActive = profile.IsActive;
                db.SubmitChanges();
            }
        }

        public static void Delete(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The not-found check runs before any link is touched; ExecuteDelete then removes
                // the product links at once, while the profile row is removed only at
                // SubmitChanges.
                db.RecurringProfiles.Remove(db.RecurringProfiles.Find(id) ?? throw new RecordNotFoundException<RecurringProfile>());
                db.ProductRecurringProfiles.Where(l => l.RecurringProfileId == id).ExecuteDelete();
                db.SubmitChanges();
            }
        }

        public static RecurringProfileDto GetById(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.RecurringProfiles.Where(p => p.RecurringProfileId == id)).FirstOrDefault();
            }
        }

        public static RecurringProfileDto GetByName(string name, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null when the shop has no profile with that name.
                return Select(db.RecurringProfiles.Where(p => p.ShopId == shopId && p.Name == name)).FirstOrDefault();
            }
        }

        public static List<RecurringProfileDto> GetRecurringProfiles(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.RecurringProfiles.Where(p => p.ShopId == shopId)).ToList();
            }
        }

        public static List<DurationModifier> GetAllModifiers()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Modifiers come back in id order, the ids that RecurringOrdersLogic.Next switches
                // on.
                return db.DurationModifiers.OrderBy(m => m.DurationModifierId).ToList();
            }
        }

        public static void AddProduct(long productId, List<long> profileIds)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var linked = db.ProductRecurringProfiles.Where(l => l.ProductId == productId).Select(l => l.RecurringProfileId).ToList();
                // Except drops ids already linked and repeats within the list: with links 1 and 2,
                // input 2, 3, 3 adds one link for 3. Ids are not checked against stored profiles.
                db.ProductRecurringProfiles.AddRange(profileIds.Except(linked).Select(p => new ProductRecurringProfile { ProductId = productId, RecurringProfileId = p }));
                db.SubmitChanges();
            }
        }

        public static void RemoveProduct(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // ExecuteDelete runs straight against the database, so no SubmitChanges follows.
                db.ProductRecurringProfiles.Where(l => l.ProductId == productId).ExecuteDelete();
            }
        }

        public static List<RecurringProfileDto> GetByProductId(long productId)
        {
            return GetByProduct(productId, false);
        }

        public static List<RecurringProfileDto> GetActiveByProductId(long productId)
        {
            return GetByProduct(productId, true);
        }

        public static bool IsProductInProfile(long productId, long profileId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.ProductRecurringProfiles.Any(l => l.RecurringProfileId == profileId && l.ProductId == productId);
            }
        }

        private static List<RecurringProfileDto> GetByProduct(long productId, bool active)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // With active false every linked profile is returned; with true only those flagged
                // IsActive.
                return Select(db.RecurringProfiles.Where(p => (!active || p.IsActive) && db.ProductRecurringProfiles.Any(l => l.RecurringProfileId == p.RecurringProfileId && l.ProductId == productId))).ToList();
            }
        }

        /// <summary>
        /// The ordering and projection stay part of the query, so the callers' FirstOrDefault and
        /// ToList run them in the database.
        /// </summary>
        private static IQueryable<RecurringProfileDto> Select(IQueryable<RecurringProfile> profiles)
        {
            return profiles.OrderBy(p => p.Name).Select(p => new RecurringProfileDto { Id = p.RecurringProfileId, ShopId = p.ShopId, Name = p.Name, InitialCycleDuration = p.InitialCycleDuration, DurationModifierId = p.DurationModifierId, IsActive = p.IsActive });
        }

        /// <summary>
        /// Name is checked before cycle length, so a profile clashing on both reports
        /// DuplicateProfile. For example, an existing profile with duration 1 and modifier 3
        /// rejects a differently named new one with 1 and 3 as DuplicateInitialCycleDuration.
        /// </summary>
        private static void CheckUnique(TelravexCommerceServerDataContext db, long shopId, RecurringProfileDto profile, long id)
        {
            var others = db.RecurringProfiles.Where(p => p.ShopId == shopId && p.RecurringProfileId != id);
            if (others.Any(p => p.Name == profile.Name))
            {
                throw FaultsAssembler.MakeRecurringProfilesFaultException(RecurringProfilesFault.FaultDetail.DuplicateProfile);
            }
            if (others.Any(p => p.InitialCycleDuration == profile.InitialCycleDuration && p.DurationModifierId == profile.DurationModifierId))
            {
                throw FaultsAssembler.MakeRecurringProfilesFaultException(RecurringProfilesFault.FaultDetail.DuplicateInitialCycleDuration);
            }
        }
    }
}
