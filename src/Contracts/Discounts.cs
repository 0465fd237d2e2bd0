/*
 * WCF contract covering three discount kinds: a department discount lookup, discount prices, and
 * purchase discounts with full create, read, update and delete. Each operation has its own request
 * and response message.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Discounts;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IDiscountService
    {
        [OperationContract] GetDiscountByDepartmentIdResponse GetDiscountByDepartmentId(GetDiscountByDepartmentIdRequest request);
        /// <summary>
        /// Discount prices have create, update and a list read, but no single-item read or delete
        /// here.
        /// </summary>
        [OperationContract] CreateDiscountPriceResponse CreateDiscountPrice(CreateDiscountPriceRequest request);
        [OperationContract] UpdateDiscountPriceResponse UpdateDiscountPrice(UpdateDiscountPriceRequest request);
        [OperationContract] GetDiscountPricesResponse GetDiscountPrices(GetDiscountPricesRequest request);
        /// <summary>
        /// Purchase discounts are read all at once or by id.
        /// </summary>
        [OperationContract] ReadAllPurchaseDiscountsResponse ReadAllPurchaseDiscounts(ReadAllPurchaseDiscountsRequest request);
        [OperationContract] CreatePurchaseDiscountResponse CreatePurchaseDiscount(CreatePurchaseDiscountRequest request);
        [OperationContract] UpdatePurchaseDiscountResponse UpdatePurchaseDiscount(UpdatePurchaseDiscountRequest request);
        [OperationContract] GetPurchaseDiscountByIdResponse GetPurchaseDiscountById(GetPurchaseDiscountByIdRequest request);
        [OperationContract] DeletePurchaseDiscountResponse DeletePurchaseDiscount(DeletePurchaseDiscountRequest request);
    }
}
