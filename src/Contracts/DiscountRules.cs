/*
 * WCF contract for discount rules: create, update, delete, read one and list by shop. Each
 * operation has its own request and response message under the shared entity-services namespace.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.DiscountRules;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IDiscountRuleService
    {
        [OperationContract] CreateDiscountRuleResponse CreateDiscountRule(CreateDiscountRuleRequest request);
        [OperationContract] UpdateDiscountRuleResponse UpdateDiscountRule(UpdateDiscountRuleRequest request);
        [OperationContract] DeleteDiscountRuleResponse DeleteDiscountRule(DeleteDiscountRuleRequest request);
        [OperationContract] GetDiscountRuleResponse GetDiscountRule(GetDiscountRuleRequest request);
        [OperationContract] GetDiscountRulesByShopResponse GetDiscountRulesByShop(GetDiscountRulesByShopRequest request);
    }
}
