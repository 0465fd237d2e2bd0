/*
 * Converts service-layer error conditions into WCF FaultException<T> objects, each carrying a
 * typed fault body and a readable reason string. Service operations throw these so clients receive
 * a typed fault. Each method takes one enum detail value, or a ValidationException, picks reason
 * text through a switch, and wraps a new fault contract object. The methods only build the
 * exception; callers throw it. Details with no case fall back to the bare enum name, to "Unknown",
 * or to GetDefaultFaultDetailReason, depending on the method. The class keeps no state, so calls
 * need no particular order.
 */
namespace Telravex.Acs.Services.Faults
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using Telravex.Exceptions;

    using Messages;
    using Messages.AffiliatePrices;
    using Messages.Affiliates;
    using Messages.Carriers;
    using Messages.Contacts;
    using Messages.Customers;
    using Messages.GiftRegistries;
    using Messages.Orders;
    using Messages.Payments;
    using Messages.ProductPrices;
    using Messages.Products;
    using Messages.ProductTyping;
    using Messages.ProductVariations;
    using Messages.Promotions;
    using Messages.RecurringProfiles;
    using Messages.ShippingMethodPrices;
    using Messages.ShippingMethods;
    using Messages.ShoppingCarts;
    using Messages.Shops;
    using Messages.Users;

    /// <summary>
    /// Faults assembler
    /// </summary>
    public static class FaultsAssembler
    {
        #region Unexpected Fault

        /// <summary>
        /// Catch-all fault for failures that have no specific mapping. The UnexpectedFault body is
        /// empty, so the fixed reason text is all the client learns, and the original exception
        /// stays on the server side where the caller logged it.
        /// </summary>
        public static FaultException<UnexpectedFault> MakeUnexpectedFaultException()
        {
            return new FaultException<UnexpectedFault>(new UnexpectedFault(), "This service operation encountered an unexpected exception.");
        }

        #endregion

        #region Validation Fault

        /// <summary>
        /// Makes the validation fault exception.
        /// </summary>
        public static FaultException<ValidationFault> MakeValidationFaultException(this ValidationException ex)
        {
            // Declared as an extension on ValidationException, though the services call it
            // statically. TypeName becomes OperationName. Errors is cast to the concrete
            // Dictionary<string, List<string>> the fault contract exposes, so the cast succeeds
            // only when the exception's Errors object has that runtime type; any other type throws
            // InvalidCastException here.
            return new FaultException<ValidationFault>(
                new ValidationFault
                    {
                        OperationName = ex.TypeName,
                        Errors = (Dictionary<string, List<string>>)ex.Errors
                    },
                "One or more validation errors have occured. For more information, see the inner ValidationFault.Errors property");
        }

        #endregion

        #region Carriers

        /// <summary>
        /// Uses the enum member name directly as the reason, with no switch, and stores the detail
        /// on the fault. For example, CarrierFault.FaultDetail.CarrierNotFound gives the reason
        /// "CarrierNotFound" here, but "Carrier not found." from MakeCarrierFaultException.
        /// </summary>
        public static FaultException<CarrierFault> MakeCarriersFaultException(CarrierFault.FaultDetail detail)
        {
            return new FaultException<CarrierFault>(
                new CarrierFault { Detail = detail }, detail.ToString());
        }

        #endregion

        #region Contacts

        public static FaultException<ContactsFault> MakeContactsFaultException(ContactsFault.Detail detail)
        {
            // Starts as null, but every switch branch, the default included, assigns it before
            // use.
            string reason = null;
            switch (detail)
            {

                case ContactsFault.Detail.RelatedOrdersExist:
                    reason = "Contact cannot be deleted. Other data is dependent on it.";
                    break;

                case ContactsFault.Detail.SubscriptionExist:
                    reason = "Subscription Already Exist.";
                    break;
                case ContactsFault.Detail.SubscriptionIdNotExist:
                    reason = "Subscription Id Does Not Exist.";
                    break;

                default:
                    // Unlisted details use the bare enum name with no prefix, unlike the builders
                    // that call GetDefaultFaultDetailReason.
                    reason = detail.ToString();
                    break;
            }
            // The ContactsFault body is created empty, so the reason string is the only place the
            // chosen detail reaches the client.
            return new FaultException<ContactsFault>(
                new ContactsFault { }, reason);
        }

        #endregion

        #region Customers

        /// <summary>
        /// Maps customer account and shop-role conditions to reason text, falling back to the enum
        /// name for any other detail.
        /// </summary>
        public static FaultException<CustomersFault> MakeCustomersFaultException(CustomersFault.FaultDetail detail)
        {
            string reason = null;
            switch (detail)
            {
                case CustomersFault.FaultDetail.UserAlreadyExist:
                    reason = "User with same username already exists.";
                    break;
                case CustomersFault.FaultDetail.InvalidShopId:
                    reason = "Invalid ShopId.";
                    break;
                case CustomersFault.FaultDetail.InvalidRoleForShop:
                    reason = "Invalid Role or Role not Created";
                    break;
                case CustomersFault.FaultDetail.CannotDeleteCustomer:
                    reason = "Customer who is related to one or more orders cannot be deleted";
                    break;
                default:
                    reason = detail.ToString();
                    break;
            }
            // As with contacts, the body carries no detail value, and clients can tell the cases
            // apart only by the reason text.
            return new FaultException<CustomersFault>(
                new CustomersFault { }, reason);
        }

        #endregion

        #region Affiliates

        /// <summary>
        /// Handles duplicate affiliate code and duplicate affiliate name separately; any other
        /// detail is reported by its enum name.
        /// </summary>
        public static FaultException<AffiliateFault> MakeAffiliatesFaultException(AffiliateFault.Detail detail)
        {
            var reason = string.Empty;
            switch (detail)
            {
                case AffiliateFault.Detail.AffiliateCodeExist:
                    reason = "An affilate with same code already exists.";
                    break;
                case AffiliateFault.Detail.AffiliateNameExist:
                    reason = "An affilate with same name already exists.";
                    break;
                default:
                    reason = detail.ToString();
                    break;
            }


            // Empty AffiliateFault body; the reason string alone identifies the case.
            return new FaultException<AffiliateFault>(new AffiliateFault { }, reason);
        }

        #endregion

        #region Payments

        /// <summary>
        /// Makes the payments fault exception.
        /// </summary>
        /// <param name="detail">The detail.</param>
        /// <returns>The payments fault exception.</returns>
        public static FaultException<PaymentsFault> MakePaymentsFaultException(this PaymentsFault.FaultDetail detail)
        {
            // The method is an extension on PaymentsFault.FaultDetail, so callers may write
            // detail.MakePaymentsFaultException() or call it statically, as PaymentService does.
            string reason;
            switch (detail)
            {
                case PaymentsFault.FaultDetail.GiftCardNotFound:
                    reason = "GiftCard not found for currency.";
                    break;

                case PaymentsFault.FaultDetail.AtleastOneGatewayRequiredActive:
                    reason = "Atleast One Payment Gateway Should Be Active";

                    break;

                default:
                    // Unlisted details get the prefixed text from GetDefaultFaultDetailReason
                    // rather than the bare enum name.
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            // Detail is stored on the fault body, so a client can switch on the enum value instead
            // of parsing the reason string.
            return new FaultException<PaymentsFault>(
                new PaymentsFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region Orders

        /// <summary>
        /// Makes the orders fault exception.
        /// </summary>
        /// <param name="detail">The detail.</param>
        /// <returns>The orders fault exception.</returns>
        public static FaultException<OrdersFault> MakeOrdersFaultException(OrdersFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case OrdersFault.FaultDetail.ShoppingCartNotFound:
                    reason = "Shopping Cart not found.";
                    break;

                default:
                    // An enum value outside the declared members still works.
                    // (OrdersFault.FaultDetail)99 has ToString() of "99", so the reason becomes
                    // "Reason undefined for fault detail 99".
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<OrdersFault>(
                new OrdersFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region Products

        /// <summary>
        /// Covers the four lookup failures (currency, language, product, shop), each with fixed
        /// text. The detail is also kept on the body.
        /// </summary>
        public static FaultException<ProductsFault> MakeProductsFaultException(ProductsFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ProductsFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                case ProductsFault.FaultDetail.LanguageNotFound:
                    reason = "Language not found.";
                    break;
                case ProductsFault.FaultDetail.ProductNotFound:
                    reason = "Product not found.";
                    break;
                case ProductsFault.FaultDetail.ShopNotFound:
                    reason = "Shop not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ProductsFault>(
                new ProductsFault
                    {
                        Detail = detail
                    },
                reason);
        }

        /// <summary>
        /// The reason text reports NoForiegnKey as a missing product Id. A duplicate currency code
        /// gets its own text.
        /// </summary>
        public static FaultException<ProductPricesFault> MakeProductPricesFaultException(ProductPricesFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ProductPricesFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                case ProductPricesFault.FaultDetail.NoForiegnKey:
                    reason = "Product matching Id not found.";
                    break;
                case ProductPricesFault.FaultDetail.CurrencyCodeAlreadyExist:
                    reason = "Currency Already Exist.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ProductPricesFault>(
                new ProductPricesFault
                    {
                        Detail = detail
                    },
                reason);
        }

        /// <summary>
        /// InvalidShopCode is reported to clients as "Shop not found.". The two duplicate cases
        /// differ only in whether the initial cycle duration matched.
        /// </summary>
        public static FaultException<RecurringProfilesFault> MakeRecurringProfilesFaultException(RecurringProfilesFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case RecurringProfilesFault.FaultDetail.InvalidShopCode:
                    reason = "Shop not found.";
                    break;
                case RecurringProfilesFault.FaultDetail.DuplicateProfile:
                    reason = "A duplicate profile already exist.";
                    break;
                case RecurringProfilesFault.FaultDetail.DuplicateInitialCycleDuration:
                    reason = "A duplicate profile with same duration already exist.";
                    break;

                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<RecurringProfilesFault>(
                new RecurringProfilesFault
                    {
                        Detail = detail
                    },
                reason);
        }

        /// <summary>
        /// Same shape as the product price builder, but NoForiegnKey here is described as a missing
        /// affiliate Id.
        /// </summary>
        public static FaultException<AffiliatePricesFault> MakeAffiliatePricesFaultException(AffiliatePricesFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case AffiliatePricesFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                case AffiliatePricesFault.FaultDetail.NoForiegnKey:
                    reason = "Affiliate matching Id not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<AffiliatePricesFault>(
                new AffiliatePricesFault
                    {
                        Detail = detail
                    },
                reason);
        }
        /// <summary>
        /// Distinguishes a missing currency from a variation that already exists or was not found.
        /// Other details get the default prefixed reason.
        /// </summary>
        public static FaultException<ProductVariationsFault> MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ProductVariationsFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                case ProductVariationsFault.FaultDetail.ProductVariationsAlreadyExist:
                    reason = "Product Variation already exists.";
                    break;
                case ProductVariationsFault.FaultDetail.ProductVariationsNotFound:
                    reason = "Product Variation not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ProductVariationsFault>(
                new ProductVariationsFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region ShippingMethods

        /// <summary>
        /// A second builder for CarrierFault that, unlike MakeCarriersFaultException, gives
        /// readable text for ShopNotFound and CarrierNotFound and prefixed text for the rest.
        /// </summary>
        public static FaultException<CarrierFault> MakeCarrierFaultException(CarrierFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case CarrierFault.FaultDetail.ShopNotFound:
                    reason = "Shop not found.";
                    break;
                case CarrierFault.FaultDetail.CarrierNotFound:
                    reason = "Carrier not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<CarrierFault>(
                new CarrierFault
                    {
                        Detail = detail
                    },
                reason);
        }

        /// <summary>
        /// NoForiegnKey for shipping method prices is reported as a missing shipping method.
        /// </summary>
        public static FaultException<ShippingMethodPriceFault> MakeShippingMethodPriceFaultException(ShippingMethodPriceFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ShippingMethodPriceFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                case ShippingMethodPriceFault.FaultDetail.NoForiegnKey:
                    reason = "ShippingMethod not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ShippingMethodPriceFault>(
                new ShippingMethodPriceFault
                    {
                        Detail = detail
                    },
                reason);
        }

        /// <summary>
        /// Covers the four lookups a shipping method depends on: method, carrier, shop and
        /// currency.
        /// </summary>
        public static FaultException<ShippingMethodFault> MakeShippingMethodFaultException(ShippingMethodFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ShippingMethodFault.FaultDetail.ShippingMethodNotFound:
                    reason = "ShippingMethod not found.";
                    break;
                case ShippingMethodFault.FaultDetail.CarrierNotFound:
                    reason = "Carrier not found.";
                    break;
                case ShippingMethodFault.FaultDetail.ShopNotFound:
                    reason = "Shop not found.";
                    break;
                case ShippingMethodFault.FaultDetail.CurrencyNotFound:
                    reason = "Currency not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ShippingMethodFault>(
                new ShippingMethodFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region ShoppingCarts

        /// <summary>
        /// Maps each missing-entity case around a cart (affiliate, customer, cart, line item) to
        /// its own text.
        /// </summary>
        public static FaultException<ShoppingCartsFault> MakeShoppingCartsFaultException(ShoppingCartsFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ShoppingCartsFault.FaultDetail.AffiliateNotFound:
                    reason = "Affiliate not found.";
                    break;
                case ShoppingCartsFault.FaultDetail.CustomerNotFound:
                    reason = "Customer not found.";
                    break;
                case ShoppingCartsFault.FaultDetail.ShoppingCartNotFound:
                    reason = "Shopping Cart not found.";
                    break;
                case ShoppingCartsFault.FaultDetail.ShoppingCartLineItemNotFound:
                    reason = "Shopping Cart Line Item not found.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ShoppingCartsFault>(
                new ShoppingCartsFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region Shops

        /// <summary>
        /// Besides a missing shop, reports a shop whose default locale has no translation.
        /// </summary>
        public static FaultException<ShopsFault> MakeShopsFaultException(ShopsFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case ShopsFault.FaultDetail.ShopNotFound:
                    reason = "Shop not found.";
                    break;
                case ShopsFault.FaultDetail.DefaultLocaleTranslationNotDefined:
                    reason = "Default locale translation not defined.";
                    break;
                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<ShopsFault>(
                new ShopsFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region GiftRegistries

        /// <summary>
        /// Both deletion cases refer to an association with an order: one blocks an item, the other
        /// the whole registry.
        /// </summary>
        public static FaultException<GiftRegistriesFault> MakeGiftRegistriesFaultException(GiftRegistriesFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case GiftRegistriesFault.FaultDetail.GiftRegistryExist:
					reason = "The item you are trying to add already exists in this gift registry.";
                    break;
                case GiftRegistriesFault.FaultDetail.GiftRegistryItemCannotBeDeletedDueToAssociation:
                    reason = "Gift Registry Item cannot be deleted since it has been associated with order";
                    break;
                case GiftRegistriesFault.FaultDetail.GiftRegistryCannotBeDeletedDueToAssociation:
                    reason = "Gift Registry  cannot be deleted since it has been associated with order";
                    break;
                default:
                    // Unlisted details get the literal "Unknown" rather than a prefixed name, but
                    // the detail value itself is still stored on the body below.
                    reason = "Unknown";
                    break;
            }
            return new FaultException<GiftRegistriesFault>(
                new GiftRegistriesFault
                    {
                        Detail = detail
                    },
                reason);
        }

        #endregion

        #region ProductTypes

        /// <summary>
        /// Only AlreadyUsedInProducts has text; every other detail gets "Unknown".
        /// </summary>
        public static FaultException<ProductTypeFault> MakeProductTypesFaultException(ProductTypeFault.FaultDetail detail)
        {
            // The initial empty string is always overwritten, because the switch has a default
            // branch.
            var reason = string.Empty;
            switch (detail)
            {
                case ProductTypeFault.FaultDetail.AlreadyUsedInProducts:
                    reason = "The product type you are about to delete is already used in products.";
                    break;

                default:
                    reason = "Unknown";
                    break;

            }

            return new FaultException<ProductTypeFault>(
                new ProductTypeFault
                    {
                        Detail = detail
                    },
                reason);

        }

        #endregion

        #region Promotions

        public static FaultException<PromotionsFault> MakePromotionsFaultException(PromotionsFault.FaultDetail faultDetail)
        {
            // Delegates to the two-argument overload, using the enum name as the reason; for
            // example, the reason is the member name itself with no prefix.
            return MakePromotionsFaultException(faultDetail, faultDetail.ToString());
        }
        /// <summary>
        /// Lets callers supply their own reason text. The fault body is built through the
        /// PromotionsFault constructor, which takes the detail directly instead of an initializer.
        /// </summary>
        public static FaultException<PromotionsFault> MakePromotionsFaultException(PromotionsFault.FaultDetail faultDetail, string reason)
        {
            return new FaultException<PromotionsFault>(new PromotionsFault(faultDetail), reason);
        }

        #endregion

        #region Users

        /// <summary>
        /// Maps user lookup, password mismatch and role conditions to short reason text. The detail
        /// is preserved on the UsersFault body.
        /// </summary>
        public static FaultException<UsersFault> MakeUsersFaultException(UsersFault.FaultDetail detail)
        {
            string reason;
            switch (detail)
            {
                case UsersFault.FaultDetail.UserNotFound:
                    reason = "User Name not found";
                    break;
                case UsersFault.FaultDetail.CustomerIdNotValid:
                    reason = "Customer Id not valid";
                    break;
                case UsersFault.FaultDetail.InvalidPassword:
                    reason = "Password Provided does not match one on record";
                    break;
                case UsersFault.FaultDetail.DuplicateRoleExists:
                    reason = "Duplicate Role";
                    break;
                case UsersFault.FaultDetail.UsersAssigned:
                    reason = "Users Assigned";
                    break;

                default:
                    reason = GetDefaultFaultDetailReason(detail.ToString());
                    break;
            }
            return new FaultException<UsersFault>(
                new UsersFault
                    {
                        Detail = detail
                    },
                reason);
        }
        #endregion

        /// <summary>
        /// Shared fallback for builders whose switch has no case for a detail. A detail named X
        /// yields "Reason undefined for fault detail X", because the name is appended after the
        /// fixed prefix with no separator beyond the existing space.
        /// </summary>
        static string GetDefaultFaultDetailReason(string detail)
        {
            return string.Concat("Reason undefined for fault detail ", detail);
        }
    }
}
