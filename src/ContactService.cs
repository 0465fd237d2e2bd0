/*
 * Contact operations are exposed as service methods that each hand the request to ContactsLogic
 * and wrap the result in a response message. Most methods first call ValidateRequest on the
 * request. A ValidationException becomes a validation fault. Any other exception is logged through
 * EventLogger and replaced by a generic unexpected fault built without the caught exception.
 * CreateContactSubscription and DeleteContact add their own fault mappings, and UpdateContact
 * replaces a contact that is in use with a new copy instead of editing it.
 */
using System;
namespace Telravex.Acs.Services
{
    public class ContactService : IContactService
    {
        /// <summary>
        /// Marks the contact as the default for the requested type by passing the type's string
        /// name and true to AddContactType, then echoes the contact id back. No ValidateRequest
        /// call runs first, so every failure reaches callers as the unexpected fault.
        /// </summary>
        public Messages.Contacts.DefaultContactResponse SetDefaultContactType(Messages.Contacts.DefaultContactRequest request)
        {
            try
            {
                ContactsLogic.AddContactType(request.ContactId, request.ContactType.ToString(), true);
                return new Messages.Contacts.DefaultContactResponse {ContactId = request.ContactId};
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                // The fault is built without the caught exception, so callers see only a generic
                // fault while the details stay in the event log.
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns the id that ContactsLogic.CreateContact assigns to the new contact.
        /// </summary>
        public Messages.Contacts.CreateContactResponse CreateContact(Messages.Contacts.CreateContactRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                Messages.Contacts.CreateContactResponse response = new Messages.Contacts.CreateContactResponse {ContactId = ContactsLogic.CreateContact(request.Contact)};
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Creates a subscription only after resolving the subscription id from the shop and
        /// subscription type, and after confirming that the email is not already subscribed.
        /// </summary>
        public Messages.Contacts.CreateContactSubscriptionResponse CreateContactSubscription(Messages.Contacts.CreateContactSubscriptionRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                var subscriptionId = 0L;
                subscriptionId = ContactsLogic.GetSubscriptionByName(request.Contact.ShopId, request.Contact.SubscriptionType);
                // A non-positive id means no matching subscription was found for the shop, and the
                // NotExist fault ends the method before anything is written.
                if (subscriptionId <= 0)
                {
                    throw Faults.FaultsAssembler.MakeContactsFaultException(
                        Messages.Contacts.ContactsFault.Detail.NotExist);
                }
                // The resolved id is stored on the contact so that CreateContactSubscription below
                // receives it with the rest of the contact data.
                request.Contact.subscriptionId = subscriptionId;
                // The duplicate check uses the resolved subscription id together with the email
                // and shop; a duplicate raises the Unique fault and nothing is created.
                var isDuplicateContact = ContactsLogic.IsDuplicateContactSubscription(subscriptionId, request.Contact.Email, request.Contact.ShopId);
                if (isDuplicateContact)
                {
                    throw Faults.FaultsAssembler.MakeContactsFaultException(Messages.Contacts.ContactsFault.Detail.Unique);
                }
                Messages.Contacts.CreateContactSubscriptionResponse response = new Messages.Contacts.CreateContactSubscriptionResponse() { 
					contactSubscriptionId = ContactsLogic.CreateContactSubscription(request.Contact) };
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (System.ServiceModel.FaultException)
            {
                // Any FaultException, including one thrown above, is rethrown unchanged and
                // unlogged. Without this clause the general handler below would replace it with
                // the unexpected fault, and the clause has to stay before catch (Exception).
                throw;
            }

            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Edits a contact in place only while ContactsLogic reports it as not in use. A contact
        /// that is in use and carries a positive CustomerId is instead replaced by a new contact
        /// built from the request, and the response carries whichever id now holds the data.
        /// </summary>
        public Messages.Contacts.UpdateContactResponse UpdateContact(Messages.Contacts.UpdateContactRequest request)
        {
            try
            {
                Messages.Contacts.UpdateContactResponse response = new Messages.Contacts.UpdateContactResponse();
                request.ValidateRequest("Contact");
                if (!ContactsLogic.IsContactInUse(request.Contact.Id))
                {
                    ContactsLogic.UpdateContact(request);
                    response.ContactId = request.Contact.Id;
                }
                else 
                {
                  // Check if user is a registered user, and therefore ID is not null
                    if (request.Contact.CustomerId > 0)
                    {
                        //User has orders, we must clone contact and assign new contact to the customer
                        Dto.Contacts.Contact oldContact = ContactsLogic.GetContactLite(request.Contact.Id);
                        // Copying the old customer-default flag onto the request before
                        // CreateContact makes the new contact keep that flag, whatever value the
                        // caller sent.
                        request.Contact.IsCustomerDefault = oldContact.IsCustomerDefault;
                        var newContactId = ContactsLogic.CreateContact(request.Contact);
                        // Default roles are moved and the old contact deleted only when
                        // CreateContact returns a different id; if it returns the old id, nothing
                        // is copied or deleted.
                        if (oldContact.Id != newContactId)
                        {
                            if (oldContact.IsBillingDefault)
                            {
                                // Billing and shipping defaults are re-added through
                                // AddContactType with true, the same call SetDefaultContactType
                                // makes.
                                ContactsLogic.AddContactType(newContactId, Dto.Contacts.ContactType.Billing.ToString(), true);
                            }

                            if (oldContact.IsShippingDefault)
                            {
                                ContactsLogic.AddContactType(newContactId, Dto.Contacts.ContactType.Shipping.ToString(), true);
                            }

                            if (oldContact.IsCustomerDefault)
                            {
                                // The customer's default reference moves from the old id to the
                                // new one before the delete below removes the old contact.
                                ContactsLogic.UpdateCustomerDefaultContact(oldContact.Id, newContactId);
                            }
                            // Deletion runs last, after every default has moved to the new
                            // contact. ContactsLogic.DeleteContact is called directly here, so the
                            // foreign-key mapping in this class's DeleteContact does not apply,
                            // and any failure becomes the unexpected fault.
                            ContactsLogic.DeleteContact(new Messages.Contacts.DeleteContactRequest() { ContactId = oldContact.Id });
                        }
                        response.ContactId = newContactId; //return new contact
                    }
                }
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Validates the request and returns the response that ContactsLogic.DeleteContact builds.
        /// SQL errors get a separate mapping.
        /// </summary>
        public Messages.Contacts.DeleteContactResponse DeleteContact(Messages.Contacts.DeleteContactRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                Messages.Contacts.DeleteContactResponse response = ContactsLogic.DeleteContact(request);
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                Logging.EventLogger.LogEvent(e);
                // A SQL error whose number equals SQL_FOREIGN_KEY_VIOLATION means other rows still
                // reference the contact, and it becomes the Foreign contacts fault. Any other SQL
                // error becomes the unexpected fault, and the error is logged in both cases.
                if (e.Number == Dal.DbHelpers.SQL_FOREIGN_KEY_VIOLATION)
                {
                    throw Faults.FaultsAssembler.MakeContactsFaultException(Messages.Contacts.ContactsFault.Detail.Foreign);
                }
                else
                {
                    throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
                }
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Wraps the contact that ContactsLogic.GetContact returns for the requested id.
        /// </summary>
        public Messages.Contacts.GetContactResponse GetContact(Messages.Contacts.GetContactRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                Messages.Contacts.GetContactResponse response = new Messages.Contacts.GetContactResponse
                {
                    Contact = ContactsLogic.GetContact(request.ContactId)
                };
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Looks up the contact that ContactsLogic treats as the customer's default, keyed by
        /// customer id.
        /// </summary>
        public Messages.Contacts.GetCustomerDefaultContactResponse GetCustomerDefaultContact(Messages.Contacts.GetCustomerDefaultContactRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                Messages.Contacts.GetCustomerDefaultContactResponse response = new Messages.Contacts.GetCustomerDefaultContactResponse
                {
                    Contact = ContactsLogic.GetCustomerDefaultContact(request.CustomerId)
                };
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// No ValidateRequest call runs here, so every failure, of any type, reaches callers as the
        /// unexpected fault. GetCustomerContacts below takes the same request type, validates it
        /// and calls a different logic method.
        /// </summary>
        public Messages.Contacts.GetCustomerContactsResponse GetAllCustomerContacts(Messages.Contacts.GetCustomerContactsRequest request)
        {
            try
            {
                Messages.Contacts.GetCustomerContactsResponse response = new Messages.Contacts.GetCustomerContactsResponse
                {
                    Contacts = ContactsLogic.GetAllCustomerContacts(request.CustomerId)
                };
                return response;
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public Messages.Contacts.GetCustomerContactsResponse GetCustomerContacts(Messages.Contacts.GetCustomerContactsRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                Messages.Contacts.GetCustomerContactsResponse response = new Messages.Contacts.GetCustomerContactsResponse
                {
                    Contacts = ContactsLogic.GetCustomerContacts(request.CustomerId)
                };
                return response;
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns an empty response, so success is signalled only by the absence of a fault.
        /// </summary>
        public Messages.Contacts.DeleteContactSubscriptionResponse DeleteContactSubscription(Messages.Contacts.DeleteContactSubscriptionRequest request)
        {
            try
            {
                request.ValidateRequest("Contact");
                ContactsLogic.DeleteContactSubscription(request);
                return new Messages.Contacts.DeleteContactSubscriptionResponse();
            }
            catch (Exceptions.ValidationException v)
            {
                Logging.EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (Exception e)
            {
                Logging.EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}
