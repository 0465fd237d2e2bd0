/*
 * Import/export request naming a shop and an entity type, with the data as one string, plus a row
 * shape made of named string fields.
 */
namespace Telravex.Acs.Dto.Shops
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class ImportExport
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string EntityType { get; set; }
        [Required] public string Data { get; set; }
    }

    public class ImportRow
    {
        public List<ImportField> Fields { get; set; }
    }

    public class ImportField
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
