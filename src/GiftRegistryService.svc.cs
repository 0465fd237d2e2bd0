/*
 * Exposes gift registry operations as service methods. Each validates its request against the
 * "GiftRegistry" rule set, hands the work to GiftRegistriesLogic, and converts failures into
 * faults. Some methods return the logic layer's response object directly, while others pass single
 * request fields and build the response here. A ValidationException becomes a validation fault and
 * any unexpected exception becomes a generic unexpected fault, both after logging. Adding an item
 * also maps a duplicate-item exception to a DuplicateItem fault and passes gift registry faults
 * raised below through to the caller.
 */
namespace Telravex.Acs.Services
{
  using System;
  using System.ServiceModel;

  using Telravex.Acs.Services;
  using Telravex.Acs.Services.Messages.GiftRegistries;
  using Telravex.Exceptions;

  /// <summary>
  /// Holds no fields, so no state is carried from one call to the next.
  /// </summary>
  public class GiftRegistryService : IGiftRegistryService
  {
    #region gift registries

    #region service operations

    public CreateGiftRegistryResponse CreateGiftRegistry(CreateGiftRegistryRequest request)
    {
      try
      {
        // Validation runs before the logic call, so a request that breaks the rules creates
        // nothing; every operation in this class uses the same rule set name.
        request.ValidateRequest("GiftRegistry");

        // Customer id, name, description and registrant are passed as separate arguments, and only
        // the new registry id comes back to be wrapped in the response.
        var giftRegistryId = GiftRegistriesLogic.CreateGiftRegistry(request.CustomerId, request.Name, request.Description, request.Registrant);

        return new CreateGiftRegistryResponse() { GiftRegistryId = giftRegistryId };
      }
      catch (Telravex.Exceptions.ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // The fault is built from the caught exception; the same log-then-convert pattern repeats
        // in every operation of this class.
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // Unexpected errors are logged and then replaced by a generic fault, so the caught
        // exception itself is not returned to the caller.
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    public UpdateGiftRegistryResponse UpdateGiftRegistry(UpdateGiftRegistryRequest request)
    {
      try
      {
        // Validate incoming DTO against its manifest of business rules. 
        request.ValidateRequest("GiftRegistry");

        // The logic layer builds the whole response from the request, so this method adds only
        // validation and fault mapping.
        var response = GiftRegistriesLogic.UpdateGiftRegistry(request);

        return response;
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

    public GetGiftRegistryResponse GetGiftRegistry(GetGiftRegistryRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // Reading goes through ReadGiftRegistry with the full request, and its response is
        // returned as is.
        return GiftRegistriesLogic.ReadGiftRegistry(request);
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

    public GetGiftRegistriesByCustomerIdResponse GetGiftRegistriesByCustomerId(GetGiftRegistriesByCustomerIdRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        return GiftRegistriesLogic.ReadGiftRegistriesByCustomerId(request);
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

    #region gift registry items

    #region command operations

    public AddGiftRegistryItemResponse AddGiftRegistryItem(AddGiftRegistryItemRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // Besides validation failures, the handlers below deal with a
        // GiftRegistryItemAlreadyExistsException and a FaultException<GiftRegistriesFault> arising
        // from this call, both placed ahead of the general catch.
        return GiftRegistriesLogic.AddGiftRegistryItem(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (GiftRegistryItemAlreadyExistsException ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // A duplicate item is logged and reported as a GiftRegistriesFault with DuplicateItem
        // instead of the generic unexpected fault.
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeGiftRegistriesFaultException(Messages.GiftRegistries.GiftRegistriesFault.FaultDetail.DuplicateItem);
      }

      catch (FaultException<GiftRegistriesFault> ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        // The gift registry fault is logged and rethrown so it reaches the caller with its own
        // detail; without this handler the general catch would replace it with the unexpected
        // fault.
        throw ex;
      }
      catch (Exception ex)
      {
        Telravex.Logging.EventLogger.LogEvent(ex);
        throw Telravex.Acs.Services.Faults.FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    #endregion

    #region query operations

    public GetGiftRegistryItemsResponse GetGiftRegistryItems(GetGiftRegistryItemsRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // Get the gift registry items from the database.
        return GiftRegistriesLogic.GetGiftRegistryItems(request);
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

    #region command-query operations

    public UpdateGiftRegistryItemRequestedQuantityResponse UpdateGiftRegistryItem(UpdateGiftRegistryItemRequestedQuantityRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // The method name differs from its request type, which concerns the item's requested
        // quantity; the logic layer builds the response.
        return GiftRegistriesLogic.UpdateGiftRegistryItem(request);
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

    public SearchGiftRegistriesResponse SearchGiftRegistries(SearchGiftRegistriesRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // The search criteria travel in the request, and GiftRegistriesLogic returns the complete
        // response.
        return GiftRegistriesLogic.SearchGiftRegistries(request);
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

    #region item notes

    public AddGiftRegistryItemNoteResponse AddGiftRegistryItemNote(AddGiftRegistryItemNoteRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // A note is addressed by both SelectedItemId and GiftRegistryItemId; the response carries
        // no data, so returning it only means AddNote finished without an exception.
        GiftRegistriesLogic.AddNote(request.SelectedItemId, request.GiftRegistryItemId, request.Note);

        return new AddGiftRegistryItemNoteResponse();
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

    public GetGiftRegistryItemNoteResponse GetGiftRegistryItemNote(GetGiftRegistryItemNoteRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // The note is looked up with the same two ids that AddGiftRegistryItemNote takes and is
        // placed unchanged in the response.
        var note = GiftRegistriesLogic.GetNote(request.SelectedItemId, request.GiftRegistryItemId);

        return new GetGiftRegistryItemNoteResponse() { Note = note };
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

    #region gift registry item history

    public GetOrdersByGiftRegistryItemResponse GetOrdersByGiftRegistryItem(GetOrdersByGiftRegistryItemRequest request)
    {
      try
      {
        request.ValidateRequest("GiftRegistry");

        // Only GiftRegistryItemId is passed, and the logic method GetOrderByGiftRegistryItem
        // builds the full response.
        return GiftRegistriesLogic.GetOrderByGiftRegistryItem(request.GiftRegistryItemId);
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
  }
}
