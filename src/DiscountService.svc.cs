/*
 * Exposes discount operations as service methods that hand the work to DiscountsLogic and turn any
 * exception into a fault for the caller. The department and price operations first run
 * request.ValidateRequest against the "Discount" rule set and return the logic layer's response
 * unchanged. The purchase discount operations skip that step, pass single request fields, and
 * build their responses here. Validation errors and other errors are logged and then handled
 * apart: the first become a validation fault, while the others are replaced by a generic fault.
 * Delete checks DiscountsLogic.IsDiscountInUse before removing, and both update and delete report
 * any caught FaultException as DiscountInUse.
 */
namespace Telravex.Acs.Services
{
  using System;

  using Telravex.Acs.Services;
  using Telravex.Acs.Services.Messages.Discounts;
  using Telravex.Exceptions;

  public class DiscountService : IDiscountService
  {
    #region discounts

    #region service operations

    /// <summary>
    /// The first four operations pass the whole request to DiscountsLogic and return its response
    /// object as is.
    /// </summary>
    public GetDiscountByDepartmentIdResponse GetDiscountByDepartmentId(GetDiscountByDepartmentIdRequest request)
    {
      try
      {
        // Validation runs before any logic call, so a request that breaks the "Discount" rules
        // never reaches DiscountsLogic and comes back as the validation fault below.
        request.ValidateRequest("Discount");

        return DiscountsLogic.GetDiscountByDepartmentId(request);
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // The validation fault is built from the caught exception, which keeps it apart from the
        // server-error fault used for every other failure.
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // Any other failure is logged and replaced by a DiscountsFault with ServerError, and the
        // caught exception is not passed to the caller. The purchase discount operations further
        // down use FaultsAssembler.MakeUnexpectedFaultException for this case instead.
        throw DiscountsFault.GetDiscountsFaultFaultException(DiscountsFault.FaultDetail.ServerError);
      }
    }

    public CreateDiscountPriceResponse CreateDiscountPrice(CreateDiscountPriceRequest request)
    {
      try
      {
        request.ValidateRequest("Discount");

        return DiscountsLogic.CreateDiscountPrice(request);
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw DiscountsFault.GetDiscountsFaultFaultException(DiscountsFault.FaultDetail.ServerError);
      }
    }
    public UpdateDiscountPriceResponse UpdateDiscountPrice(UpdateDiscountPriceRequest request)
    {
      try
      {
        request.ValidateRequest("Discount");

        return DiscountsLogic.UpdateDiscountPrice(request);
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw DiscountsFault.GetDiscountsFaultFaultException(DiscountsFault.FaultDetail.ServerError);
      }
    }


    public GetDiscountPricesResponse GetDiscountPrices(GetDiscountPricesRequest request)
    {
      try
      {
        request.ValidateRequest("Discount");

        // The operation and logic method names differ: prices are looked up through
        // GetDiscountPricesByDiscountId with the whole request.
        return DiscountsLogic.GetDiscountPricesByDiscountId(request);
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw DiscountsFault.GetDiscountsFaultFaultException(DiscountsFault.FaultDetail.ServerError);
      }
    }
    
    #region purchase discounts

    #region query manifest operations

    public ReadAllPurchaseDiscountsResponse ReadAllPurchaseDiscounts(ReadAllPurchaseDiscountsRequest request)
    {
      try
      {
        // No ValidateRequest call precedes this and only ShopId is read, so any
        // ValidationException caught below arises while the logic layer runs.
        return new ReadAllPurchaseDiscountsResponse()
          {
            Discounts = DiscountsLogic.GetPurchaseDiscounts(request.ShopId)
          };
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    #endregion

    #region command manifest operations

    public CreatePurchaseDiscountResponse CreatePurchaseDiscount(CreatePurchaseDiscountRequest request)
    {
      try
      {
        // The discount and the shop id are passed separately, and only the new discount's id from
        // the logic layer goes into the response.
        return new CreatePurchaseDiscountResponse()
          {
            DiscountId = DiscountsLogic.CreatePurchaseDiscount(request.Discount, request.ShopId)
          };
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    public UpdatePurchaseDiscountResponse UpdatePurchaseDiscount(UpdatePurchaseDiscountRequest request)
    {
      try
      {
        // Only request.Discount is passed, so no shop id takes part in an update; the id returned
        // by the logic layer is echoed in the response.
        return new UpdatePurchaseDiscountResponse()
          {
            DiscountId = DiscountsLogic.UpdatePurchaseDiscount(request.Discount)
          };
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (System.ServiceModel.FaultException)
      {
        // Any FaultException raised inside the try, whatever its detail, is reported as a
        // DiscountInUse DiscountsFault with the reason text "DiscountInUse", and unlike the other
        // handlers it is not logged.
        throw new System.ServiceModel.FaultException<Telravex.Acs.Services.Messages.Discounts.DiscountsFault>(
          new Telravex.Acs.Services.Messages.Discounts.DiscountsFault(
            Telravex.Acs.Services.Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse),
          new System.ServiceModel.FaultReason("DiscountInUse"));
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    #endregion

    #region query only operations

    public GetPurchaseDiscountByIdResponse GetPurchaseDiscountById(GetPurchaseDiscountByIdRequest request)
    {
      try
      {
        return new GetPurchaseDiscountByIdResponse()
          {
            Discount = DiscountsLogic.GetPurchaseDiscount(request.DiscountId)
          };
      }
      catch (ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    #endregion

    #region query-command operations

    public DeletePurchaseDiscountResponse DeletePurchaseDiscount(DeletePurchaseDiscountRequest request)
    {
      try
      {
        // Ensure that the specified discount is not in use.
        if (DiscountsLogic.IsDiscountInUse(request.DiscountId))
        {
          // Thrown inside the try, so the FaultException handler below catches it and rethrows a
          // DiscountInUse fault that also carries a FaultReason.
          throw new System.ServiceModel.FaultException<Telravex.Acs.Services.Messages.Discounts.DiscountsFault>(
            new Telravex.Acs.Services.Messages.Discounts.DiscountsFault(
              Telravex.Acs.Services.Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse));
        }

        // Removal runs only after the in-use check has returned false.
        DiscountsLogic.RemovePurchaseDiscount(request.DiscountId);

        return new DeletePurchaseDiscountResponse();
      }
      catch (System.ServiceModel.FaultException)
      {
        // FaultException<T> derives from FaultException, so this handler also takes fault
        // exceptions from IsDiscountInUse or RemovePurchaseDiscount and maps each of them to
        // DiscountInUse.
        throw new System.ServiceModel.FaultException<Telravex.Acs.Services.Messages.Discounts.DiscountsFault>(
          new Telravex.Acs.Services.Messages.Discounts.DiscountsFault(
            Telravex.Acs.Services.Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse),
          new System.ServiceModel.FaultReason("DiscountInUse"));
      }
      catch (Telravex.Exceptions.ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    #endregion

    #endregion

    #endregion
    #endregion
  }
}
