/*
 * Tests DepartmentService against departments created with explicit ids, whose names come from
 * nl-NL translation rows added straight to the database. Create is the shared helper: it calls the
 * service, makes sure the locale exists, and adds the translation that the reads below look up by
 * locale. Each test uses its own shop ids, so searches and listings see only that test's
 * departments.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Departments;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class DepartmentServiceTests
    {
        private readonly DepartmentService service = new DepartmentService();

        /// <summary>
        /// SortOrder takes the last two digits of the id, for example 60013 gives 13. The locale is
        /// reused if an earlier call added it. It is saved before the translation so that LocaleId
        /// is set when the translation row uses it. Each translation's AltTag is its name plus "
        /// alt", and the helper returns the locale id.
        /// </summary>
        private long Create(long id, long shopId, long parentId = 0, string name = null, bool hidden = false, string pageName = null, long imageId = 0)
        {
            service.CreateDepartmentWithId(new CreateDepartmentWithIdRequest { Id = id, ShopId = shopId, ParentId = parentId, IsHidden = hidden, PageName = pageName, ImageId = imageId, SortOrder = (int)(id % 100) });
            using (var db = new TelravexCommerceServerDataContext())
            {
                var locale = db.Locales.FirstOrDefault(l => l.Code == "nl-NL") ?? db.Locales.Add(new Locale { Code = "nl-NL", Name = "Dutch" }).Entity;
                db.SubmitChanges();
                if (name != null)
                {
                    db.DepartmentTranslations.Add(new DepartmentTranslation { DepartmentId = id, ShopId = shopId, LocaleId = locale.LocaleId, Name = name, AltTag = name + " alt" });
                    db.SubmitChanges();
                }
                return locale.LocaleId;
            }
        }

        [Fact]
        public void CreatesDepartmentsAndSearchesTheActiveOnesWithPaging()
        {
            var image = new Image { Url = "img/garden.png" };
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Images.Add(image);
                db.SubmitChanges();
            }
            Create(60001, 600, name: "Garden & Yard", imageId: image.ImageId);
            Create(60002, 600, name: "Garage", pageName: "Tools");
            Create(60003, 600, name: "Gadgets", hidden: true);
            // Of the four, "Gadgets" is hidden and "Kitchen" does not contain "Ga", so the active
            // search below should match only the first two.
            Create(60004, 600, name: "Kitchen");

            var request = new GetActiveDepartmentsBySearchRequest { ShopId = 600, SearchTerm = "Ga", LanguageLocalization = "nl-NL", PageNumber = 1, RowsPerPage = 1 };
            var response = service.GetActiveDepartmentsBySearch(request);
            // TotalRowCount counts both matches, even though one row per page returns just one of
            // them.
            Assert.Equal(2, response.TotalRowCount);
            var garden = Assert.Single(response.Departments);
            // The URL is expected to be built from the name with the "&" and spaces removed, then
            // "-C", the id and ".aspx".
            Assert.Equal("GardenYard-C60001.aspx", garden.PageUrl);
            Assert.Equal("img/garden.png", garden.ImageUrl);
            Assert.Equal("Garden & Yard alt", garden.AltTag);

            request.PageNumber = 2;
            // Where a PageName is set, as for Garage, it takes the place of the name in the URL.
            Assert.Equal("Tools-C60002.aspx", Assert.Single(service.GetActiveDepartmentsBySearch(request).Departments).PageUrl);
            // A request that carries only an Id fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateDepartmentWithId(new CreateDepartmentWithIdRequest { Id = 60009 }));
        }

        [Fact]
        public void ReadsDepartmentsByParentParentsAndIds()
        {
            Create(60011, 601, name: "Home");
            Create(60012, 601, 60011, "Living");
            Create(60013, 601, 60012, "Sofas");
            Create(60014, 601, 60012, "Tables");

            // With no ParentId, GetByParent returns the shop's top-level departments.
            Assert.Equal(new[] { "Home" }, service.GetByParent(new GetByParentRequest { ShopId = 601, Locale = "nl-NL" }).Departments.Select(d => d.Name));
            Assert.Equal(new[] { "Sofas", "Tables" }, service.GetByParent(new GetByParentRequest { ShopId = 601, ParentId = 60012, Locale = "nl-NL" }).Departments.Select(d => d.Name));
            // GetParents returns the ancestors from the top down and leaves out the department
            // itself.
            Assert.Equal(new[] { "Home", "Living" }, service.GetParents(new GetParentsRequest { DepartmentId = 60013, Locale = "nl-NL" }).Departments.Select(d => d.Name));
            var list = service.ReadDepartmentList(new ReadDepartmentListRequest { ShopId = 601, DepartmentIds = new List<long> { 60014, 60011, 60001 }, Locale = "nl-NL" });
            // 60001 belongs to shop 600 and is left out. The remaining two come back as Home then
            // Tables, not in the order requested.
            Assert.Equal(new[] { "Home", "Tables" }, list.Departments.Select(d => d.Name));
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetParents(new GetParentsRequest()));
        }

        [Fact]
        public void ReadsAShopsTranslationsForALocale()
        {
            var localeId = Create(60021, 602, name: "Books");
            Create(60022, 603, name: "Music");

            // This method takes a shop id and a locale id directly, not a request object. Shop
            // 603's "Music" is not included.
            var translation = Assert.Single(service.GetDepartmentTranslation(602, localeId));
            Assert.Equal(60021, translation.DepartmentId);
            Assert.Equal("Books", translation.Name);
            // A locale id with no translations gives an empty result.
            Assert.Empty(service.GetDepartmentTranslation(602, localeId + 1000));
        }
    }
}
