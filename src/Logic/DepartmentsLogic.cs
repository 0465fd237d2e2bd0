/*
 * Reads a shop's departments as localized objects: the children of a parent, the ancestor chain of
 * a department, or a chosen set of ids. Every read goes through Read, which left-joins the
 * locale's translations and the department image. A department that has neither still appears,
 * using its own name. GetParents walks up the parent links one query per level and returns the
 * ancestors root first.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Departments;
    using DepartmentDto = Telravex.Acs.Dto.Departments.Department;

    public static class DepartmentsLogic
    {
        public static GetByParentResponse GetByParent(GetByParentRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A parent id of 0 selects top-level departments, whose ParentId is null.
                var parentId = request.ParentId == 0 ? (long?)null : request.ParentId;
                var children = db.Departments.Where(d => d.ShopId == request.ShopId && d.ParentId == parentId);
                return new GetByParentResponse { Departments = Read(db, children, request.Locale) };
            }
        }

        public static GetParentsResponse GetParents(GetParentsRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var ids = new List<long>();
                var parentId = db.Departments.Where(d => d.DepartmentId == request.DepartmentId).Select(d => d.ParentId).FirstOrDefault();
                // Stops at a root, or when an id repeats, so a cycle of parent links cannot loop
                // forever. Inserting at the front puts the root first: for 9 with parent 4, whose
                // parent is 1, the list becomes [1, 4]. The starting department is not included.
                while (parentId != null && !ids.Contains(parentId.Value))
                {
                    ids.Insert(0, parentId.Value);
                    var id = parentId.Value;
                    parentId = db.Departments.Where(d => d.DepartmentId == id).Select(d => d.ParentId).FirstOrDefault();
                }
                var parents = Read(db, db.Departments.Where(d => ids.Contains(d.DepartmentId)), request.Locale);
                // Ordering by list position restores root-first order after Read has sorted by
                // SortOrder.
                return new GetParentsResponse { Departments = parents.OrderBy(d => ids.IndexOf(d.Id)).ToList() };
            }
        }

        public static List<DepartmentDto> GetByIds(List<long> ids, string locale, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Unknown ids, and ids belonging to other shops, are dropped without error.
                return Read(db, db.Departments.Where(d => d.ShopId == shopId && ids.Contains(d.DepartmentId)), locale);
            }
        }

        public static List<DepartmentTranslation> GetDepartmentTranslation(long shopId, long localeId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.DepartmentTranslations.Where(t => t.ShopId == shopId && t.LocaleId == localeId).ToList();
            }
        }

        private static List<DepartmentDto> Read(TelravexCommerceServerDataContext db, IQueryable<Department> departments, string locale)
        {
            var localized = db.LocalizedDepartmentTranslations(locale);
            // Rows are ordered by SortOrder, with DepartmentId breaking ties. The name falls back
            // to the department's own when no translation matches.
            return (from d in departments
                    join t in localized on d.DepartmentId equals t.DepartmentId into translations
                    from t in translations.DefaultIfEmpty()
                    join i in db.Images on d.ImageId equals i.ImageId into images
                    from i in images.DefaultIfEmpty()
                    orderby d.SortOrder, d.DepartmentId
                    select new DepartmentDto { Id = d.DepartmentId, ParentId = d.ParentId, Name = t != null ? t.Name : d.Name, AltTag = t.AltTag, ImageUrl = i.Url }).ToList();
        }
    }
}
