/*
 * Message shapes for department reads and for creation with a caller-chosen id. The reads cover
 * paged active search, children by parent, the parent chain, and a list by ids, and most take a
 * locale string. Id and shop fields marked Range(1, long.MaxValue) reject 0 and negatives when
 * validated.
 */
namespace Telravex.Acs.Services.Messages.Departments
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Departments;

    public class CreateDepartmentWithIdRequest
    {
        /// <summary>
        /// Unlike ImageId and ParentId below, this id and ShopId must be at least 1.
        /// </summary>
        [Range(1, long.MaxValue)] public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public long ImageId { get; set; }
        public int SortOrder { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// ParentId is non-nullable with no Range, so 0 is the value sent when no parent is set.
        /// </summary>
        public long ParentId { get; set; }
        public string PageName { get; set; }
    }

    public class CreateDepartmentWithIdResponse
    {
        public long DepartmentId { get; set; }
    }

    public class GetActiveDepartmentsBySearchRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string SearchTerm { get; set; }
        public string SortBy { get; set; }
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
        /// <summary>
        /// This field is named LanguageLocalization, while the other requests in this file name
        /// their locale field Locale.
        /// </summary>
        public string LanguageLocalization { get; set; }
    }

    public class GetActiveDepartmentsBySearchResponse
    {
        public List<Department> Departments { get; set; }
        public int TotalRowCount { get; set; }
    }

    public class GetByParentRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public long ParentId { get; set; }
        public string Locale { get; set; }
    }

    public class GetByParentResponse
    {
        public List<Department> Departments { get; set; }
    }

    public class GetParentsRequest
    {
        [Range(1, long.MaxValue)] public long DepartmentId { get; set; }
        public string Locale { get; set; }
    }

    public class GetParentsResponse
    {
        public List<Department> Departments { get; set; }
    }

    public class ReadDepartmentListRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// For a list, Required rejects only null, so an empty list passes validation.
        /// </summary>
        [Required] public List<long> DepartmentIds { get; set; }
        public string Locale { get; set; }
    }

    public class ReadDepartmentListResponse
    {
        public List<Department> Departments { get; set; }
    }

    /// <summary>
    /// A plain data shape with no Request or Response pair. It holds a translation's text and SEO
    /// fields together with department, shop and locale ids.
    /// </summary>
    public class GetDepartmentTranslationByShop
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
}
