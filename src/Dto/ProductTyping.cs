/*
 * Product type of a shop with its list of named fields; ShopId must be 1 or more and Name
 * non-empty.
 */
namespace Telravex.Acs.Dto.ProductTyping
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class ProductType
    {
        public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
        public List<ProductTypeField> Fields { get; set; }
    }

    public class ProductTypeField
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
