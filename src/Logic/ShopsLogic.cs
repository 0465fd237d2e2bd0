/*
 * Manages shops and their per-shop data: translations, locales, configuration entries, activity
 * log, reports, page anchors, sitemap access by role, and secret questions. Shop reads go through
 * Single or Page, which pass a query factory to Read. Read returns each shop with the translation
 * for the requested locale code, falling back to the shop's default locale. CreateShop and
 * UpdateShop both store a shop's name, URL and translations through Write. Access works out
 * sitemap access from RoleSitemap rows keyed by shop, sitemap and role, and UpdateSitemapRoles
 * replaces those rows for one role as a whole.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Shops;
    using Telravex.Exceptions;
    using ShopsDto = Telravex.Acs.Dto.Shops;

    public static class ShopsLogic
    {
        /// <summary>
        /// The caller supplies ShopId. It is not generated here, and Write saves the new row.
        /// </summary>
        public static CreateShopResponse CreateShop(CreateShopRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shop = new Shop { ShopId = request.Shop.Id };
                db.Shops.Add(shop);
                Write(db, shop, request.Shop);
                return new CreateShopResponse { ShopId = shop.ShopId };
            }
        }

        /// <summary>
        /// Refuses an update that would leave the default locale without a translation.
        /// </summary>
        public static UpdateShopResponse UpdateShop(UpdateShopRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shop = RequireShop(db, request.Shop.Id);
                // Uses the request's translations when given, since Write will replace the stored
                // ones with them. Otherwise it checks the stored ones. With default locale 2 and
                // request translations for 1 and 3, this throws before anything is written.
                var translated = request.Shop.Translations?.Select(t => t.LocaleId).ToList()
                    ?? db.ShopTranslations.Where(t => t.ShopId == shop.ShopId).Select(t => t.LocaleId).ToList();
                if (shop.DefaultLocaleId != null && !translated.Contains(shop.DefaultLocaleId.Value))
                {
                    throw new DefaultLocaleTranslationNotDefinedException();
                }
                Write(db, shop, request.Shop);
                return new UpdateShopResponse();
            }
        }

        /// <summary>
        /// Deletes the shop's translations, locales and configuration entries, then the shop
        /// itself.
        /// </summary>
        public static DeleteShopResponse DeleteShop(DeleteShopRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shop = RequireShop(db, request.ShopId);
                // ExecuteDelete runs against the database at once, without waiting for
                // SubmitChanges. These child rows are gone before the shop row's removal is saved.
                db.ShopTranslations.Where(t => t.ShopId == shop.ShopId).ExecuteDelete();
                db.ShopLocales.Where(l => l.ShopId == shop.ShopId).ExecuteDelete();
                db.ShopConfigurations.Where(c => c.ShopId == shop.ShopId).ExecuteDelete();
                db.Shops.Remove(shop);
                db.SubmitChanges();
                return new DeleteShopResponse();
            }
        }

        /// <summary>
        /// Returns null when no shop has this id.
        /// </summary>
        public static ShopsDto.Shop GetShop(long shopId, string languageLocalization)
        {
            return Single(db => db.Shops.Where(s => s.ShopId == shopId), languageLocalization);
        }

        /// <summary>
        /// Takes the first shop with this name, or null.
        /// </summary>
        public static ShopResponse GetShopByName(GetShopByNameRequest request)
        {
            return new ShopResponse { Shop = Single(db => db.Shops.Where(s => s.Name == request.Name), request.LanguageLocalization) };
        }

        /// <summary>
        /// Takes the first shop with this URL, or null.
        /// </summary>
        public static ShopResponse GetShopByUrl(GetShopByNameRequest request)
        {
            return new ShopResponse { Shop = Single(db => db.Shops.Where(s => s.Url == request.Url), request.LanguageLocalization) };
        }

        public static ShopsResponse GetShops(GetShopsRequest request)
        {
            return Page(request, db => db.Shops);
        }

        /// <summary>
        /// Passes only the language on, so paging uses the request type's defaults. A non-positive
        /// RowsPerPage makes Page return every shop.
        /// </summary>
        public static ShopsResponse GetShopsAll(GetShopsAllRequest request)
        {
            return Page(new GetShopsRequest { LanguageLocalization = request.LanguageLocalization }, db => db.Shops);
        }

        /// <summary>
        /// Substring match on name or URL. A null term becomes empty, which matches every shop.
        /// </summary>
        public static ShopsResponse SearchShops(SearchShopsRequest request)
        {
            var term = request.SearchTerm ?? string.Empty;
            return Page(request, db => db.Shops.Where(s => s.Name.Contains(term) || s.Url.Contains(term)));
        }

        /// <summary>
        /// Resetting the id to 0 lets the database assign a new key even if the caller set one.
        /// </summary>
        public static long CreateShopConfiguration(ShopConfiguration configuration)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                configuration.ShopConfigurationId = 0;
                db.ShopConfigurations.Add(configuration);
                db.SubmitChanges();
                return configuration.ShopConfigurationId;
            }
        }

        /// <summary>
        /// Copies only Type, Key and Value, so an entry never moves to another shop.
        /// </summary>
        public static long UpdateShopConfiguration(ShopConfiguration configuration)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var existing = db.ShopConfigurations.Find(configuration.ShopConfigurationId) ?? throw new RecordNotFoundException<ShopConfiguration>();
                existing.Type = configuration.Type;
                existing.Key = configuration.Key;
                existing.Value = configuration.Value;
                db.SubmitChanges();
                return existing.ShopConfigurationId;
            }
        }

        public static void DeleteShopConfiguration(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws when the entry does not exist.
                db.ShopConfigurations.Remove(db.ShopConfigurations.Find(id) ?? throw new RecordNotFoundException<ShopConfiguration>());
                db.SubmitChanges();
            }
        }

        public static ShopConfiguration GetShopConfigurationById(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null when the id is unknown.
                return db.ShopConfigurations.Find(id);
            }
        }

        /// <summary>
        /// Matches the key across all types and returns the first hit, or null.
        /// </summary>
        public static ShopConfiguration GetShopConfigurationByKey(string key, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.ShopConfigurations.FirstOrDefault(c => c.ShopId == shopId && c.Key == key);
            }
        }

        public static List<ShopConfiguration> GetShopConfigurationByShopId(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Sorted by type, then key.
                return db.ShopConfigurations.Where(c => c.ShopId == shopId).OrderBy(c => c.Type).ThenBy(c => c.Key).ToList();
            }
        }

        public static List<ShopConfiguration> GetShopConfigurationByShopAndType(long shopId, string typeName)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.ShopConfigurations.Where(c => c.ShopId == shopId && c.Type == typeName).OrderBy(c => c.Key).ToList();
            }
        }

        /// <summary>
        /// Inserts or updates: a repeated call only changes IsActive on the existing shop-locale
        /// row. Both the shop and the locale must exist.
        /// </summary>
        public static AddLocaleResponse AddLocale(AddLocaleRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireShop(db, request.ShopId);
                if (db.Locales.Find(request.LocaleId) == null)
                {
                    throw new RecordNotFoundException<Locale>();
                }
                var shopLocale = db.ShopLocales.FirstOrDefault(l => l.ShopId == request.ShopId && l.LocaleId == request.LocaleId);
                if (shopLocale == null)
                {
                    db.ShopLocales.Add(new ShopLocale { ShopId = request.ShopId, LocaleId = request.LocaleId, IsActive = request.IsActive });
                }
                else
                {
                    shopLocale.IsActive = request.IsActive;
                }
                db.SubmitChanges();
                return new AddLocaleResponse();
            }
        }

        /// <summary>
        /// The locale must already belong to the shop, active or not, before it can become the
        /// default.
        /// </summary>
        public static ChangeLocaleResponse ChangeLocale(ChangeLocaleRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shop = RequireShop(db, request.ShopId);
                if (!db.ShopLocales.Any(l => l.ShopId == request.ShopId && l.LocaleId == request.LocaleId))
                {
                    throw new RecordNotFoundException<ShopLocale>();
                }
                shop.DefaultLocaleId = request.LocaleId;
                db.SubmitChanges();
                return new ChangeLocaleResponse();
            }
        }

        /// <summary>
        /// The default locale is protected. Other locales are deleted at once through
        /// ExecuteDelete, and a locale not linked to the shop is a no-op.
        /// </summary>
        public static RemoveLocaleResponse RemoveLocale(RemoveLocaleRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                if (RequireShop(db, request.ShopId).DefaultLocaleId == request.LocaleId)
                {
                    throw new InvalidOperationException("The default locale of a shop cannot be removed.");
                }
                db.ShopLocales.Where(l => l.ShopId == request.ShopId && l.LocaleId == request.LocaleId).ExecuteDelete();
                return new RemoveLocaleResponse();
            }
        }

        /// <summary>
        /// Stamps the entry in UTC and returns the id the save assigns.
        /// </summary>
        public static AddActivityResponse AddActivity(AddActivityRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var activity = new ShopActivity { ShopId = request.ShopId, UserName = request.UserName, Description = request.Description, DateCreated = DateTime.UtcNow };
                db.ShopActivities.Add(activity);
                db.SubmitChanges();
                return new AddActivityResponse { ShopActivityId = activity.ShopActivityId };
            }
        }

        public static List<Report> GetReportsByShop(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Sorted by report name.
                return db.Reports.Where(r => r.ShopId == shopId).OrderBy(r => r.Name).ToList();
            }
        }

        public static Report GetShopReportByName(long shopId, string name)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null when the shop has no report with this name.
                return db.Reports.FirstOrDefault(r => r.ShopId == shopId && r.Name == name);
            }
        }

        public static GetImportSchemaByTypeResponse GetImportSchemaByType(string entity, long shopId)
        {
            // Hands the entity name to ImportExportLogic.GetSchema.
            return new GetImportSchemaByTypeResponse { Fields = ImportExportLogic.GetSchema(entity) };
        }

        public static GetActivePageAnchorsBySearchResponse GetPageAnchorsBySearch(GetActivePageAnchorsBySearchRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null term becomes empty, which matches every active anchor for the shop and
                // language.
                var term = request.SearchTerm ?? string.Empty;
                var anchors = ActivePageAnchors(db, request.ShopId, request.LanguageLocalization).Where(a => a.Title.Contains(term) || a.Content.Contains(term));
                return new GetActivePageAnchorsBySearchResponse { PageAnchors = anchors.ToList() };
            }
        }

        public static List<PageAnchor> GetPageAnchorsByPanes(List<string> panes, long shopId, string languageLocalization)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An empty panes list gives no anchors.
                return ActivePageAnchors(db, shopId, languageLocalization).Where(a => panes.Contains(a.Pane)).ToList();
            }
        }

        public static PageAnchor GetPageAnchorByName(long shopId, string name)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Active anchors only, with no locale filter. Returns the first match or null.
                return db.PageAnchors.FirstOrDefault(a => a.ShopId == shopId && a.IsActive && a.Name == name);
            }
        }

        public static List<Sitemap> GetActiveSitemaps()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Sorted by SortOrder, with SitemapId breaking ties.
                return db.Sitemaps.Where(s => s.IsActive).OrderBy(s => s.SortOrder).ThenBy(s => s.SitemapId).ToList();
            }
        }

        public static List<ShopsDto.SitemapRole> GetSitemapsByRoleForAssociation(string role, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Lists every active sitemap with HasAccess set for the role. An unknown role name
                // gives HasAccess false on every row.
                return Access(db, db.Sitemaps.Where(s => s.IsActive), shopId, db.Roles.Where(r => r.Name == role).Select(r => r.RoleId)).ToList();
            }
        }

        /// <summary>
        /// Replaces all sitemap grants for one role in one shop with the entries whose HasAccess is
        /// true. An empty list removes all access.
        /// </summary>
        public static void UpdateSitemapRoles(long shopId, string role, List<ShopsDto.SitemapRole> sitemapsRole)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws before changing anything when the role name is unknown.
                var roleId = db.Roles.Where(r => r.Name == role).Select(r => (long?)r.RoleId).FirstOrDefault() ?? throw new RecordNotFoundException<Role>();
                db.RoleSitemaps.RemoveRange(db.RoleSitemaps.Where(r => r.ShopId == shopId && r.RoleId == roleId));
                // Distinct collapses repeated sitemap ids, so each grant is stored once. The
                // removals and additions are saved together by the next SubmitChanges.
                db.RoleSitemaps.AddRange(sitemapsRole.Where(s => s.HasAccess).Select(s => s.SitemapId).Distinct()
                    .Select(id => new RoleSitemap { ShopId = shopId, RoleId = roleId, SitemapId = id }));
                db.SubmitChanges();
            }
        }

        public static List<Sitemap> GetSitemapsByUser(long userId, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Deferred query: it runs as a subquery of the sitemap query below.
                var roleIds = db.UserRoles.Where(u => u.UserId == userId).Select(u => u.RoleId);
                // A sitemap is included when any of the user's roles grants it in this shop.
                return db.Sitemaps.Where(s => s.IsActive && db.RoleSitemaps.Any(r => r.ShopId == shopId && r.SitemapId == s.SitemapId && roleIds.Contains(r.RoleId)))
                    .OrderBy(s => s.SortOrder).ThenBy(s => s.SitemapId).ToList();
            }
        }

        public static ShopsDto.SitemapRole GetSitemapAccessByNameAndUser(long userId, long shopId, string sitemapName)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var roleIds = db.UserRoles.Where(u => u.UserId == userId).Select(u => u.RoleId);
                // Returns null when no active sitemap has this name. HasAccess is true when any of
                // the user's roles grants it.
                return Access(db, db.Sitemaps.Where(s => s.IsActive && s.Name == sitemapName), shopId, roleIds).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the id assigned by the save.
        /// </summary>
        public static long CreateSecretQuestion(ShopsDto.SecretQuestion secretQuestion)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var row = new SecretQuestion { ShopId = secretQuestion.ShopId, Question = secretQuestion.Question };
                db.SecretQuestions.Add(row);
                db.SubmitChanges();
                return row.SecretQuestionId;
            }
        }

        /// <summary>
        /// Changes only the question text, and throws when the row is missing.
        /// </summary>
        public static void UpdateSecretQuestion(ShopsDto.SecretQuestion secretQuestion)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var row = db.SecretQuestions.Find(secretQuestion.Id) ?? throw new RecordNotFoundException<SecretQuestion>();
                row.Question = secretQuestion.Question;
                db.SubmitChanges();
            }
        }

        public static void DeleteSecretQuestion(long secretQuestionId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws when the row is missing.
                db.SecretQuestions.Remove(db.SecretQuestions.Find(secretQuestionId) ?? throw new RecordNotFoundException<SecretQuestion>());
                db.SubmitChanges();
            }
        }

        public static ShopsDto.SecretQuestion SecretQuestionGetById(long secretQuestionId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null when no question has this id.
                return SecretQuestions(db).FirstOrDefault(q => q.Id == secretQuestionId);
            }
        }

        public static List<ShopsDto.SecretQuestion> SecretQuestionGetByShop(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Sorted by id.
                return SecretQuestions(db).Where(q => q.ShopId == shopId).OrderBy(q => q.Id).ToList();
            }
        }

        /// <summary>
        /// Finds the customer's user account and returns that user's secret question, or null.
        /// </summary>
        public static ShopsDto.SecretQuestion SecretQuestionGetByCustomer(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return UserSecretQuestion(db, from c in db.Customers
                                              join u in db.Users on c.UserId equals u.UserId
                                              where c.CustomerId == customerId
                                              select u);
            }
        }

        public static ShopsDto.SecretQuestion SecretQuestionGetByUsername(string username)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns null when the user is unknown or has no secret question.
                return UserSecretQuestion(db, db.Users.Where(u => u.UserName == username));
            }
        }

        /// <summary>
        /// Shared existence check that throws RecordNotFoundException for an unknown shop id.
        /// </summary>
        private static Shop RequireShop(TelravexCommerceServerDataContext db, long shopId)
        {
            return db.Shops.Find(shopId) ?? throw new RecordNotFoundException<Shop>();
        }

        /// <summary>
        /// Saves name and URL first, then replaces translations only when the dto has them. A null
        /// list leaves the stored rows alone, while an empty list deletes them all.
        /// </summary>
        private static void Write(TelravexCommerceServerDataContext db, Shop shop, ShopsDto.Shop dto)
        {
            shop.Name = dto.Name;
            shop.Url = dto.Url;
            db.SubmitChanges();
            if (dto.Translations != null)
            {
                db.ShopTranslations.RemoveRange(db.ShopTranslations.Where(t => t.ShopId == shop.ShopId));
                db.ShopTranslations.AddRange(dto.Translations.Select(t => new ShopTranslation { ShopId = shop.ShopId, LocaleId = t.LocaleId, Name = t.Name, Description = t.Description }));
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Reads the first shop matching the query and attaches all of its translations. Returns
        /// null when nothing matches.
        /// </summary>
        private static ShopsDto.Shop Single(Func<TelravexCommerceServerDataContext, IQueryable<Shop>> query, string languageLocalization)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shop = Read(db, query(db), languageLocalization).FirstOrDefault();
                if (shop != null)
                {
                    shop.Translations = db.ShopTranslations.Where(t => t.ShopId == shop.Id)
                        .Select(t => new ShopsDto.ShopTranslation { LocaleId = t.LocaleId, Name = t.Name, Description = t.Description }).ToList();
                }
                return shop;
            }
        }

        /// <summary>
        /// Counts before paging, so TotalCount covers all matches. Sorting by name, then id, keeps
        /// pages stable.
        /// </summary>
        private static ShopsResponse Page(GetShopsRequest request, Func<TelravexCommerceServerDataContext, IQueryable<Shop>> query)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var found = query(db);
                var total = found.Count();
                // A non-positive page size means one page holding every match.
                var rows = request.RowsPerPage > 0 ? request.RowsPerPage : total;
                // Page numbers start at 1, and anything below 1 gives the first page. With 45
                // shops, 20 rows per page and page 3, it skips 40 and returns 5.
                var page = found.OrderBy(s => s.Name).ThenBy(s => s.ShopId).Skip(Math.Max(request.PageNumber - 1, 0) * rows).Take(rows);
                return new ShopsResponse { Shops = Read(db, page, request.LanguageLocalization), TotalCount = total };
            }
        }

        /// <summary>
        /// Projects each shop with one translation for the given locale code.
        /// </summary>
        private static List<ShopsDto.Shop> Read(TelravexCommerceServerDataContext db, IQueryable<Shop> shops, string languageLocalization)
        {
            // An unknown code gives a null id, so only the default-locale translation can match.
            var localeId = db.Locales.Where(l => l.Code == languageLocalization).Select(l => (long?)l.LocaleId).FirstOrDefault();
            return (from s in shops
                    let t = db.ShopTranslations.Where(x => x.ShopId == s.ShopId && (x.LocaleId == localeId || x.LocaleId == s.DefaultLocaleId))
                        .OrderBy(x => x.LocaleId == localeId ? 0 : 1).FirstOrDefault()
                    select new ShopsDto.Shop { Id = s.ShopId, Name = s.Name, Url = s.Url, DefaultLocaleId = s.DefaultLocaleId, LocalizedName = t.Name, Description = t.Description }).ToList();
        }

        /// <summary>
        /// Active anchors for a shop, sorted by pane, sort order, then id. A null language includes
        /// every locale.
        /// </summary>
        private static IQueryable<PageAnchor> ActivePageAnchors(TelravexCommerceServerDataContext db, long shopId, string languageLocalization)
        {
            return from a in db.PageAnchors
                   where a.ShopId == shopId && a.IsActive && (languageLocalization == null || db.Locales.Any(l => l.LocaleId == a.LocaleId && l.Code == languageLocalization))
                   orderby a.Pane, a.SortOrder, a.PageAnchorId
                   select a;
        }

        /// <summary>
        /// Builds one SitemapRole per sitemap in the order of SortOrder, then id.
        /// </summary>
        private static IQueryable<ShopsDto.SitemapRole> Access(TelravexCommerceServerDataContext db, IQueryable<Sitemap> sitemaps, long shopId, IQueryable<long> roleIds)
        {
            return from s in sitemaps
                   orderby s.SortOrder, s.SitemapId
                   select new ShopsDto.SitemapRole
                   {
                       SitemapId = s.SitemapId,
                       Name = s.Name,
                       Url = s.Url,
                       HasAccess = db.RoleSitemaps.Any(r => r.ShopId == shopId && r.SitemapId == s.SitemapId && roleIds.Contains(r.RoleId))
                   };
        }

        /// <summary>
        /// Maps each question row to the dto shape shared by the secret-question reads.
        /// </summary>
        private static IQueryable<ShopsDto.SecretQuestion> SecretQuestions(TelravexCommerceServerDataContext db)
        {
            return db.SecretQuestions.Select(q => new ShopsDto.SecretQuestion { Id = q.SecretQuestionId, ShopId = q.ShopId, Question = q.Question });
        }

        /// <summary>
        /// Users store the question text itself, so the id is found by matching that text among the
        /// questions of the user's shop. If the text matches no question, Id is 0. The result is
        /// null when no user is found or the user has no question.
        /// </summary>
        private static ShopsDto.SecretQuestion UserSecretQuestion(TelravexCommerceServerDataContext db, IQueryable<User> users)
        {
            return (from u in users
                    where u.SecretQuestion != null
                    select new ShopsDto.SecretQuestion
                    {
                        Id = db.SecretQuestions.Where(q => q.ShopId == u.ShopId && q.Question == u.SecretQuestion).Select(q => q.SecretQuestionId).FirstOrDefault(),
                        ShopId = u.ShopId,
                        Question = u.SecretQuestion
                    }).FirstOrDefault();
        }
    }
}
