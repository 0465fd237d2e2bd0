/*
 * WCF contract for manufacturers and their discounts. It sits under
 * Telravex.Acs.Services.Contracts rather than Telravex.Acs.Services, so clients need that
 * namespace. Every operation has its own request and response message, and each wire operation
 * name is its method name.
 */
namespace Telravex.Acs.Services.Contracts
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Manufacturers;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IManufacturerService
    {
        [OperationContract] CreateManufacturerResponse CreateManufacturer(CreateManufacturerRequest request);
        [OperationContract] UpdateManufacturerResponse UpdateManufacturer(UpdateManufacturerRequest request);
        /// <summary>
        /// Active status has a dedicated toggle operation with its own message pair.
        /// </summary>
        [OperationContract] ToggleActiveManufacturerResponse ToggleActiveManufacturer(ToggleActiveManufacturerRequest request);
        [OperationContract] ManufacturerReadByIdResponse ManufacturerReadById(ManufacturerReadByIdRequest request);
        [OperationContract] ManufacturerReadByNameResponse ManufacturerReadByName(ManufacturerReadByNameRequest request);
        /// <summary>
        /// Reads come in five forms: by id, by name, all, all active, and paged search.
        /// </summary>
        [OperationContract] ManufacturerReadAllResponse ManufacturerReadAll(ManufacturerReadAllRequest request);
        [OperationContract] ManufacturerReadAllActiveResponse ManufacturerReadAllActive(ManufacturerReadAllActiveRequest request);
        [OperationContract] ManufacturerReadPagedBySearchResponse ManufacturerReadPagedBySearch(ManufacturerReadPagedBySearchRequest request);
        /// <summary>
        /// The discount operations follow, each prefixed with Manufacturer: read all, create,
        /// update, read by id and delete.
        /// </summary>
        [OperationContract] ManufacturerReadAllDiscountsResponse ManufacturerReadAllDiscounts(ManufacturerReadAllDiscountsRequest request);
        [OperationContract] ManufacturerCreateDiscountResponse ManufacturerCreateDiscount(ManufacturerCreateDiscountRequest request);
        [OperationContract] ManufacturerUpdateDiscountResponse ManufacturerUpdateDiscount(ManufacturerUpdateDiscountRequest request);
        [OperationContract] ManufacturerGetDiscountByIdResponse ManufacturerGetDiscountById(ManufacturerGetDiscountByIdRequest request);
        [OperationContract] ManufacturerDeleteDiscountResponse ManufacturerDeleteDiscount(ManufacturerDeleteDiscountRequest request);
    }
}
