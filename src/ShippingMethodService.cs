/*
 * Exposes shipping method operations as a service by passing each request to ShippingMethodsLogic
 * and turning failures into faults for the caller. Each operation runs the same steps: validate
 * the request under the name "ShippingMethod", call the matching ShippingMethodsLogic method, and
 * return what it gives back. Every exception is logged with LogEvent before it leaves. Validation
 * errors become validation faults, ShippingMethodFault faults pass through as they are, and
 * anything else becomes a generic unexpected fault. Update alone also turns a missing record into
 * a ShippingMethodNotFound fault.
 */
using System;
using System.Transactions;
using System.Web;

using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ShippingMethods;
using Telravex.Exceptions;
using Telravex.Acs.Dal;
using Telravex.Acs.EntityServices.Logic;

using Telravex.Extensions;
using Telravex.Logging;
using System.ServiceModel;
using System.IO;
using System.Runtime.Serialization.Json;


namespace Telravex.Acs.Services
{
    /// <summary>
    /// Has no fields, so each call depends only on its request and on what ShippingMethodsLogic
    /// does, and calls can come in any order.
    /// </summary>
    public class ShippingMethodService : IShippingMethodService
    {
        #region IShippingMethodService Members

        public CreateShippingMethodResponse Create(CreateShippingMethodRequest request)
        {
            try
            {
                // Validation runs before the logic call, so a request that fails it never reaches
                // ShippingMethodsLogic and its ValidationException goes to the first catch clause.
                request.ValidateRequest("ShippingMethod");

                return ShippingMethodsLogic.Create(request);
            }

            catch (ValidationException e)
            {
                // Each clause logs before throwing, so the details of the exception reach the log
                // even when the fault sent back hides them.
                e.LogEvent();

                // This clause must stay ahead of the general Exception clause, because a catch for
                // a base type placed first would take validation errors and report them as
                // unexpected faults.
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                // A bare throw rethrows the same fault with its detail and stack trace. Without
                // this clause, the general Exception clause below would replace a
                // ShippingMethodFault with an unexpected fault.
                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                // The unexpected fault is built without e, so the caller gets no message or stack
                // from the original exception; those exist only in the log written just above.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public UpdateShippingMethodResponse Update(UpdateShippingMethodRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Update has the same steps as Create, plus one extra catch for a record that
                // cannot be found.
                return ShippingMethodsLogic.Update(request);
            }
            catch (RecordNotFoundException e)
            {
                e.LogEvent();

                // A RecordNotFoundException from the update becomes a ShippingMethodNotFound
                // fault. The other operations have no such clause, so the same exception there
                // ends in the general clause as an unexpected fault.
                throw FaultsAssembler.MakeShippingMethodFaultException(ShippingMethodFault.FaultDetail.ShippingMethodNotFound);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                // Reached by any exception not caught above, including ones thrown while
                // validating the request.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public DeleteShippingMethodResponse Delete(DeleteShippingMethodRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Whatever the delete does is decided in ShippingMethodsLogic; this layer only
                // checks the request and maps exceptions.
                return ShippingMethodsLogic.Delete(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShippingMethodResponse Read(GetShippingMethodRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Reads a single shipping method. The response from the logic is returned as it
                // is, with nothing added or filtered here.
                return ShippingMethodsLogic.Read(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShippingMethodsResponse ReadByShop(GetShippingMethodsByShopRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Returns every shipping method the logic finds for the shop in the request; this
                // layer applies no extra filter.
                return ShippingMethodsLogic.ReadByShop(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShippingMethodsResponse ReadActiveByShopAndCurrency(GetActiveShippingMethodsByShopAndCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // The check for active methods and the matching on currency happen inside
                // ShippingMethodsLogic, not in this method.
                return ShippingMethodsLogic.ReadActiveByShopAndCurrency(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShippingMethodsResponse ReadByCarrier(GetShippingMethodsByCarrierRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Same steps as ReadByShop, keyed on the carrier instead of the shop.
                return ShippingMethodsLogic.ReadByCarrier(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetShippingMethodsResponse ReadActiveByCarrierAndCurrency(GetActiveShippingMethodsByCarrierAndCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // As with ReadActiveByShopAndCurrency, the filtering is done entirely by the logic
                // layer.
                return ShippingMethodsLogic.ReadActiveByCarrierAndCurrency(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


        public GetActiveShippingMethodsByShopWitheShipResponse ReadActiveShippingMethodsByShopWitheShip(GetActiveShippingMethodsByShopWitheShipRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                // Delegates to ShippingMethodsLogic.ReadActiveShippingMethodsByShopWitheShip, and
                // its response type is separate from the GetShippingMethodsResponse used by the
                // other reads.
                return ShippingMethodsLogic.ReadActiveShippingMethodsByShopWitheShip(request);
            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GeteShipLabelsByShipmentFromeShipResponse GetShippingLabelFromeShip(GeteShipLabelsByShipmentFromeShipRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                GeteShipLabelsByShipmentFromeShipResponse response = new GeteShipLabelsByShipmentFromeShipResponse();
                // The labels for the shipment come from
                // ShippingMethodsLogic.GeteShipShippingMethodLabel, and the value it returns is
                // what this method hands back.
                response = ShippingMethodsLogic.GeteShipShippingMethodLabel(request);

                return response;

            }
            catch (ValidationException e)
            {
                e.LogEvent();

                // Same mapping as the other operations: a failed validation of the label request
                // reaches the caller as a validation fault.
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }

        public SaveShipLabelsByShipmentResponse SaveShippingLabelsByShipment(SaveShipLabelsByShipmentRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                SaveShipLabelsByShipmentResponse response = new SaveShipLabelsByShipmentResponse();
                // The saving is done by ShippingMethodsLogic.SaveShippingLabelsByShipment, and its
                // response is returned to the caller.
                response = ShippingMethodsLogic.SaveShippingLabelsByShipment(request);

                return response;

            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                // If saving labels fails for any reason not caught above, the caller gets only the
                // generic fault, so the log is the only place that shows what went wrong.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }

        public GetShipLabelsByShipmentResponse GetShippingLabelsByShipment(GetShipLabelsByShipmentRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethod");

                GetShipLabelsByShipmentResponse response = new GetShipLabelsByShipmentResponse();
                // Reads back the labels stored for a shipment through ShippingMethodsLogic. The
                // method calls no other operation in this class.
                response = ShippingMethodsLogic.GetShippingLabelsByShipment(request);

                return response;

            }
            catch (ValidationException e)
            {
                e.LogEvent();

                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException<ShippingMethodFault> e)
            {
                e.LogEvent();

                throw;
            }
            catch (Exception e)
            {
                e.LogEvent();

                // Completes the same pattern of clauses as every other operation in the class, so
                // a change to how faults are mapped has to be made in each method.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }



        #endregion


    }
}
