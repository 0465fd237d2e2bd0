/*
 * Declares the WCF contract for shipping method prices, which are addressed by shipping method and
 * currency rather than by a price id.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ShippingMethodPrices;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IShippingMethodPriceService
    {
        [OperationContract] AddShippingMethodPriceResponse Add(AddShippingMethodPriceRequest request);
        [OperationContract] UpdateShippingMethodPriceByShippingMethodAndCurrencyResponse UpdateByShippingMethodAndCurrency(UpdateShippingMethodPriceByShippingMethodAndCurrencyRequest request);
        /// <summary>
        /// Named plainly Remove while its messages carry the longer ByShippingMethodAndCurrency
        /// names; clients see only the short method name as the operation.
        /// </summary>
        [OperationContract] RemoveShippingMethodPriceByShippingMethodAndCurrencyResponse Remove(RemoveShippingMethodPriceByShippingMethodAndCurrencyRequest request);
        [OperationContract] GetShippingMethodPricesByShippingMethodResponse ReadByShippingMethod(GetShippingMethodPricesByShippingMethodRequest request);
        [OperationContract] GetShippingMethodPriceByCurrencyResponse ReadByShippingMethodAndCurrency(GetShippingMethodPriceByCurrencyRequest request);
    }
}
