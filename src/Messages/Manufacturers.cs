/*
 * Message shapes for manufacturers: create, update, active toggle, and reads by id, name, shop,
 * active-only and paged search, plus per-manufacturer discounts. No field carries a validation
 * attribute, so ids of 0, null objects and paging values of any size pass through as sent.
 * ManufacturersFault holds one FaultDetail value, set by its constructor or left at its default.
 */
namespace Telravex.Acs.Services.Messages.Manufacturers
{
    using System.Collections.Generic;
    using Telravex.Acs.Dal;

    public class CreateManufacturerRequest
    {
        public Manufacturer Manufacturer { get; set; }
    }

    public class CreateManufacturerResponse
    {
        public long ManufacturerId { get; set; }
    }

    public class UpdateManufacturerRequest
    {
        public Manufacturer Manufacturer { get; set; }
    }

    /// <summary>
    /// Update returns a Manufacturer object, while create returns only an id.
    /// </summary>
    public class UpdateManufacturerResponse
    {
        public Manufacturer Manufacturer { get; set; }
    }

    /// <summary>
    /// The toggle carries only the id; no target state is sent, so the request does not say whether
    /// the result is active or inactive.
    /// </summary>
    public class ToggleActiveManufacturerRequest
    {
        public long ManufacturerId { get; set; }
    }

    public class ToggleActiveManufacturerResponse
    {
    }

    public class ManufacturerReadByIdRequest
    {
        public long ManufacturerId { get; set; }
    }

    public class ManufacturerReadByIdResponse
    {
        public Manufacturer Manufacturer { get; set; }
    }

    /// <summary>
    /// Lookup by name is scoped by ShopId, while lookup by id takes no shop.
    /// </summary>
    public class ManufacturerReadByNameRequest
    {
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    public class ManufacturerReadByNameResponse
    {
        public Manufacturer Manufacturer { get; set; }
    }

    public class ManufacturerReadAllRequest
    {
        public long ShopId { get; set; }
    }

    public class ManufacturerReadAllResponse
    {
        public List<Manufacturer> Manufacturers { get; set; }
    }

    /// <summary>
    /// This has the same shape as ManufacturerReadAllRequest; only the type name differs.
    /// </summary>
    public class ManufacturerReadAllActiveRequest
    {
        public long ShopId { get; set; }
    }

    public class ManufacturerReadAllActiveResponse
    {
        public List<Manufacturer> Manufacturers { get; set; }
    }

    public class ManufacturerReadPagedBySearchRequest
    {
        public long ShopId { get; set; }
        public string SearchTerm { get; set; }
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class ManufacturerReadPagedBySearchResponse
    {
        public List<Manufacturer> Manufacturers { get; set; }
        /// <summary>
        /// This is set apart from the Manufacturers list, so its value is not derived from that
        /// list's count.
        /// </summary>
        public int TotalRowCount { get; set; }
    }

    public class ManufacturerReadAllDiscountsRequest
    {
        public long ManufacturerId { get; set; }
    }

    public class ManufacturerReadAllDiscountsResponse
    {
        public List<Discount> Discounts { get; set; }
    }

    public class ManufacturerCreateDiscountRequest
    {
        public long ManufacturerId { get; set; }
        public Discount Discount { get; set; }
    }

    public class ManufacturerCreateDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    /// <summary>
    /// The manufacturer id travels beside the Discount, while the get and delete discount requests
    /// take only DiscountId.
    /// </summary>
    public class ManufacturerUpdateDiscountRequest
    {
        public long ManufacturerId { get; set; }
        public Discount Discount { get; set; }
    }

    public class ManufacturerUpdateDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class ManufacturerGetDiscountByIdRequest
    {
        public long DiscountId { get; set; }
    }

    public class ManufacturerGetDiscountByIdResponse
    {
        public Discount Discount { get; set; }
    }

    public class ManufacturerDeleteDiscountRequest
    {
        public long DiscountId { get; set; }
    }

    public class ManufacturerDeleteDiscountResponse
    {
    }

    public class ManufacturersFault
    {
        /// <summary>
        /// With this constructor, Detail stays at Validation, the enum's only member and so its 0
        /// value.
        /// </summary>
        public ManufacturersFault()
        {
        }

        public ManufacturersFault(FaultDetail detail)
        {
            Detail = detail;
        }

        public FaultDetail Detail { get; set; }

        public enum FaultDetail { Validation }
    }
}
