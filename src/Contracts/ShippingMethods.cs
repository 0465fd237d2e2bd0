/*
 * Declares the WCF contract for shipping methods and shipping labels, using short operation names
 * such as Create, Read, Update and Delete. Four read operations share GetShippingMethodsResponse
 * and differ only in their request types.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ShippingMethods;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IShippingMethodService
    {
        [OperationContract] CreateShippingMethodResponse Create(CreateShippingMethodRequest request);
        [OperationContract] UpdateShippingMethodResponse Update(UpdateShippingMethodRequest request);
        [OperationContract] DeleteShippingMethodResponse Delete(DeleteShippingMethodRequest request);
        [OperationContract] GetShippingMethodResponse Read(GetShippingMethodRequest request);
        [OperationContract] GetShippingMethodsResponse ReadByShop(GetShippingMethodsByShopRequest request);
        /// <summary>
        /// Shares GetShippingMethodsResponse with ReadByShop and the two carrier reads, so a field
        /// added there appears in all four results.
        /// </summary>
        [OperationContract] GetShippingMethodsResponse ReadActiveByShopAndCurrency(GetActiveShippingMethodsByShopAndCurrencyRequest request);
        [OperationContract] GetShippingMethodsResponse ReadByCarrier(GetShippingMethodsByCarrierRequest request);
        [OperationContract] GetShippingMethodsResponse ReadActiveByCarrierAndCurrency(GetActiveShippingMethodsByCarrierAndCurrencyRequest request);
        [OperationContract] GetActiveShippingMethodsByShopWitheShipResponse ReadActiveShippingMethodsByShopWitheShip(GetActiveShippingMethodsByShopWitheShipRequest request);
        /// <summary>
        /// Names such as GetShippingLabelFromeShip are the wire operation names. Renaming them
        /// breaks existing clients even if the request type is unchanged.
        /// </summary>
        [OperationContract] GeteShipLabelsByShipmentFromeShipResponse GetShippingLabelFromeShip(GeteShipLabelsByShipmentFromeShipRequest request);
        [OperationContract] SaveShipLabelsByShipmentResponse SaveShippingLabelsByShipment(SaveShipLabelsByShipmentRequest request);
        [OperationContract] GetShipLabelsByShipmentResponse GetShippingLabelsByShipment(GetShipLabelsByShipmentRequest request);
    }
}
