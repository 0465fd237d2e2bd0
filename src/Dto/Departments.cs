/*
 * Catalog department with display name, image, alt text and page link; the nullable ParentId lets
 * a department point to a parent.
 */
namespace Telravex.Acs.Dto.Departments
{
    public class Department
    {
        public long Id { get; set; }
        public long? ParentId { get; set; }
        public string Name { get; set; }
        public string AltTag { get; set; }
        public string ImageUrl { get; set; }
        public string PageUrl { get; set; }
    }
}
