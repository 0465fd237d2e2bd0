/*
 * WCF contract for reading locales, plus a get-or-create by code.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Locales;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface ILocaleService
    {
        [OperationContract] LocaleResponse GetLocale(GetLocaleRequest request);
        [OperationContract] LocalesResponse GetLocalesAll(GetLocalesAllRequest request);
        [OperationContract] LocalesResponse GetLocalesByShop(GetLocalesByShopRequest request);
        /// <summary>
        /// Shares GetLocalesByShopRequest with the previous operation and LocalesResponse with both
        /// other listings, so one client handler fits all three.
        /// </summary>
        [OperationContract] LocalesResponse GetActiveLocalesByShop(GetLocalesByShopRequest request);
        /// <summary>
        /// Returns LocaleResponse, the same type as GetLocale.
        /// </summary>
        [OperationContract] LocaleResponse GetOrCreateLocaleByCode(GetOrCreateLocaleByCodeRequest request);
    }
}
