/*
 * Exposes shopping cart operations: fetching carts by id or by customer, creating carts, attaching
 * customers, reading and counting line items, and linking line items, recurring items and
 * affiliates. It also offers an admin checkout read. Nearly every operation validates its request
 * under the name "ShoppingCart", calls one ShoppingCartsLogic method, and either wraps the result
 * in a response or returns it as is. Errors are logged and then translated: not-found records
 * become ShoppingCartsFault details, validation failures become validation faults, and everything
 * else becomes an unexpected fault. Some operations take the shop id, a promotion or a customer id
 * as separate arguments next to the request. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telravex.Acs.Services.Contracts;
using Telravex.Acs.Services.Faults;

using Logics = Telravex.Acs.Services.Logics;
using Logger = Telravex.Logging.EventLogger;
using Telravex.Acs.Services.Messages.ShoppingCarts;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// WCF service that manages ShoppingCarts in the site.
    /// </summary>
    public class ShoppingCartService : IShoppingCartService
    {
        #region IShoppingCartService Members

        #region Common use actions

        /// <summary>
        /// This is the only operation with no request object and no validation step. Its arguments
        /// go straight to the logic, so any failure, a missing cart included, comes back as the
        /// unexpected fault rather than ShoppingCartNotFound.
        /// </summary>
        public GetShoppingCartFromIdResponse GetShoppingCart(long shoppingCartId, long ShopId, string currencyCode, string locale)
        {
            try
            {
                return Logics.ShoppingCartsLogic.GetShoppingCart(shoppingCartId, ShopId, currencyCode, locale);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);
                // The unexpected fault is built without ex, so the exception's type and message
                // reach only the log.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public CreateShoppingCartResponse CreateShoppingCart(CreateShoppingCartRequest request)
        {
            try
            {
                #region ValidateRequest

                // The validated operations all pass "ShoppingCart" here. If ValidateRequest
                // throws, the logic call below never runs.
                request.ValidateRequest("ShoppingCart");

                #endregion

                // Only the new cart's id comes back. The request's affiliate, customer, shop and
                // session values are all handed to CreateShoppingCart, which yields that id.
                var response = new CreateShoppingCartResponse
                {
                    ShoppingCartId = Logics.ShoppingCartsLogic.CreateShoppingCart(
                        request.AffiliateId, request.CustomerId, request.ShopId, request.SessionGuid
                    )
                };

                return response;
            }
            catch (Telravex.Exceptions.RecordNotFoundException<Dto.Affiliates.Affiliate> ex)
            {
                Logger.LogEvent(ex);

                // This clause matches only the exception typed for Affiliate, reporting it as
                // AffiliateNotFound. Not-found errors typed for anything else fall through to the
                // general clause.
                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.AffiliateNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public SetCustomerOnShoppingCartResponse SetCustomerOnShoppingCart(SetCustomerOnShoppingCartRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // The logic returns an id, which the response exposes as the customer's new cart
                // id without change.
                var newShoppingCartIdForCustomer = Logics.ShoppingCartsLogic.SetCustomerOnShoppingCart(
                        request.CustomerId, request.ShoppingCartId, request.ShopId);

                return new SetCustomerOnShoppingCartResponse
                {
                    NewShoppingCartIdForCustomer = newShoppingCartIdForCustomer
                };
            }
            catch (Telravex.Exceptions.ShoppingCartAlreadyAssignedToCustomerException ex)
            {
                Logger.LogEvent(ex);

                // Attaching a customer to a cart that is already assigned to one is reported with
                // its own fault detail. Callers can therefore tell it apart from validation or
                // unexpected failures.
                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartAlreadyAssignedToCustomer);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShoppingCartFromCustomerResponse GetShoppingCartFromCustomer(
            GetShoppingCartFromCustomerRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // No shop id is passed here, only customer, currency and locale. There is no
                // not-found clause, so a lookup failure thrown by the logic ends in the unexpected
                // fault.
                var response = new GetShoppingCartFromCustomerResponse
                {
                    ShoppingCart = Logics.ShoppingCartsLogic.GetShoppingCartFromCustomerId(
                        request.CustomerId
                        , request.CurrencyCode
                        , request.LocaleCode
                    )
                };

                return response;
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Unlike GetShoppingCart, this path validates the request and turns a missing cart into
        /// ShoppingCartNotFound. ShopId arrives as a separate argument rather than from the
        /// request.
        /// </summary>
        public GetShoppingCartFromIdResponse GetShoppingCartFromId(
            GetShoppingCartFromIdRequest request, long ShopId)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // Currency and locale come from the request's CurrencyCode and LocalCode, and the
                // logic's response is returned directly.
                var response = Logics.ShoppingCartsLogic.GetShoppingCart(request.ShoppingCartId, 
                    ShopId, request.CurrencyCode, request.LocalCode);

                return response;
            }
            catch (Telravex.Exceptions.RecordNotFoundException<Dto.ShoppingCarts.ShoppingCartInfo> ex)
            {
                // Both branches send the same fault; the message check only decides whether to
                // log. string.Equals is ordinal and case-sensitive, so "Shopping Cart not found."
                // is not logged, while "Shopping cart not found." (lowercase c) or any other
                // message on this exception type still is.
                if (!ex.Message.Equals("Shopping Cart not found."))
                    Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Follows the same flow as GetShoppingCartFromId. The promotion and customer id are extra
        /// arguments, passed to GetShoppingCartWithPromocode along with the cart, shop, currency
        /// and locale.
        /// </summary>
        public GetShoppingCartFromIdResponse GetShoppingCartFromIdWithPromocode(
            GetShoppingCartFromIdRequest request, long ShopId, Messages.Promotions.AppliedPromotion Promotion, long customerId)
        {

            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                var response = Logics.ShoppingCartsLogic.GetShoppingCartWithPromocode(request.ShoppingCartId,
                    ShopId, request.CurrencyCode, request.LocalCode, Promotion, customerId);

                return response;
            }
            catch (Telravex.Exceptions.RecordNotFoundException<Dto.ShoppingCarts.ShoppingCartInfo> ex)
            {
                // Applies the same exact-message rule as GetShoppingCartFromId: only that one
                // message skips the log, and the fault is sent either way.
                if (!ex.Message.Equals("Shopping Cart not found."))
                    Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns the logic's list of line items directly, with no response wrapper.
        /// </summary>
        public List<Telravex.Acs.Dto.ShoppingCarts.LineItem> GetShoppingCartLineItems(GetShoppingCartFromIdRequest request, long ShopId)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                var response = Logics.ShoppingCartsLogic.GetShoppingCartLineItems(request.ShoppingCartId, ShopId, request.CurrencyCode, request.LocalCode);

                return response;
            }
            catch (Telravex.Exceptions.RecordNotFoundException<Dto.ShoppingCarts.ShoppingCartInfo> ex)
            {
                // Unlike the two cart reads above, this clause logs every missing-cart exception,
                // whatever its message.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShoppingCartIdFromCustomerResponse GetShoppingCartIdFromCustomer(
            GetShoppingCartIdFromCustomerRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // Only the cart id is looked up. The clause below takes the non-generic
                // RecordNotFoundException rather than a type-specific one and reports it as
                // ShoppingCartNotFound.
                var shoppingCartId = Logics.ShoppingCartsLogic.GetShoppingCartIdFromCustomerId(
                        request.CustomerId);

                return new GetShoppingCartIdFromCustomerResponse
                {
                    ShoppingCartId = shoppingCartId
                };
            }
            catch (Telravex.Exceptions.RecordNotFoundException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetLineItemsResponse GetLineItems(GetLineItemsRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // Line items are fetched by their own ids rather than by cart. The response echoes
                // the request's CurrencyCode as Currency instead of reading it from the items.
                var lineItems = Logics.ShoppingCartsLogic.GetLineItems
                    (
                        request.LineItemIds
                        , request.CurrencyCode
                        , request.Language
                    );

                return new GetLineItemsResponse
                {
                    Currency = request.CurrencyCode
                    , LineItems = lineItems
                };
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                // GetLineItems has no not-found clause, so apart from validation, every failure
                // here becomes the unexpected fault.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetLineItemCountResponse GetLineItemCount(GetLineItemCountRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // Counting needs only the cart id. A not-found exception from the logic surfaces
                // as ShoppingCartNotFound.
                var lineItemCount = Logics.ShoppingCartsLogic.GetLineItemsCount(request.ShoppingCartId);

                return new GetLineItemCountResponse
                {
                    LineItemCount = lineItemCount
                };
            }
            catch (Telravex.Exceptions.RecordNotFoundException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public AssociateLineItemsResponse AssociateLineItems(AssociateLineItemsRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // The logic call returns nothing, and the response carries no data set here, so
                // success is signalled only by the absence of a fault.
                Logics.ShoppingCartsLogic.AssociateLineItems(request.LineItemId, request.AssociatedLineItems);

                return new AssociateLineItemsResponse();
            }
            catch (Telravex.Exceptions.RecordNotFoundException ex)
            {
                // Any RecordNotFoundException raised while linking line items is reported with the
                // ShoppingCartNotFound detail.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public CreateRecurringItemResponse CreateRecurringItem(CreateRecurringItemRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // SelectedItemId, RecurringProfileId and ProductId are passed straight through. As
                // in AssociateLineItems, an empty response means success and a not-found record
                // maps to ShoppingCartNotFound.
                Logics.ShoppingCartsLogic.CreateRecurringLineItem(request.SelectedItemId, request.RecurringProfileId, request.ProductId);

                return new CreateRecurringItemResponse();
            }
            catch (Telravex.Exceptions.RecordNotFoundException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public AssociateAffiliatesResponse AssociateAffiliates(AssociateAffiliatesRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // AffiliateCodes, SelectedListId and ShopId go to the logic as they are. Any
                // missing record reported during the call maps to ShoppingCartNotFound, the same
                // detail used for a missing cart.
                Logics.ShoppingCartsLogic.AssociateAffiliates(request.AffiliateCodes, request.SelectedListId, request.ShopId);

                return new AssociateAffiliatesResponse();
            }
            catch (Telravex.Exceptions.RecordNotFoundException ex)
            {
                Logger.LogEvent(ex);
                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        #endregion


        #region Admin use actions

        /// <summary>
        /// The admin variant reads the promocode, customer id and locale from the request itself,
        /// and takes only the shop id as a separate argument.
        /// </summary>
        public GetShoppingCartFromIdResponse GetShoppingCartForAdminCheckout
            (GetShoppingCartFromIdRequest request, long shopId)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("ShoppingCart");

                #endregion

                // The arguments are passed in the order the logic expects: cart id, shop,
                // currency, promocode, customer, then locale.
                GetShoppingCartFromIdResponse response = Logics.ShoppingCartsLogic.GetShoppingCartAdminCheckout(
                    request.ShoppingCartId,
                    shopId,
                    request.CurrencyCode,
                    request.Promocode,
                    request.CustomerId,
                    request.LocalCode
                    );

                return response;
            }
            catch (Telravex.Exceptions.RecordNotFoundException<Dto.ShoppingCarts.ShoppingCartInfo> ex)
            {
                // Unlike the customer-facing cart reads, this clause logs every missing-cart
                // exception regardless of its message.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail.ShoppingCartNotFound);
            }
            catch (Telravex.Exceptions.ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        #endregion
        #endregion
    }
}
