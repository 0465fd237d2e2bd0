/*
 * WCF contract for customer records and their discounts. Each operation has its own request and
 * response message under the shared entity-services namespace. Renaming a method changes its wire
 * operation name.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Customers;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface ICustomerService
    {
        [OperationContract] CreateCustomerResponse CreateCustomer(CreateCustomerRequest request);
        [OperationContract] UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request);
        [OperationContract] DeleteCustomerResponse DeleteCustomer(DeleteCustomerRequest request);
        [OperationContract] GetCustomerByIdResponse GetCustomerById(GetCustomerByIdRequest request);
        [OperationContract] GetCustomersBySearchResponse GetCustomersBySearch(GetCustomersBySearchRequest request);
        /// <summary>
        /// The discount operations start here: read all, create, update, read by id and delete,
        /// each with its own message pair.
        /// </summary>
        [OperationContract] GetAllCustomerDiscountsResponse GetAllCustomerDiscounts(GetAllCustomerDiscountsRequest request);
        [OperationContract] CreateCustomerDiscountResponse CreateCustomerDiscount(CreateCustomerDiscountRequest request);
        [OperationContract] UpdateCustomerDiscountResponse UpdateCustomerDiscount(UpdateCustomerDiscountRequest request);
        [OperationContract] GetCustomerDiscountByIdResponse GetCustomerDiscountById(GetCustomerDiscountByIdRequest request);
        [OperationContract] DeleteCustomerDiscountResponse DeleteCustomerDiscount(DeleteCustomerDiscountRequest request);
    }
}
