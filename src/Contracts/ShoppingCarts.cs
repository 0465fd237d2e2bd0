/*
 * Declares the WCF contract for shopping carts and their line items, in the Contracts
 * sub-namespace unlike the sibling contracts. Several operations take extra parameters beside a
 * request message or instead of one, and one returns a bare List<LineItem>.
 */
namespace Telravex.Acs.Services.Contracts
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using Telravex.Acs.Dto.ShoppingCarts;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Promotions;
    using Telravex.Acs.Services.Messages.ShoppingCarts;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IShoppingCartService
    {
        /// <summary>
        /// With several parameters, WCF wraps them by name in the message. Parameter names such as
        /// ShopId and currencyCode are therefore part of the contract and must keep their exact
        /// spelling.
        /// </summary>
        [OperationContract] GetShoppingCartFromIdResponse GetShoppingCart(long shoppingCartId, long ShopId, string currencyCode, string locale);
        [OperationContract] CreateShoppingCartResponse CreateShoppingCart(CreateShoppingCartRequest request);
        [OperationContract] SetCustomerOnShoppingCartResponse SetCustomerOnShoppingCart(SetCustomerOnShoppingCartRequest request);
        [OperationContract] GetShoppingCartFromCustomerResponse GetShoppingCartFromCustomer(GetShoppingCartFromCustomerRequest request);
        [OperationContract] GetShoppingCartFromIdResponse GetShoppingCartFromId(GetShoppingCartFromIdRequest request, long ShopId);
        /// <summary>
        /// Along with the cart request and shop id, takes an AppliedPromotion from the Promotions
        /// messages and the customer id.
        /// </summary>
        [OperationContract] GetShoppingCartFromIdResponse GetShoppingCartFromIdWithPromocode(GetShoppingCartFromIdRequest request, long ShopId, AppliedPromotion Promotion, long customerId);
        [OperationContract] List<LineItem> GetShoppingCartLineItems(GetShoppingCartFromIdRequest request, long ShopId);
        [OperationContract] GetShoppingCartIdFromCustomerResponse GetShoppingCartIdFromCustomer(GetShoppingCartIdFromCustomerRequest request);
        [OperationContract] GetLineItemsResponse GetLineItems(GetLineItemsRequest request);
        [OperationContract] GetLineItemCountResponse GetLineItemCount(GetLineItemCountRequest request);
        [OperationContract] AssociateLineItemsResponse AssociateLineItems(AssociateLineItemsRequest request);
        [OperationContract] CreateRecurringItemResponse CreateRecurringItem(CreateRecurringItemRequest request);
        [OperationContract] AssociateAffiliatesResponse AssociateAffiliates(AssociateAffiliatesRequest request);
        /// <summary>
        /// Spells its shop parameter shopId, while the other cart operations use ShopId; the two
        /// spellings produce differently named message elements.
        /// </summary>
        [OperationContract] GetShoppingCartFromIdResponse GetShoppingCartForAdminCheckout(GetShoppingCartFromIdRequest request, long shopId);
    }
}
