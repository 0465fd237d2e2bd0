/*
 * WCF contract for ERP integration calls that create contacts, orders and products. Its request
 * types come from the ERPIntegrations message namespace, not from the same-named Contacts or
 * Orders types.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ERPIntegrations;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IERPIntegrationService
    {
        /// <summary>
        /// These operations return void but are not marked one-way, so callers still wait for
        /// completion and receive any fault.
        /// </summary>
        [OperationContract] void CreateContact(CreateContactRequest request);
        [OperationContract] void CreateOrder(CreateOrderRequest request);
        [OperationContract] void CreateProduct(CreateProductRequest request);
    }
}
