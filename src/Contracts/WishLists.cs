/*
 * Declares the WCF contract for wish lists and their items, including copying an item into a
 * shopping cart. Each operation has one request type and one response type.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.WishList;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IWishListService
    {
        [OperationContract] GetWishListResponse GetWishList(GetWishListRequest request);
        [OperationContract] GetWishListsByNameAndCustomerIdResponse GetWishListsByNameAndCustomerId(GetWishListsByNameAndCustomerIdRequest request);
        [OperationContract] RemoveItemFromWishListResponse RemoveItemFromWishList(RemoveItemFromWishListRequest request);
        [OperationContract] UpdateWishListItemQuantityResponse UpdateWishListItemQuantity(UpdateWishListItemQuantityRequest request);
        /// <summary>
        /// Touches cart data yet is declared here rather than on IShoppingCartService, so wish-list
        /// clients reach it through this contract.
        /// </summary>
        [OperationContract] CopyWishListItemToCartResponse CopyWishListItemToCart(CopyWishListItemToCartRequest request);
        [OperationContract] GetWishListsBySearchTermResponse GetWishListsBySearchTerm(GetWishListsBySearchTermRequest request);
        [OperationContract] DeleteWishListResponse DeleteWishList(DeleteWishListRequest request);
    }
}
