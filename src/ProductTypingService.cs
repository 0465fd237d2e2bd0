using System;
using Telravex.Acs.Dto.ProductTyping;
using Telravex.Acs.Services.Messages.ProductTyping;
using Telravex.Acs.Services.Messages.ProductTyping.Serialisable;
using Telravex.Logging;
using Telravex.Exceptions;
using Telravex.Acs.Services.Faults;

namespace Telravex.Acs.Services
{
  /// <summary>
  /// This is the web service class for all web services dealing with product typing
  /// </summary>
  public class ProductTypingService : IProductTypingService
  {
    /// <summary>
    /// This will get all the product types.
    /// </summary>
    /// <param name="request">The GetProductTypesRequest containing the shop id.</param>
    public GetProductTypesResponse GetProductTypes(GetProductTypesRequest request)
    {
      // In every method of this class except DeleteProductType, only ValidationException becomes a
      // fault. Any other exception is logged and rethrown to the caller as is, not converted into
      // an unexpected fault.
      try
      {
        request.ValidateRequest<GetProductTypesRequest>("Product");
        // ShopId is the only request field passed on to the logic layer.
        var productTypes = ProductTypeLogic.GetAllProductTypes(request.ShopId);
        var ret = new GetProductTypesResponse
        {
          ProductTypes = productTypes,
        };
        return ret;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);       
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      }
    }

    /// <summary>
    /// This will get a specific product type.
    /// </summary>
    /// <param name="request">The GetProductTypeRequest containing the product type id.</param>
    public GetProductTypeResponse GetProductType(GetProductTypeRequest request)
    {
      try
      {
        request.ValidateRequest<GetProductTypeRequest>("Product");
        var productType = ProductTypeLogic.GetProductType(request.ProductTypeId);
        var ret = new GetProductTypeResponse
        {
          ProductType = productType,
        };
        return ret;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      }
    }

    /// <summary>
    /// Gets the typing information.
    /// </summary>
    /// <param name="request">The request containing the product id.</param>
    public TypingInformationResponse GetTypingInformation(GetTypingInformationRequest request)
    {
      try
      {
        request.ValidateRequest<GetTypingInformationRequest>("Product");
        var response = new TypingInformationResponse();
        // ProductId alone selects the typing information. The empty response built above is
        // discarded if this call throws.
        TypingInformation typingInformation = ProductTypeLogic.GetTypingInformation(request.ProductId);
        response.TypingInformation = typingInformation;
        return response;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      } 
    }

    /// <summary>
    /// Saves the typing information.
    /// </summary>
    /// <param name="request">The request typing information.</param>
    public TypingInformationResponse SaveTypingInformation(SaveTypingInformationRequest request)
    {
      try
      {
        request.ValidateRequest<SaveTypingInformationRequest>("Product");
        var response = new TypingInformationResponse();
        ProductTypeLogic.SaveTypingInformation(request.TypingInformation);
        // The response echoes the submitted TypingInformation object. It is not read back after
        // saving.
        response.TypingInformation = request.TypingInformation;
        return response;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      }
    }

    /// <summary>
    /// This will create a product type.
    /// </summary>
    /// <param name="request">The CreateProductTypeRequest containing the new product type.</param>
    public CreateProductTypeResponse CreateProductType(CreateProductTypeRequest request)
    {
      try
      {
        request.ValidateRequest<CreateProductTypeRequest>("Product");
        // The response carries no data. Success is signalled only by returning without a fault.
        var response = new CreateProductTypeResponse();
        ProductTypeLogic.CreateProductType(request);
        return response;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      }
    }

    /// <summary>
    /// This will modify a product type.
    /// </summary>
    /// <param name="request">The ModifyProductTypeRequest containing the updated product type.</param>
    public ModifyProductTypeResponse ModifyProductType(ModifyProductTypeRequest request)
    {
      try
      {
        request.ValidateRequest<ModifyProductTypeRequest>("Product");
        var response = new ModifyProductTypeResponse();
        ProductTypeLogic.ModifyProductType(request);
        return response;
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw ex;
      }
    }

    /// <summary>
    /// This will delete a product type.
    /// </summary>
    /// <param name="request">The DeleteProductTypeRequest containing the product type id.</param>
    public DeleteProductTypeResponse DeleteProductType(DeleteProductTypeRequest request)
    {
      try
      {
        request.ValidateRequest<DeleteProductTypeRequest>("Product");
        // ConfirmDelete is passed straight through. What it changes about the delete is decided in
        // ProductTypeLogic.
        ProductTypeLogic.DeleteProductType(request.ProductTypeId, request.ConfirmDelete);
        return new DeleteProductTypeResponse();
      }
      catch (ProductTypeFieldAlreadyUsedException ex)
      {
        // This is the only domain exception in this class that maps to a specific product type
        // fault. It is caught ahead of the general handler so it is not reported as unexpected.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductTypesFaultException(ProductTypeFault.FaultDetail.ProductTypeFieldAlreadyUsed);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        // Unlike the other methods in this class, DeleteProductType does not rethrow unexpected
        // exceptions. The caller sees only a generic fault.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }
  }
}
