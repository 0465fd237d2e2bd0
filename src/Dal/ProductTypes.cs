/*
 * Product types, the custom fields each type defines, and each product's values for those fields,
 * all registered on the shared data context. A type finds its fields through
 * ProductTypeField.ProductTypeId, and ProductFieldValue holds a value for one product and one
 * field.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class ProductType
    {
        public long ProductTypeId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    public class ProductTypeField
    {
        public long ProductTypeFieldId { get; set; }
        public long ProductTypeId { get; set; }
        public string Name { get; set; }
    }

    public class ProductFieldValue
    {
        public long ProductFieldValueId { get; set; }
        public long ProductId { get; set; }
        public long ProductTypeFieldId { get; set; }
        /// <summary>
        /// Stored as text whatever the field means, so any parsing happens in calling code.
        /// </summary>
        public string Value { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<ProductType> ProductTypes { get; set; }
        public DbSet<ProductTypeField> ProductTypeFields { get; set; }
        public DbSet<ProductFieldValue> ProductFieldValues { get; set; }
    }
}
