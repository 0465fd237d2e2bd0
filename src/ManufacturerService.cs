/*
 * Exposes manufacturer and manufacturer-discount operations through IManufacturerService. Each
 * method unpacks its request, calls the static ManufacturersLogic and wraps the result in a
 * response object; DiscountsLogic is used only for the in-use check before a discount is deleted.
 * The class keeps no state between calls apart from two string constants. Every method handles
 * errors the same way: a ValidationException is logged and turned into a validation fault by
 * FaultsAssembler, and any other exception is logged and replaced by a generic unexpected fault.
 * Create, Update, UpdateDiscount and DeleteDiscount also catch FaultException and rebuild it as a
 * ManufacturersFault or DiscountsFault.
 */
#region Includes

using System;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Manufacturers;
using Telravex.Acs.Services.Contracts;
using Telravex.Exceptions;
using Telravex.Logging;

#endregion

namespace Telravex.Acs.Services
{
    public class ManufacturerService : IManufacturerService
    {
        #region Constants

        private const string duplicateManufacturerException = "A Duplicate Manufacturer Already Exists";
        #endregion

        #region IManufacturerService Members
        public CreateManufacturerResponse CreateManufacturer(CreateManufacturerRequest request)
        {
            try
            {
                // The duplicate check runs before Create, so a manufacturer that DoesExist reports
                // as present is refused and nothing is written.
                if (ManufacturersLogic.DoesExist(request.Manufacturer))
                    throw new FaultException<ManufacturersFault>(new ManufacturersFault(ManufacturersFault.FaultDetail.Validation));
                    
                CreateManufacturerResponse response=new CreateManufacturerResponse
                {
                    ManufacturerId = ManufacturersLogic.Create(request.Manufacturer)
                };
                return response;
            }
            catch (ValidationException vex)
            {
                // Validation failures are logged here and then turned into a client-facing
                // validation fault, so the caller gets the validation detail instead of a generic
                // error.
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (FaultException fe)
            {
                // This catch must come before the general Exception catch, or service faults would
                // be logged and hidden as unexpected faults. Unlike UpdateManufacturer, this
                // method does not log the fault.
                throw new FaultException<ManufacturersFault>(new ManufacturersFault(ManufacturersFault.FaultDetail.Validation), fe.Message);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Any other error is logged in full, but the caller only receives a generic fault
                // with no internal detail.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public UpdateManufacturerResponse UpdateManufacturer(UpdateManufacturerRequest request)
        {
            try
            {
                // Update runs the same DoesExist check as Create. Whenever that check returns true
                // for the incoming manufacturer, the request is refused before
                // ManufacturersLogic.Update is called.
                if (ManufacturersLogic.DoesExist(request.Manufacturer))
                    throw new FaultException<ManufacturersFault>(new ManufacturersFault(ManufacturersFault.FaultDetail.Validation));

                UpdateManufacturerResponse response=new UpdateManufacturerResponse();
                ManufacturersLogic.Update( request.Manufacturer);
                // The response returns the caller's own manufacturer object as it was after Update
                // ran; nothing is reloaded from storage.
                response.Manufacturer = request.Manufacturer;
                return response;
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (FaultException fe)
            {
                // Unlike in CreateManufacturer, the fault is logged before it is rebuilt as a
                // ManufacturersFault that carries the original message as its reason.
                EventLogger.LogEvent(fe);
                throw new FaultException<ManufacturersFault>(new ManufacturersFault(ManufacturersFault.FaultDetail.Validation), fe.Message);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ToggleActiveManufacturerResponse ToggleActiveManufacturer(ToggleActiveManufacturerRequest request)
        {
            try
            {
                // This method has no FaultException catch. A FaultException thrown by ToggleActive
                // therefore reaches the Exception catch and is reported as an unexpected fault.
                // The same holds for the read methods below.
                ManufacturersLogic.ToggleActive(request.ManufacturerId);
                return new ToggleActiveManufacturerResponse();
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadByIdResponse ManufacturerReadById(ManufacturerReadByIdRequest request)
        {
            try
            {
                // The logic result is returned as it is, so a lookup that finds nothing produces
                // whatever GetById gives back for a missing id.
                return new ManufacturerReadByIdResponse
                {
                    Manufacturer = ManufacturersLogic.GetById(request.ManufacturerId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadByNameResponse ManufacturerReadByName(ManufacturerReadByNameRequest request)
        {
            try
            {
                // The name lookup is limited to the shop given in the request. The same name under
                // another ShopId is a separate lookup.
                return new ManufacturerReadByNameResponse
                      {Manufacturer = ManufacturersLogic.GetByName(request.Name, request.ShopId)};
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadAllResponse ManufacturerReadAll(ManufacturerReadAllRequest request)
        {
            try
            {
                return new ManufacturerReadAllResponse
                {
                    Manufacturers = ManufacturersLogic.GetAll(request.ShopId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadAllActiveResponse ManufacturerReadAllActive(ManufacturerReadAllActiveRequest request)
        {
            try
            {
                return new ManufacturerReadAllActiveResponse
                {
                    Manufacturers = ManufacturersLogic.GetAllActive(request.ShopId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadPagedBySearchResponse ManufacturerReadPagedBySearch(ManufacturerReadPagedBySearchRequest request)
        {
            try
            {
                // The logic layer takes the whole request and builds the response itself, so
                // paging and search fields pass through this method untouched.
                return ManufacturersLogic.GetBySearch(request);
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerReadAllDiscountsResponse ManufacturerReadAllDiscounts(ManufacturerReadAllDiscountsRequest request)
        {
            try
            {
                return new ManufacturerReadAllDiscountsResponse
                {
                    Discounts = ManufacturersLogic.GetDiscounts(request.ManufacturerId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerCreateDiscountResponse ManufacturerCreateDiscount(ManufacturerCreateDiscountRequest request)
        {
            try
            {
                return new ManufacturerCreateDiscountResponse
                {
                    DiscountId = ManufacturersLogic.CreateDiscount(request.Discount, request.ManufacturerId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerUpdateDiscountResponse ManufacturerUpdateDiscount(ManufacturerUpdateDiscountRequest request)
        {
            try
            {
                return new ManufacturerUpdateDiscountResponse
                {
                    DiscountId = ManufacturersLogic.UpdateDiscount(request.Discount, request.ManufacturerId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (FaultException)
            {
                // Every FaultException raised during the update is reported as DiscountInUse,
                // whatever its original detail or message. The reason text comes from the
                // DiscountInUse constant, and nothing is logged.
                throw new FaultException<Messages.Discounts.DiscountsFault>(new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse),new FaultReason(DiscountInUse));

            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerGetDiscountByIdResponse ManufacturerGetDiscountById(ManufacturerGetDiscountByIdRequest request)
        {
            try
            {
                return new ManufacturerGetDiscountByIdResponse
                {
                    Discount = ManufacturersLogic.GetDiscount(request.DiscountId)
                };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public ManufacturerDeleteDiscountResponse ManufacturerDeleteDiscount(ManufacturerDeleteDiscountRequest request)
        {
            try
            {
                // The in-use check comes before RemoveDiscount, so a discount that is still in use
                // is never removed.
                if (DiscountsLogic.IsDiscountInUse(request.DiscountId))
                    throw new FaultException<Messages.Discounts.DiscountsFault>(new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse));


                ManufacturersLogic.RemoveDiscount(request.DiscountId);
                return new ManufacturerDeleteDiscountResponse();
            }catch(FaultException)
            {
                // The in-use fault thrown above is caught here and thrown again with the constant
                // as its FaultReason. Any other FaultException raised during removal is also
                // reported as DiscountInUse.
                throw new FaultException<Messages.Discounts.DiscountsFault>(new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse), new FaultReason(DiscountInUse));
            }
            catch (ValidationException vex)
            {
                // A ValidationException from the in-use check or from RemoveDiscount is logged and
                // converted the same way as in the other methods.
                EventLogger.LogEvent(vex);
                throw FaultsAssembler.MakeValidationFaultException(vex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// ManufacturerUpdateDiscount and ManufacturerDeleteDiscount both use this text as the
        /// FaultReason, so clients see the same reason string from either operation.
        /// </summary>
        private const string DiscountInUse = "DiscountInUse";
        #endregion
    }
}
