/*
 * WCF contract for contacts, a customer's default contact and contact subscriptions. Every
 * operation takes one request message and returns one response.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Contacts;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IContactService
    {
        [OperationContract] DefaultContactResponse SetDefaultContactType(DefaultContactRequest request);
        [OperationContract] CreateContactResponse CreateContact(CreateContactRequest request);
        /// <summary>
        /// Subscriptions are created and deleted through their own message pairs, separate from the
        /// contact operations.
        /// </summary>
        [OperationContract] CreateContactSubscriptionResponse CreateContactSubscription(CreateContactSubscriptionRequest request);
        [OperationContract] UpdateContactResponse UpdateContact(UpdateContactRequest request);
        [OperationContract] DeleteContactResponse DeleteContact(DeleteContactRequest request);
        [OperationContract] GetContactResponse GetContact(GetContactRequest request);
        [OperationContract] GetCustomerDefaultContactResponse GetCustomerDefaultContact(GetCustomerDefaultContactRequest request);
        /// <summary>
        /// Both customer-contact listings share the same request and response types, so only the
        /// operation name tells the service which listing is wanted.
        /// </summary>
        [OperationContract] GetCustomerContactsResponse GetAllCustomerContacts(GetCustomerContactsRequest request);
        [OperationContract] GetCustomerContactsResponse GetCustomerContacts(GetCustomerContactsRequest request);
        [OperationContract] DeleteContactSubscriptionResponse DeleteContactSubscription(DeleteContactSubscriptionRequest request);
    }
}
