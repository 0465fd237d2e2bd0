/*
 * Creates, updates, deletes and reads discount rules by delegating to DiscountRulesLogic. Create
 * and update first use IsDuplicateRuleItem to check that no rule item already belongs to another
 * active rule. They then allow only a single rule item on rules that grant a benefit. When either
 * check fails, the method returns a response whose Message explains why instead of throwing.
 * Exceptions are mapped as in the other services, except that any FaultException from update or
 * delete is reported as a discount-in-use fault.
 */
using System;
using Telravex.Acs.EntityServices.Logic;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.DiscountRules;
using Telravex.Acs.Services.Messages.Discounts;
using Telravex.Exceptions;
using Telravex.Logging;
using System.ServiceModel;

namespace Telravex.Acs.Services
{
    public class DiscountRuleService : IDiscountRuleService
    {
        #region IDiscountRuleService Members

        public CreateDiscountRuleResponse CreateDiscountRule(CreateDiscountRuleRequest request)
        {
            try
            {
                var response = new CreateDiscountRuleResponse();

                // The result carries a success flag and, when the check fails, the ProductName
                // used in the message below.
                var validationResult = DiscountRulesLogic.IsDuplicateRuleItem(request.DiscountRule);
                if (validationResult.ValidationSuccessful)
                {
                    // Check whether the discount rule defines get any item for equal or lesser value
                    var getAnyItemDiscount = request.DiscountRule.IsAutoBenefit ||
                                             request.DiscountRule.Discount.Percentage > 0 ||
                                             (request.DiscountRule.Discount.Prices != null &&
                                              request.DiscountRule.Discount.Prices.Count > 0);

                    // A rule counts as granting a benefit when it is an auto-benefit, has a
                    // percentage above 0, or has at least one price. For example, Percentage 10
                    // with two rule items yields the message and no Create call, so DiscountRuleId
                    // keeps its default.
                    if (getAnyItemDiscount)
                    {
                        // More than one item is rejected here; a rule with zero or one item goes
                        // on to creation.
                        if (request.DiscountRule.DiscountRuleItems.Count > 1)
                        {
                            response.Message =
                                "You can have only one rule item, if the discount rule defines 'get any item equal or lesser value'";
                        }
                        else
                        {
                            response.DiscountRuleId = DiscountRulesLogic.Create(request.DiscountRule);
                        }
                    }
                    else
                    {
                        // A rule that grants no benefit may have any number of items.
                        response.DiscountRuleId = DiscountRulesLogic.Create(request.DiscountRule);
                    }
                }
                else
                {
                    // When the duplicate check fails, creation is skipped and the caller learns
                    // why only through Message, not through a fault.
                    response.Message = string.Format(
                        "{0} - is defiend as a rule item in another active discount rule!", validationResult.ProductName);
                }

                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch(Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public UpdateDiscountRuleResponse UpdateDiscountRule(UpdateDiscountRuleRequest request)
        {
            try
            {
                var response = new UpdateDiscountRuleResponse();

                var validationResult = DiscountRulesLogic.IsDuplicateRuleItem(request.DiscountRule);
                if (validationResult.ValidationSuccessful)
                {
                    // Check whether the discount rule defines get any item for equal or lesser value
                    var getAnyItemDiscount = request.DiscountRule.IsAutoBenefit ||
                                             request.DiscountRule.Discount.Percentage > 0 ||
                                             (request.DiscountRule.Discount.Prices != null &&
                                              request.DiscountRule.Discount.Prices.Count > 0);

                    // Because of the null-conditional, a null item list gives null > 1, which is
                    // false, so such a rule goes on to the update.
                    if (getAnyItemDiscount && request.DiscountRule.DiscountRuleItems?.Count > 1)
                    {
                        response.Message =
                            "You can have only one rule item, if the discount rule defines 'get any item equal or lesser value'";
                    }
                    else
                    {
                        // The id returned is the one from the request, set before Update runs;
                        // nothing Update produces is read.
                        response.DiscountRuleId = request.DiscountRule.Id;
                        DiscountRulesLogic.Update(request.DiscountRule);
                    }
                }
                else
                {
                    response.Message = string.Format(
                        "{0} - is defiend as a rule item in another active discount rule!", validationResult.ProductName);
                }

                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (FaultException)
            {
                // Any FaultException from IsDuplicateRuleItem or Update is reported with the
                // DiscountInUse detail and the reason "DiscountInUse".
                throw new FaultException<DiscountsFault>(
                    new DiscountsFault(DiscountsFault.FaultDetail.DiscountInUse),
                    new FaultReason("DiscountInUse")
                    );
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public DeleteDiscountRuleResponse DeleteDiscountRule(DeleteDiscountRuleRequest request)
        {
            try
            {
                // Nothing Delete returns is inspected. A failure reaches the caller only if
                // DiscountRulesLogic throws, and a FaultException is then mapped to DiscountInUse
                // below.
                DiscountRulesLogic.Delete(request.DiscountRuleId);
                return new DeleteDiscountRuleResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (FaultException)
            {
                throw new FaultException<DiscountsFault>(
                    new DiscountsFault(DiscountsFault.FaultDetail.DiscountInUse),
                    new FaultReason("DiscountInUse")
                    );
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetDiscountRuleResponse GetDiscountRule(GetDiscountRuleRequest request)
        {
            try
            {
                // The rule is fetched together with the request's Locale, which is passed straight
                // to GetById.
                return new GetDiscountRuleResponse
                           {
                               DiscountRule = DiscountRulesLogic.GetById(request.DiscountRuleId, request.Locale)
                           };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetDiscountRulesByShopResponse GetDiscountRulesByShop(GetDiscountRulesByShopRequest request)
        {
            try
            {
                // All rules DiscountRulesLogic.GetByShop returns for the shop id are passed back
                // as one collection.
                return new GetDiscountRulesByShopResponse
                           {
                               DiscountRules = DiscountRulesLogic.GetByShop(request.ShopId)
                           };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion
    }
}
