/*
 * Data operations for affiliates: create, update, delete, a duplicate-code check, and reads by id,
 * by code and by search term. Each call opens and disposes its own data context. Reads project
 * entities to the DTO through the private Read helper. Lookups by id throw
 * RecordNotFoundException, while reads by code or term return null or an empty list.
 */
namespace Telravex.Acs.Services.Logics
{
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Affiliates;
    using Telravex.Exceptions;
    using Dto = Telravex.Acs.Dto.Affiliates;

    public static class AffiliatesLogic
    {
        /// <summary>
        /// True when another affiliate of the same shop already uses the code; excluding the given
        /// id keeps an affiliate being updated from clashing with itself.
        /// </summary>
        public static bool IsDuplicate(string code, long id, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Affiliates.Any(a => a.ShopId == shopId && a.Code == code && a.AffiliateId != id);
            }
        }

        public static CreateAffiliateResponse CreateAffiliate(CreateAffiliateRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Does not call IsDuplicate; the code is stored as given.
                var affiliate = new Affiliate { ShopId = request.Affiliate.ShopId, Code = request.Affiliate.Code, Name = request.Affiliate.Name, IsActive = request.Affiliate.IsActive };
                db.Affiliates.Add(affiliate);
                db.SubmitChanges();
                // AffiliateId is read after SubmitChanges, once the entity has been saved.
                return new CreateAffiliateResponse { AffiliateId = affiliate.AffiliateId };
            }
        }

        public static UpdateAffiliateResponse UpdateAffiliate(UpdateAffiliateRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Matching on both id and shop id reports an affiliate of another shop as not
                // found, and ShopId itself is never changed.
                var affiliate = db.Affiliates.FirstOrDefault(a => a.AffiliateId == request.Affiliate.Id && a.ShopId == request.Affiliate.ShopId) ?? throw new RecordNotFoundException<Dto.Affiliate>();
                affiliate.Code = request.Affiliate.Code;
                affiliate.Name = request.Affiliate.Name;
                affiliate.IsActive = request.Affiliate.IsActive;
                db.SubmitChanges();
                return new UpdateAffiliateResponse();
            }
        }

        public static DeleteAffiliateResponse DeleteAffiliate(DeleteAffiliateRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Find throws before anything is removed; the affiliate and all its prices go in
                // one SubmitChanges, and no shop check is made here.
                db.Affiliates.Remove(db.Affiliates.Find(request.AffiliateId) ?? throw new RecordNotFoundException<Dto.Affiliate>());
                db.AffiliatePrices.RemoveRange(db.AffiliatePrices.Where(p => p.AffiliateId == request.AffiliateId));
                db.SubmitChanges();
                return new DeleteAffiliateResponse();
            }
        }

        public static Dto.Affiliate ReadAffiliate(long affiliateId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws when no affiliate has the id, unlike ReadAffiliateByCode, which returns a
                // null Affiliate.
                return Read(db.Affiliates.Where(a => a.AffiliateId == affiliateId)).FirstOrDefault() ?? throw new RecordNotFoundException<Dto.Affiliate>();
            }
        }

        public static ReadAffiliateResponse ReadAffiliateByCode(ReadAffiliateByCodeRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new ReadAffiliateResponse { Affiliate = Read(db.Affiliates.Where(a => a.ShopId == request.ShopId && a.Code == request.Code)).FirstOrDefault() };
            }
        }

        public static ReadAffiliateBySearchTermResponse ReadAffiliateBySearchTerm(ReadAffiliateBySearchTermRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Wrapping in % gives a contains-match, so "ab" matches "cabin", and any % or _ in
                // the term acts as a LIKE wildcard; a null term gives "%%", which matches every
                // non-null code or name in the shop.
                var term = "%" + request.SearchTerm + "%";
                return new ReadAffiliateBySearchTermResponse
                {
                    Affiliates = Read(db.Affiliates.Where(a => a.ShopId == request.ShopId && (EF.Functions.Like(a.Code, term) || EF.Functions.Like(a.Name, term))).OrderBy(a => a.Name)).ToList()
                };
            }
        }

        /// <summary>
        /// Kept as IQueryable, so the FirstOrDefault or ToList a caller adds runs together with
        /// this projection in one query.
        /// </summary>
        private static IQueryable<Dto.Affiliate> Read(IQueryable<Affiliate> affiliates)
        {
            return affiliates.Select(a => new Dto.Affiliate { Id = a.AffiliateId, ShopId = a.ShopId, Code = a.Code, Name = a.Name, IsActive = a.IsActive });
        }
    }
}
