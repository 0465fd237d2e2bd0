/*
 * Maps departments, their per-locale translations and images, and searches visible departments by
 * localized name with paging. The search composes LocalizedDepartmentTranslations into its query,
 * so filtering, counting and paging all run in the database.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    public class Department
    {
        public long DepartmentId { get; set; }
        public long ShopId { get; set; }
        /// <summary>
        /// Null for a top-level department; otherwise holds the parent's id, which forms a tree.
        /// </summary>
        public long? ParentId { get; set; }
        public string Name { get; set; }
        public bool IsHidden { get; set; }
        public long? ImageId { get; set; }
        public int SortOrder { get; set; }
        public string PageName { get; set; }
    }

    public class DepartmentTranslation
    {
        public long DepartmentTranslationId { get; set; }
        public long DepartmentId { get; set; }
        public long ShopId { get; set; }
        public long LocaleId { get; set; }
        public string Name { get; set; }
        public string AltTag { get; set; }
        public string Description { get; set; }
        public string SeoTitle { get; set; }
        public string SeoDescription { get; set; }
        public string SeoKeywords { get; set; }
    }

    public class Image
    {
        public long ImageId { get; set; }
        public string Url { get; set; }
    }

    public class DepartmentReadActiveBySearchStringResult
    {
        public long DepartmentId { get; set; }
        public string Name { get; set; }
        public string AltTag { get; set; }
        public long? ImageId { get; set; }
        public string PageName { get; set; }
        public int SortOrder { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Department> Departments { get; set; }
        public DbSet<DepartmentTranslation> DepartmentTranslations { get; set; }
        public DbSet<Image> Images { get; set; }

        public void Department_CreateWithId(long departmentId, long shopId, long? imageId, int sortOrder, bool isHidden, long? parentId, string pageName)
        {
            Departments.Add(new Department { DepartmentId = departmentId, ShopId = shopId, ImageId = imageId, SortOrder = sortOrder, IsHidden = isHidden, ParentId = parentId, PageName = pageName });
            SubmitChanges();
        }

        public List<DepartmentReadActiveBySearchStringResult> DepartmentReadActiveBySearchString(long shopId, string searchTerm, string sortBy, int pageNumber, int rowsPerPage, string languageLocalization, ref int? rows)
        {
            // A null term becomes empty, and Contains with an empty string matches any name, so a
            // null search filters nothing by name.
            var term = searchTerm ?? string.Empty;
            var localized = LocalizedDepartmentTranslations(languageLocalization);
            // This is a left join. A department without a translation in the locale keeps its own
            // Name and gets a null AltTag. One with two such translations appears twice.
            var found = from d in Departments
                        where d.ShopId == shopId && !d.IsHidden
                        join t in localized on d.DepartmentId equals t.DepartmentId into translations
                        from t in translations.DefaultIfEmpty()
                        let name = t != null ? t.Name : d.Name
                        where name.Contains(term)
                        select new DepartmentReadActiveBySearchStringResult { DepartmentId = d.DepartmentId, Name = name, AltTag = t.AltTag, ImageId = d.ImageId, PageName = d.PageName, SortOrder = d.SortOrder };
            // Gives the total number of matches before paging, as a separate database query from
            // the page itself.
            rows = found.Count();
            // Only the exact string "Name" sorts alphabetically. Any other value, null included,
            // sorts by SortOrder and then by name.
            var ordered = sortBy == "Name" ? found.OrderBy(d => d.Name) : found.OrderBy(d => d.SortOrder).ThenBy(d => d.Name);
            var take = rowsPerPage > 0 ? rowsPerPage : rows.Value;
            // Pages are 1-based, and values below 1 count as page 1. Page 3 with 10 rows skips 20
            // and returns rows 21 to 30. With rowsPerPage 0 and page 2, take equals the total, so
            // every row is skipped and the list is empty.
            return ordered.Skip(Math.Max(pageNumber - 1, 0) * take).Take(take).ToList();
        }

        public IQueryable<DepartmentTranslation> LocalizedDepartmentTranslations(string languageLocalization)
        {
            // Returns a query, so it runs only inside the caller's query, matching the locale by
            // Code.
            return from t in DepartmentTranslations
                   join l in Locales on t.LocaleId equals l.LocaleId
                   where l.Code == languageLocalization
                   select t;
        }
    }
}
