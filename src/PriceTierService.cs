using System;
using System.ServiceModel;
using Telravex.Acs.Dto.PriceTiers;
using Telravex.Acs.Services.Messages.PriceTier;
using Telravex.Acs.Services.Messages.PriceTier.Serialisable;
using Telravex.Exceptions;
using Telravex.Acs.Services.Faults;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
  /// <summary>
  /// This is the web service class for all services dealign price tiers
  /// </summary>
  public class PriceTierService : IPriceTierService
  {
    /// <summary>
    /// Used to create a new price tier
    /// </summary>
    /// <param name="request">The price tier</param>
    public CreatePriceTierResponse CreatePriceTier(CreatePriceTierRequest request)
    {
      try
      { 
        request.ValidateRequest<CreatePriceTierRequest>("PriceTier");
        // A request that passes validation but has an empty name, or a ShopId of zero or less, is
        // not stored. It still gets a normal CreatePriceTierResponse, so callers cannot tell the
        // two cases apart.
        if (!string.IsNullOrEmpty(request.Name) && request.ShopId > 0)
        {
          PriceTiersLogic.Create(request);
        }
        return new CreatePriceTierResponse();
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        // Non-validation errors reach the client as the shared unexpected fault, and the details
        // go only to the event log.
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Used to update an existing price tier
    /// </summary>
    /// <param name="request">The price tier</param>
    public UpdatePriceTierResponse UpdatePriceTier(UpdatePriceTierRequest request)
    {
      try
      {
        // No ValidateRequest call is made here, so a ValidationException can only come from
        // PriceTiersLogic.
        PriceTiersLogic.Update(request);
        return new UpdatePriceTierResponse();
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (FaultException ex)
      {
        // Every FaultException from the logic, typed ones included, is rewrapped as
        // PriceTierAlreadyExists with the original message. Any other fault raised there therefore
        // reaches the client under that detail.
        EventLogger.LogEvent(ex);
        throw new FaultException<PriceTiersFault>(
            new PriceTiersFault
            {
              Detail = PriceTiersFault.FaultDetail.PriceTierAlreadyExists
            }
            , ex.Message);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Used to get an existing price tier
    /// </summary>
    /// <param name="request">The request containing the ID of the price tier</param>
    public GetPriceTierResponse GetPriceTier(GetPriceTierRequest request)
    {
      try
      {       
        // The id is passed straight to the logic. The catch blocks only translate what it throws.
        return new GetPriceTierResponse { PriceTier = PriceTiersLogic.GetById(request.Id) };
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

    /// <summary>
    /// Gets all price tiers.
    /// </summary>
    /// <param name="request">The request containing the shop id.</param>
    public GetAllPriceTiersResponse GetAllPriceTiers(GetAllPriceTiersRequest request)
    {
      try
      {
        // Tiers are fetched for request.ShopId alone.
        return new GetAllPriceTiersResponse { PriceTiers = PriceTiersLogic.GetPriceTiers(request.ShopId) };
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

    /// <summary>
    /// Used to delete an existing price tier
    /// </summary>
    /// <param name="request">The request containing the ID of the price tier</param>
    public DeletePriceTierResponse DeletePriceTier(DeletePriceTierRequest request)
    {
      try
      {
        // Deletes by id with no validation at this level. The response carries no data.
        PriceTiersLogic.Delete(request.Id);
        return new DeletePriceTierResponse();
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
  }
}
