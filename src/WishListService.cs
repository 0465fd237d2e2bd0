using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.WishList;
using Telravex.Logging;
using System;

namespace Telravex.Acs.Services
{
  /// <summary>
  /// Wish list operations. Each one validates the request, hands it to WishListLogic, and turns any
  /// exception from either step into a fault made by FaultsAssembler.
  /// </summary>
  public class WishListService : IWishListService
  {
    /// <summary>
    /// Returns the wish list for the given wish list key.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListRequest"/> containing the request.</param>
    /// <returns>The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListResponse"/> containing the wish list information.</returns>
    public GetWishListResponse GetWishList(GetWishListRequest request)
    {
      // Validation runs inside the try. A ValidationException from ValidateRequest or from
      // WishListLogic therefore becomes a validation fault.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.GetWishList(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
      {
        // This catch must stay ahead of the general one, because C# rejects a catch for a derived
        // type placed after catch (Exception). The fault carries this exception's details to the
        // caller.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        // Logged before the throw because the unexpected fault is made without the exception, so
        // the log is the only record of what went wrong.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Returns the wish lists for the given wish list name and customer id.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListsByNameAndCustomerIdRequest"/> containing the request.</param>
    /// <returns>The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListsByNameAndCustomerIdResponse"/> containing the wish list information.</returns>
    public GetWishListsByNameAndCustomerIdResponse GetWishListsByNameAndCustomerId(GetWishListsByNameAndCustomerIdRequest request)
    {
      // Same validate, delegate and fault handling as GetWishList; keep the two catches in this
      // order.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.GetWishListsByNameAndCustomerId(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
    /// Removes the specified item from the wish list.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.RemoveItemFromWishListRequest"/> request containing the wish list key of the item to be deleted.</param>
    /// <returns><see cref="T:Telravex.Acs.Services.Messages.WishList.RemoveItemFromWishListResponse"/> containing the updated wish list.</returns>
    public RemoveItemFromWishListResponse RemoveItemFromWishList(RemoveItemFromWishListRequest request)
    {
      // Same pattern as GetWishList, so a failure inside WishListLogic reaches the caller only as
      // an unexpected fault.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.RemoveItemFromWishList(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
    /// Updates the quantity of the item in the wish list.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.UpdateWishListItemQuantityRequest"/> request containing the wish list key of the item whose quantity to update.</param>
    /// <returns><see cref="T:Telravex.Acs.Services.Messages.WishList.UpdateWishListItemQuantityResponse"/> containing the updated wish list.</returns>
    public UpdateWishListItemQuantityResponse UpdateWishListItemQuantity(UpdateWishListItemQuantityRequest request)
    {
      // Same pattern as GetWishList.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.UpdateWishListItemQuantity(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
    /// Copies the specified item from the wish list to the cart.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.CopyWishListItemToCartRequest"/> request containing the wish list key of the item to be copied to the cart.</param>
    /// <returns><see cref="T:Telravex.Acs.Services.Messages.WishList.CopyWishListItemToCartResponse"/> containing the result of the operation.</returns>
    public CopyWishListItemToCartResponse CopyWishListItemToCart(CopyWishListItemToCartRequest request)
    {
      // Same pattern as GetWishList.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.CopyWishListItemToCart(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
    /// Returns the wish lists for the specified search term.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListsBySearchTermRequest"/> request containing the customer id and search term.</param>
    /// <returns>The <see cref="T:Telravex.Acs.Services.Messages.WishList.GetWishListsBySearchTermResponse"/> containing the list of wish lists.</returns>
    public GetWishListsBySearchTermResponse GetWishListsBySearchTerm(GetWishListsBySearchTermRequest request)
    {
      // Same pattern as GetWishList.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.GetWishListsBySearchTerm(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
    /// Deletes the given wish list.
    /// </summary>
    /// <param name="request">The <see cref="T:Telravex.Acs.Services.Messages.WishList.DeleteWishListRequest"/> request containing the wish list id to delete.</param>
    /// <returns>The <see cref="T:Telravex.Acs.Services.Messages.WishList.DeleteWishListResponse"/> containg the results of the operation.</returns>
    public DeleteWishListResponse DeleteWishList(DeleteWishListRequest request)
    {
      // Same pattern as GetWishList.
      try
      {
        request.ValidateRequest("WishList");
        return WishListLogic.DeleteWishList(request);
      }
      catch (Telravex.Exceptions.ValidationException ex)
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
