/*
 * WCF contract for currency records: create, update, delete, lookup by code and two listings. All
 * of them use the shared entity-services namespace constant, and each wire operation name is its
 * method name.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Currencies;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface ICurrencyService
    {
        [OperationContract] CreateCurrencyResponse CreateCurrency(CreateCurrencyRequest request);
        [OperationContract] UpdateCurrencyResponse UpdateCurrency(UpdateCurrencyRequest request);
        [OperationContract] DeleteCurrencyResponse DeleteCurrency(DeleteCurrencyRequest request);
        [OperationContract] ReadCurrencyByCodeResponse ReadCurrencyByCode(ReadCurrencyByCodeRequest request);
        [OperationContract] ReadCurrenciesResponse ReadCurrencies(ReadCurrenciesRequest request);
        [OperationContract] ReadAllCurrenciesResponse ReadAllCurrencies(ReadAllCurrenciesRequest request);
        /// <summary>
        /// Reuses the create request and response types, so its input and output carry the same
        /// fields as CreateCurrency.
        /// </summary>
        [OperationContract] CreateCurrencyResponse GetCurrencyIdByCode(CreateCurrencyRequest request);
    }
}
