/*
 * Exposes create, update, delete and read operations for payment gateways as a service, with each
 * call working through the same steps. Each call validates the request, opens its own
 * TelravexCommerceServerDataContext, and calls the data-layer methods on it. Between calls it
 * converts request DTOs to data-layer PaymentGateway rows and back, and no state is kept in the
 * class. A ValidationException becomes a validation fault, and the update rule's
 * PaymentGatewayShouldBeActive becomes a PaymentsFault. Any other exception is logged and replaced
 * by an empty PaymentGatewaysFault, so callers get no error detail.
 */
using System;
using Telravex.Acs.Services.Messages.PaymentGateways;
using Telravex.Acs.Services.Faults;
using System.ServiceModel;
using Telravex.Acs.Dal;
using System.Linq;
using Telravex.Exceptions;
using Telravex.Logging;
using Telravex.Acs.Services.Messages.Payments;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// Implements the IPaymentGatewayService interface
    /// </summary>
    public class PaymentGatewayService : IPaymentGatewayService
    {
        public CreatePaymentGatewayResponse CreatePaymentGateway(CreatePaymentGatewayRequest request)
        {
            try
            {
                request.ValidateRequest("PaymentGateway");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                // The status row is found by the enum value's name, so the DTO enum names must
                // match GatewayStatus.Name values; with no match, null is passed on.
                Telravex.Acs.Dal.GatewayStatus gatewayStatus = db.GatewayStatusReadByName(request.Status.ToString()).FirstOrDefault();
                PaymentGateway paymentGateway = request.CreateDalPaymentGateway(gatewayStatus); 
                // The id is reset to 0 before insert, and the response reads PaymentGatewayId back
                // from the same object, so it returns whatever PaymentGatewayCreate leaves there.
                paymentGateway.PaymentGatewayId = 0;
                db.PaymentGatewayCreate(paymentGateway);

                return new CreatePaymentGatewayResponse()
                {
                    Id = paymentGateway.PaymentGatewayId
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw vex.MakeValidationFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                PaymentGatewaysFault fault = new PaymentGatewaysFault();
                // The fault is built with no fields set, so the original exception is only visible
                // in the event log.
                throw new FaultException<PaymentGatewaysFault>(fault);
            }
        }

        public UpdatePaymentGatewayResponse UpdatePaymentGateway(UpdatePaymentGatewayRequest request)
        {
            try
            {
                request.ValidateRequest("PaymentGateway");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                Telravex.Acs.Dal.GatewayStatus gatewayStatus = db.GatewayStatusReadByName(request.PaymentGateway.Status.ToString()).FirstOrDefault();
                PaymentGateway paymentGateway = request.PaymentGateway.CreateDalPaymentGateway(gatewayStatus);

                // A gateway may be set Inactive only while its shop keeps at least one other
                // gateway whose status is named "Active". For example, a shop with gateways 1 and
                // 2 both Active can deactivate 2, because gateway 1 is found. Deactivating 1
                // afterwards then finds nothing and is refused.
                if (request.PaymentGateway.Status.Equals(Telravex.Acs.Dto.PaymentGateways.GatewayStatus.Inactive))
                {
                    TelravexCommerceServerDataContext dc = new TelravexCommerceServerDataContext();
                    // The check excludes the gateway being updated by its id, so the gateway's own
                    // current status never counts toward the shop's active total.
                    var q = from p in dc.PaymentGateways
                            join gs in dc.GatewayStatus on p.StatusId equals gs.GatewayStatusId
                            where gs.Name.Equals("Active") && p.ShopId == paymentGateway.ShopId && p.PaymentGatewayId != paymentGateway.PaymentGatewayId
                            select p;
                    // Count() runs the query against the database, so the rule sees stored
                    // statuses, not the pending update.
                    if (q.Count() == 0)
                    {
                        // The exception is caught by the dedicated catch below, and nothing is
                        // written in that case.
                        throw new PaymentGatewayShouldBeActive();
                    }
                    else
                    {
                        db.PaymentGatewayUpdate(paymentGateway);
                    }
                }
                else
                {
                    db.PaymentGatewayUpdate(paymentGateway);
                }

                return new UpdatePaymentGatewayResponse();             
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw vex.MakeValidationFaultException();
            }
            catch (PaymentGatewayShouldBeActive exception)
            {
                EventLogger.LogEvent(exception);
                // This rule violation is reported as a PaymentsFault rather than a
                // PaymentGatewaysFault, so clients must handle both fault contracts for this call.
                throw PaymentsFault.FaultDetail.PaymentGatewayShouldBeActive.MakePaymentsFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                PaymentGatewaysFault fault = new PaymentGatewaysFault();
                throw new FaultException<PaymentGatewaysFault>(fault);
            }
        }

        public DeletePaymentGatewayResponse DeletePaymentGateway(DeletePaymentGatewayRequest request)
        {
            try
            {
                request.ValidateRequest("PaymentGateway");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                // Only the id is used, and nothing here checks that the gateway exists or whether
                // it is the shop's last active one.
                db.PaymentGatewayDelete(request.Id);
                return new DeletePaymentGatewayResponse();
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw vex.MakeValidationFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                PaymentGatewaysFault fault = new PaymentGatewaysFault();
                throw new FaultException<PaymentGatewaysFault>(fault);
            }
        }

        public GetPaymentGatewayResponse GetPaymentGateway(GetPaymentGatewayRequest request)
        {
            try
            {
                request.ValidateRequest("PaymentGateway");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                // When no row has this id, FirstOrDefault yields null, which is passed directly to
                // CreatePaymentGateway. Any exception that follows ends in the generic fault.
                PaymentGateway paymentGateway = db.PaymentGatewayReadById(request.Id).FirstOrDefault();

                return new GetPaymentGatewayResponse() { PaymentGateway = paymentGateway.CreatePaymentGateway() };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw vex.MakeValidationFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                PaymentGatewaysFault fault = new PaymentGatewaysFault();
                throw new FaultException<PaymentGatewaysFault>(fault);
            }
        }

        public GetPaymentGatewayByNameResponse GetPaymentGatewayByName(GetPaymentGatewayByNameRequest request)
        {
            try
            {
                request.ValidateRequest("PaymentGateway");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                // The name is looked up within the given shop only, and if several rows match, the
                // first one returned is used.
                PaymentGateway paymentGateway = db.PaymentGatewayReadByName(request.Name, request.ShopId).FirstOrDefault();

                return new GetPaymentGatewayByNameResponse() { PaymentGateway = paymentGateway.CreatePaymentGateway() };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw vex.MakeValidationFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                PaymentGatewaysFault fault = new PaymentGatewaysFault();
                throw new FaultException<PaymentGatewaysFault>(fault);
            }
        }
    }
}
