/*
 * Messages for product types and for the typing data attached to a single product. Types are
 * listed by shop, fetched, created, modified and deleted, and a product's TypingInformation is
 * read or saved. The get and save typing requests share TypingInformationResponse as their reply.
 */
namespace Telravex.Acs.Services.Messages.ProductTyping
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.ProductTyping;
    using Telravex.Acs.Services.Messages.ProductTyping.Serialisable;

    public class ProductTypeFault
    {
        /// <summary>
        /// Detail defaults to AlreadyUsedInProducts, value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AlreadyUsedInProducts, ProductTypeFieldAlreadyUsed }
    }

    public class GetProductTypesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetProductTypesResponse
    {
        public List<ProductType> ProductTypes { get; set; }
    }

    public class GetProductTypeRequest
    {
        [Range(1, long.MaxValue)] public long ProductTypeId { get; set; }
    }

    public class GetProductTypeResponse
    {
        public ProductType ProductType { get; set; }
    }

    public class CreateProductTypeRequest
    {
        /// <summary>
        /// [Required] checks only that ProductType is non-null. Validator does not apply the nested
        /// object's own attributes.
        /// </summary>
        [Required] public ProductType ProductType { get; set; }
    }

    public class CreateProductTypeResponse
    {
    }

    public class ModifyProductTypeRequest
    {
        [Required] public ProductType ProductType { get; set; }
    }

    public class ModifyProductTypeResponse
    {
    }

    public class DeleteProductTypeRequest
    {
        [Range(1, long.MaxValue)] public long ProductTypeId { get; set; }
        /// <summary>
        /// ConfirmDelete is a plain bool, so it is false unless the caller sets it.
        /// </summary>
        public bool ConfirmDelete { get; set; }
    }

    public class DeleteProductTypeResponse
    {
    }

    public class GetTypingInformationRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class SaveTypingInformationRequest
    {
        [Required] public TypingInformation TypingInformation { get; set; }
    }

    public class TypingInformationResponse
    {
        public TypingInformation TypingInformation { get; set; }
    }
}

namespace Telravex.Acs.Services.Messages.ProductTyping.Serialisable
{
    using System.Collections.Generic;

    /// <summary>
    /// ProductTypeId is nullable, so typing information can name no product type. FieldValues holds
    /// values keyed by ProductTypeFieldId, with Name and Value as strings.
    /// </summary>
    public class TypingInformation
    {
        public long ProductId { get; set; }
        public long? ProductTypeId { get; set; }
        public List<TypingFieldValue> FieldValues { get; set; }
    }

    public class TypingFieldValue
    {
        public long ProductTypeFieldId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
