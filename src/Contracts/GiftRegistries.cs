/*
 * WCF contract for gift registries, their items, item notes and the orders placed against an item.
 * Every operation takes one request message and returns one response under the shared
 * entity-services namespace.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.GiftRegistries;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IGiftRegistryService
    {
        [OperationContract] CreateGiftRegistryResponse CreateGiftRegistry(CreateGiftRegistryRequest request);
        [OperationContract] UpdateGiftRegistryResponse UpdateGiftRegistry(UpdateGiftRegistryRequest request);
        [OperationContract] GetGiftRegistryResponse GetGiftRegistry(GetGiftRegistryRequest request);
        [OperationContract] GetGiftRegistriesByCustomerIdResponse GetGiftRegistriesByCustomerId(GetGiftRegistriesByCustomerIdRequest request);
        [OperationContract] AddGiftRegistryItemResponse AddGiftRegistryItem(AddGiftRegistryItemRequest request);
        [OperationContract] GetGiftRegistryItemsResponse GetGiftRegistryItems(GetGiftRegistryItemsRequest request);
        /// <summary>
        /// The wire operation is named UpdateGiftRegistryItem, while its messages are named for the
        /// requested quantity. Clients generated from the contract see the method name.
        /// </summary>
        [OperationContract] UpdateGiftRegistryItemRequestedQuantityResponse UpdateGiftRegistryItem(UpdateGiftRegistryItemRequestedQuantityRequest request);
        [OperationContract] SearchGiftRegistriesResponse SearchGiftRegistries(SearchGiftRegistriesRequest request);
        /// <summary>
        /// Item notes have an add and a read, each with its own message pair.
        /// </summary>
        [OperationContract] AddGiftRegistryItemNoteResponse AddGiftRegistryItemNote(AddGiftRegistryItemNoteRequest request);
        [OperationContract] GetGiftRegistryItemNoteResponse GetGiftRegistryItemNote(GetGiftRegistryItemNoteRequest request);
        [OperationContract] GetOrdersByGiftRegistryItemResponse GetOrdersByGiftRegistryItem(GetOrdersByGiftRegistryItemRequest request);
    }
}
