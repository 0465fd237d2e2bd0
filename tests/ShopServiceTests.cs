/*
 * Tests the shop service against the shared database. It covers shop create, update, lookup,
 * search and paging, locale changes with the rule that the default locale needs a translation,
 * shop configurations, activities, reports, page anchors, sitemap access granted through roles,
 * and secret questions. Locale finds or creates a locale row by code, so tests that ask for the
 * same code share one row. Insert writes raw entity rows for data the service only reads. Each
 * test uses its own shop ids and name prefixes, so leftovers from other tests do not match its
 * queries.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Shops;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Shops;
using Xunit;
using SecretQuestion = Telravex.Acs.Dto.Shops.SecretQuestion;
using Shop = Telravex.Acs.Dto.Shops.Shop;
using ShopTranslation = Telravex.Acs.Dto.Shops.ShopTranslation;

namespace Telravex.Acs.Tests
{
    public class ShopServiceTests
    {
        private readonly ShopService service = new ShopService();

        /// <summary>
        /// Looks the code up before adding because several tests ask for en-SS and fr-SS and the
        /// database lasts for the whole run. Reusing the row keeps one locale per code. The id is
        /// read after SubmitChanges, when a new row has received its key.
        /// </summary>
        private static long Locale(string code)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var locale = db.Locales.FirstOrDefault(l => l.Code == code) ?? db.Locales.Add(new Locale { Code = code, Name = code }).Entity;
                db.SubmitChanges();
                return locale.LocaleId;
            }
        }

        /// <summary>
        /// Adds all rows in one context and one submit. Afterwards the generated ids can be read
        /// from the passed objects, which the sitemap and secret-question tests rely on.
        /// </summary>
        private static void Insert(params object[] rows)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.AddRange(rows);
                db.SubmitChanges();
            }
        }

        [Fact]
        public void MaintainsAndReadsShops()
        {
            var en = Locale("en-SS");
            var translations = new List<ShopTranslation> { new ShopTranslation { LocaleId = en, Name = "Garden World", Description = "Plants" } };
            // Shop 900 gets an en-SS translation. Shop 901 is created without translations, and
            // the service accepts that.
            service.CreateShop(new CreateShopRequest { Shop = new Shop { Id = 900, Name = "ss1-garden", Url = "garden.ss", Translations = translations } });
            service.CreateShop(new CreateShopRequest { Shop = new Shop { Id = 901, Name = "ss1-tools", Url = "tools.ss" } });
            service.UpdateShop(new UpdateShopRequest { Shop = new Shop { Id = 901, Name = "ss1-tools2", Url = "tools.ss" } });

            // Name is the stored shop name. LocalizedName and Description come from the en-SS
            // translation that LanguageLocalization selects.
            var shop = service.GetShop(new GetShopRequest { ShopId = 900, LanguageLocalization = "en-SS" }).Shop;
            Assert.Equal(new[] { "ss1-garden", "Garden World", "Plants" }, new[] { shop.Name, shop.LocalizedName, shop.Description });
            Assert.Equal(901, service.GetShopByName(new GetShopByNameRequest { Name = "ss1-tools2" }).Shop.Id);
            // GetShopByUrl takes the same request type as GetShopByName, filled through its Url
            // property instead of Name.
            Assert.Equal(900, service.GetShopByUrl(new GetShopByNameRequest { Url = "garden.ss" }).Shop.Id);
            // Both ss1- shops match. With one row per page, page 2 holds the second shop,
            // ss1-tools2, so pages are numbered from 1. TotalCount still counts both matches, not
            // just the page.
            var found = service.SearchShops(new SearchShopsRequest { SearchTerm = "ss1-", PageNumber = 2, RowsPerPage = 1 });
            Assert.Equal(2, found.TotalCount);
            Assert.Equal("ss1-tools2", Assert.Single(found.Shops).Name);
            Assert.Contains(900, service.GetShopsAll(new GetShopsAllRequest()).Shops.Select(s => s.Id));
            // RowsPerPage caps the page at one shop even though the database holds several.
            Assert.Single(service.GetShops(new GetShopsRequest { RowsPerPage = 1 }).Shops);

            service.DeleteShop(new DeleteShopRequest { ShopId = 901 });
            // A deleted shop reads back as a null Shop rather than a fault.
            Assert.Null(service.GetShop(new GetShopRequest { ShopId = 901 }).Shop);
            // A shop with no Name fails validation, and the error is keyed by Name.
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.CreateShop(new CreateShopRequest { Shop = new Shop { Url = "x" } }));
            Assert.Contains("Name", fault.Detail.Errors.Keys);
        }

        [Fact]
        public void ChangesAShopsLocalesAndRequiresTheDefaultLocalesTranslation()
        {
            // Shop 902 starts with only an en translation. After both locales are added,
            // ChangeLocale makes fr the default.
            long en = Locale("en-SS"), fr = Locale("fr-SS");
            service.CreateShop(new CreateShopRequest { Shop = new Shop { Id = 902, Name = "ss-locales", Translations = new List<ShopTranslation> { new ShopTranslation { LocaleId = en, Name = "Shop" } } } });
            service.AddLocale(new AddLocaleRequest { ShopId = 902, LocaleId = en, IsActive = true });
            service.AddLocale(new AddLocaleRequest { ShopId = 902, LocaleId = fr, IsActive = true });
            service.ChangeLocale(new ChangeLocaleRequest { ShopId = 902, LocaleId = fr });

            // fr is now the default and the request carries no fr translation, so the update fails
            // with DefaultLocaleTranslationNotDefined.
            var fault = Assert.Throws<FaultException<ShopsFault>>(() => service.UpdateShop(new UpdateShopRequest { Shop = new Shop { Id = 902, Name = "ss-renamed" } }));
            Assert.Equal(ShopsFault.FaultDetail.DefaultLocaleTranslationNotDefined, fault.Detail.Detail);
            // Adding an fr translation lets the same rename pass. Even when read with en-SS, the
            // localized name is the fr text Boutique.
            service.UpdateShop(new UpdateShopRequest { Shop = new Shop { Id = 902, Name = "ss-renamed", Translations = new List<ShopTranslation> { new ShopTranslation { LocaleId = fr, Name = "Boutique" } } } });
            Assert.Equal("Boutique", service.GetShop(new GetShopRequest { ShopId = 902, LanguageLocalization = "en-SS" }).Shop.LocalizedName);

            // Removing fr, the current default, fails with an UnexpectedFault, while removing en
            // succeeds. The database then shows fr as the default and as the shop's only locale.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.RemoveLocale(new RemoveLocaleRequest { ShopId = 902, LocaleId = fr }));
            service.RemoveLocale(new RemoveLocaleRequest { ShopId = 902, LocaleId = en });
            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.Equal(fr, db.Shops.Find(902L).DefaultLocaleId);
                Assert.Equal(new[] { fr }, db.ShopLocales.Where(l => l.ShopId == 902).Select(l => l.LocaleId));
            }
        }

        [Fact]
        public void MaintainsShopConfigurations()
        {
            // Shop 910 gets two entries of different types. The first entry's id is kept to
            // update, fetch and delete it.
            var id = service.CreateShopConfiguration(new CreateShopConfigurationRequest { ShopConfiguration = new ShopConfiguration { ShopId = 910, Type = "EmailTemplate", Key = "Welcome", Value = "Hi" } }).ShopConfigurationId;
            service.CreateShopConfiguration(new CreateShopConfigurationRequest { ShopConfiguration = new ShopConfiguration { ShopId = 910, Type = "Setting", Key = "Theme", Value = "Dark" } });
            // The update finds the row by ShopConfigurationId alone. No ShopId is sent.
            service.UpdateShopConfiguration(new UpdateShopConfigurationRequest { ShopConfiguration = new ShopConfiguration { ShopConfigurationId = id, Type = "EmailTemplate", Key = "Welcome", Value = "Hello" } });

            Assert.Equal("Hello", service.GetShopConfigurationById(new GetShopConfigurationByIdRequest { Id = id }).ShopConfiguration.Value);
            Assert.Equal("Dark", service.GetShopConfigurationByKey(new GetShopConfigurationByKeyRequest { ShopId = 910, Key = "Theme" }).ShopConfiguration.Value);
            // Both entries belong to shop 910, so the by-shop list has exactly two.
            Assert.Equal(2, service.GetShopConfigurationsByShop(new GetShopConfigurationsByShopRequest { ShopId = 910 }).ShopConfigurations.Count);
            // Filtering by TypeName EmailTemplate leaves only the first entry.
            Assert.Equal(id, Assert.Single(service.GetShopConfigurationsByShopAndType(new GetShopConfigurationsByShopAndTypeRequest { ShopId = 910, TypeName = "EmailTemplate" }).ShopConfigurations).ShopConfigurationId);
            service.DeleteShopConfiguration(new DeleteShopConfigurationRequest { Id = id });
            // A deleted configuration reads back as null rather than a fault.
            Assert.Null(service.GetShopConfigurationById(new GetShopConfigurationByIdRequest { Id = id }).ShopConfiguration);
        }

        [Fact]
        public void RecordsAShopActivity()
        {
            // The returned id is checked straight in the table, together with the shop id and the
            // description.
            var id = service.AddActivity(new AddActivityRequest { ShopId = 911, UserName = "admin", Description = "Prices changed" }).ShopActivityId;
            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.Equal("Prices changed", db.ShopActivities.Single(a => a.ShopActivityId == id && a.ShopId == 911).Description);
            }
        }

        [Fact]
        public void ReadsAShopsReports()
        {
            // Shop 913 also has a report named Sales. The results for 912 show that both queries
            // filter by shop.
            Insert(new Report { ShopId = 912, Name = "Sales", Path = "/r/sales" }, new Report { ShopId = 912, Name = "Stock", Path = "/r/stock" }, new Report { ShopId = 913, Name = "Sales" });
            Assert.Equal(new[] { "Sales", "Stock" }, service.GetShopReports(new GetShopReportsRequest { ShopId = 912 }).Reports.Select(r => r.Name));
            // The lookup by name returns the full report, including its Path.
            Assert.Equal("/r/stock", service.GetShopReportByName(new GetShopReportByNameRequest { ShopId = 912, Name = "Stock" }).Report.Path);
        }

        [Fact]
        public void ReadsActivePageAnchors()
        {
            long en = Locale("en-SS"), fr = Locale("fr-SS");
            // Shop 914 gets two active en anchors in different panes, one active fr anchor and one
            // inactive en anchor. The fr anchor is ruled out by the locale filter and the inactive
            // one by IsActive.
            Insert(new PageAnchor { ShopId = 914, LocaleId = en, Name = "about", Pane = "Left", Title = "About us", IsActive = true },
                new PageAnchor { ShopId = 914, LocaleId = en, Name = "terms", Pane = "Footer", Title = "Terms", Content = "About returns", IsActive = true },
                new PageAnchor { ShopId = 914, LocaleId = fr, Name = "apropos", Pane = "Left", Title = "About", IsActive = true },
                new PageAnchor { ShopId = 914, LocaleId = en, Name = "old", Pane = "Left", Title = "About old", IsActive = false });

            // About matches the title of about and the content of terms. apropos is dropped as fr
            // and old as inactive. The expected order puts terms first.
            Assert.Equal(new[] { "terms", "about" }, service.GetActivePageAnchorsBySearch(new GetActivePageAnchorsBySearchRequest { ShopId = 914, LanguageLocalization = "en-SS", SearchTerm = "About" }).PageAnchors.Select(a => a.Name));
            // Limiting to the Left pane leaves only about among the active en anchors.
            Assert.Equal("about", Assert.Single(service.GetActivePageAnchorsByPanes(new GetActivePageAnchorsByPanesRequest { ShopId = 914, LanguageLocalization = "en-SS", Panes = new List<string> { "Left" } }).PageAnchors).Name);
            // The lookup by name takes no locale. The inactive anchor old reads back as null.
            Assert.Equal("Terms", service.GetActivePageAnchorByName(new GetActivePageAnchorByNameRequest { ShopId = 914, Name = "terms" }).PageAnchor.Title);
            Assert.Null(service.GetActivePageAnchorByName(new GetActivePageAnchorByNameRequest { ShopId = 914, Name = "old" }).PageAnchor);
        }

        [Fact]
        public void GrantsSitemapsToRolesAndReadsThemThroughAUsersRoles()
        {
            // ss-old is never set active. The other two sitemaps are active.
            Sitemap orders = new Sitemap { Name = "ss-orders", IsActive = true }, products = new Sitemap { Name = "ss-products", IsActive = true };
            Role editor = new Role { Name = "ss-editor" };
            var user = new User { ShopId = 915, UserName = "ss-sam" };
            Insert(orders, products, new Sitemap { Name = "ss-old" }, editor, user);
            // This link row goes in a second Insert because it needs the UserId and RoleId that
            // the first Insert generated.
            Insert(new UserRole { UserId = user.UserId, RoleId = editor.RoleId });

            // Within shop 915, grants ss-editor access to ss-orders and records ss-products with
            // HasAccess left false.
            service.UpdateSitemapsRole(new UpdateSitemapsRoleRequest { ShopId = 915, Role = "ss-editor", SitemapsRole = new List<SitemapRole> { new SitemapRole { SitemapId = orders.SitemapId, HasAccess = true }, new SitemapRole { SitemapId = products.SitemapId } } });
            var mine = new[] { "ss-orders", "ss-products", "ss-old" };
            // Other tests may add sitemaps, so the results are narrowed to this test's three
            // names. ss-old is missing because it is inactive.
            Assert.Equal(new[] { "ss-orders", "ss-products" }, service.GetActiveSitemaps(new GetActiveSitemapsRequest()).Sitemaps.Select(s => s.Name).Where(mine.Contains));
            // For the role, ss-orders reads as granted and ss-products as not granted.
            Assert.Equal(new[] { true, false }, service.GetSitemapsByRoleForAssociation(new GetSitemapsByRoleForAssociationRequest { ShopId = 915, Role = "ss-editor" }).Sitemaps.Where(s => mine.Contains(s.Name)).Select(s => s.HasAccess));
            // Through the ss-editor role, the user reaches only ss-orders in shop 915. The same
            // user asking about shop 916 gets nothing, because the grant was made for 915.
            Assert.Equal("ss-orders", Assert.Single(service.GetSitemapsByUser(new GetSitemapsByUserRequest { ShopId = 915, UserId = user.UserId }).Sitemaps).Name);
            Assert.Empty(service.GetSitemapsByUser(new GetSitemapsByUserRequest { ShopId = 916, UserId = user.UserId }).Sitemaps);
            // The lookup by sitemap name returns the role's access flag: true for ss-orders and
            // false for ss-products.
            Assert.True(service.GetSitemapAccessByNameAndUser(new GetSitemapAccessByNameAndUserRequest { ShopId = 915, UserId = user.UserId, SitemapName = "ss-orders" }).SitemapRole.HasAccess);
            Assert.False(service.GetSitemapAccessByNameAndUser(new GetSitemapAccessByNameAndUserRequest { ShopId = 915, UserId = user.UserId, SitemapName = "ss-products" }).SitemapRole.HasAccess);
        }

        [Fact]
        public void MaintainsSecretQuestionsAndReadsAUsersQuestion()
        {
            var id = service.CreateSecretQuestion(new CreateSecretQuestionRequest { SecretQuestion = new SecretQuestion { ShopId = 917, Question = "First pet?" } }).SecretQuestionId;
            // The update finds the question by Id and replaces its text.
            service.UpdateSecretQuestion(new UpdateSecretQuestionRequest { SecretQuestion = new SecretQuestion { Id = id, ShopId = 917, Question = "First dog?" } });
            Assert.Equal("First dog?", service.GetSecretQuestionById(new GetSecretQuestionByIdRequest { SecretQuestionId = id }).SecretQuestion.Question);
            Assert.Single(service.GetSecretQuestionByShop(new GetSecretQuestionByShopRequest { ShopId = 917 }).SecretQuestions);

            // The user holds the question text rather than its id, and the customer points to the
            // user by UserId. Both lookups below still return the stored question.
            var user = new User { ShopId = 917, UserName = "ss-quinn", SecretQuestion = "First dog?" };
            Insert(user);
            var customer = new Customer { ShopId = 917, UserId = user.UserId };
            Insert(customer);
            // The lookup by user name returns the question's id, so it matches the stored text of
            // shop 917's question.
            Assert.Equal(id, service.GetSecretQuestionByUsername(new GetSecretQuestionByUsernameRequest { Username = "ss-quinn" }).SecretQuestion.Id);
            Assert.Equal("First dog?", service.GetSecretQuestionByCustomer(new GetSecretQuestionByCustomerRequest { CustomerId = customer.CustomerId }).SecretQuestion.Question);

            // After the delete, shop 917 has no questions.
            service.DeleteSecretQuestion(new DeleteSecretQuestionRequest { SecretQuestionId = id });
            Assert.Empty(service.GetSecretQuestionByShop(new GetSecretQuestionByShopRequest { ShopId = 917 }).SecretQuestions);
        }
    }
}
