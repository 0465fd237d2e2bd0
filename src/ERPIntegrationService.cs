/*
 * Sends a contact, order or product to one or more external systems chosen in each request. Each
 * method walks request.ERPDestinations in order and builds a new integration object for the
 * request's shop for every entry. It then calls the matching export and logs any non-empty Error
 * the integration reports. Such errors are only logged: they neither stop later destinations nor
 * reach the caller. An exception, by contrast, ends the loop, so destinations already handled keep
 * their export, the rest are skipped, and the caller gets a validation or unexpected fault.
 */
using System;
using Telravex.Acs.Integration;
using Telravex.Acs.Services.Faults;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// Provides integration with external systems
    /// </summary>
    public class ERPIntegrationService : IERPIntegrationService
    {
        /// <summary>
        /// Exports contact to external systems
        /// </summary>
        public void CreateContact(Messages.ERPIntegrations.CreateContactRequest request)
        {
            try
            {
                // Destinations are handled in list order. A destination listed twice is exported
                // twice, each time by a new integration instance.
                foreach (var destination in request.ERPDestinations)
                {
                    // A destination value that matches none of the cases is skipped without any
                    // log entry.
                    switch (destination)
                    {
                        case Messages.ERPIntegrations.ERPDestination.Crm:
                            // The integration object is built for request.ShopId and used for this
                            // one export only.
                            var crmIntegration = new CrmIntegration(request.ShopId);
                            crmIntegration.CreateContact(request.ContactId);
                            // Error is read after the call: a null or empty string means success,
                            // and nothing is logged.
                            if (!string.IsNullOrEmpty(crmIntegration.Error))
                            {
                                // Logging the Error text does not throw, so the loop goes on to
                                // the next destination.
                                EventLogger.LogEvent(crmIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Navision:
                            // The other destinations follow the same build, export, check-Error
                            // steps, differing only in the integration class.
                            var navisionIntegration = new NavisionIntegration(request.ShopId);
                            navisionIntegration.CreateContact(request.ContactId);
                            if (!string.IsNullOrEmpty(navisionIntegration.Error))
                            {
                                EventLogger.LogEvent(navisionIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Gp:
                            var gpIntegration = new GpIntegration(request.ShopId);
                            gpIntegration.CreateContact(request.ContactId);
                            if (!string.IsNullOrEmpty(gpIntegration.Error))
                            {
                                EventLogger.LogEvent(gpIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Ax:
                            var axIntegration = new AxIntegration(request.ShopId);
                            axIntegration.CreateContact(request.ContactId);
                            if (!string.IsNullOrEmpty(axIntegration.Error))
                            {
                                EventLogger.LogEvent(axIntegration.Error);
                            }
                            break;
                    }
                }
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                // A ValidationException raised by any integration ends the whole export and is
                // returned as a validation fault after logging.
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Exports order to external systems
        /// </summary>
        public void CreateOrder(Messages.ERPIntegrations.CreateOrderRequest request)
        {
            try
            {
                // Same walk as CreateContact, exporting request.OrderId; the order of the case
                // labels has no effect, since a switch matches on value.
                foreach (var destination in request.ERPDestinations)
                {
                    switch (destination)
                    {
                        case Messages.ERPIntegrations.ERPDestination.Crm:
                            var crmIntegration = new CrmIntegration(request.ShopId);
                            // CreateOrder receives only the order id; the integration object
                            // already holds the shop it was built for.
                            crmIntegration.CreateOrder(request.OrderId);
                            if (!string.IsNullOrEmpty(crmIntegration.Error))
                            {
                                EventLogger.LogEvent(crmIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Gp:
                            var gpIntegration = new GpIntegration(request.ShopId);
                            gpIntegration.CreateOrder(request.OrderId);
                            if (!string.IsNullOrEmpty(gpIntegration.Error))
                            {
                                EventLogger.LogEvent(gpIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Navision:
                            var navisionIntegration = new NavisionIntegration(request.ShopId);
                            navisionIntegration.CreateOrder(request.OrderId);
                            // As with the other destinations, a reported Error is logged and the
                            // loop continues.
                            if(!string.IsNullOrEmpty(navisionIntegration.Error))
                            {
                                EventLogger.LogEvent(navisionIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Ax:
                            var axIntegration = new AxIntegration(request.ShopId);
                            axIntegration.CreateOrder(request.OrderId);
                            if (!string.IsNullOrEmpty(axIntegration.Error))
                            {
                                EventLogger.LogEvent(axIntegration.Error);
                            }
                            break;
                    }
                }
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // An exception thrown part way through the list leaves earlier destinations
                // exported and later ones untouched.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Exports product to external systems
        /// </summary>
        public void CreateProduct(Messages.ERPIntegrations.CreateProductRequest request)
        {
            try
            {
                // Same walk again, exporting request.ProductId to each listed destination.
                foreach (var destination in request.ERPDestinations)
                {
                    switch (destination)
                    {
                        case Messages.ERPIntegrations.ERPDestination.Crm:
                            var crmIntegration = new CrmIntegration(request.ShopId);
                            // Each destination gets its own integration instance, so an Error left
                            // by one does not carry over to the next.
                            crmIntegration.CreateProduct(request.ProductId);
                            if (!string.IsNullOrEmpty(crmIntegration.Error))
                            {
                                EventLogger.LogEvent(crmIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Gp:
                            var gpIntegration = new GpIntegration(request.ShopId);
                            gpIntegration.CreateProduct(request.ProductId);
                            if (!string.IsNullOrEmpty(gpIntegration.Error))
                            {
                                EventLogger.LogEvent(gpIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Navision:
                            var navisionIntegration = new NavisionIntegration(request.ShopId);
                            navisionIntegration.CreateProduct(request.ProductId);
                            if (!string.IsNullOrEmpty(navisionIntegration.Error))
                            {
                                EventLogger.LogEvent(navisionIntegration.Error);
                            }
                            break;
                        case Messages.ERPIntegrations.ERPDestination.Ax:
                            var axIntegration = new AxIntegration(request.ShopId);
                            axIntegration.CreateProduct(request.ProductId);
                            // An Error from the Ax export is checked the same way as the others
                            // and logged without stopping the loop.
                            if (!string.IsNullOrEmpty(axIntegration.Error))
                            {
                                EventLogger.LogEvent(axIntegration.Error);
                            }
                            break;
                            
                    }
                }
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Any non-validation failure is logged and reported only as the generic unexpected
                // fault.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}
