using System;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ProductVariations;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
  /// <summary>
  /// This is the web service class for all web services dealing with product variations.
  /// The class itself does nothing but call the relevant method in the relevant logic class and return the result. Exceptions are caught and handled for web service faults.
  /// </summary>
  public class ProductVariationService : IProductVariationService
  {
    /// <summary>
    /// Creates a new product variation. Each product contains a list of product variation objects that store additional information on a product.
    /// </summary>
    /// <param name="request">The CreateProductVariationRequest containing the new ProductVariation.</param>
    public CreateProductVariationResponse CreateProductVariation(CreateProductVariationRequest request)
    {
      // In each method the fault detail is chosen by exception type, and the exception itself is
      // only logged. Specific catches must stay above catch (Exception). Create has no
      // ProductVariationNotFound mapping, so that exception would surface here as an unexpected
      // fault.
      try
      {
        // Validation runs first, so an invalid request never reaches ProductVariationsLogic.
        request.ValidateRequest<CreateProductVariationRequest>("ProductVariation");
        // Only ProductVariation is passed on, and the logic layer's response is returned
        // unchanged.
        return ProductVariationsLogic.CreateProductVariation(request.ProductVariation);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationAlreadyExistsException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationAlreadyExists);
      }
      catch (LookupValueDoesNotExistException<Telravex.Acs.Dal.Currency> ex)
      {
        // Only a failed Currency lookup maps to LookupFailure. A LookupValueDoesNotExistException
        // for any other type argument is not matched and becomes an unexpected fault.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.LookupFailure);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Updates an existing product variation
    /// </summary>
    /// <param name="request">The UpdateProductVariationRequest containing the ProductVariation to update and the shopkey and product id</param>
    public UpdateProductVariationResponse UpdateProductVariation(UpdateProductVariationRequest request)
    {
      try
      {
        request.ValidateRequest<UpdateProductVariationRequest>("ProductVariation");
        // Only ProductVariation is forwarded. The shop key and product id mentioned above are not
        // passed as separate arguments.
        return ProductVariationsLogic.UpdateProductVariation(request.ProductVariation);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationNotFound);
      }
      catch (ProductVariationAlreadyExistsException ex)
      {
        // An update maps both not-found and already-exists to their own fault details, so callers
        // can tell the two apart.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationAlreadyExists);
      }
      catch (LookupValueDoesNotExistException<Telravex.Acs.Dal.Currency> ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.LookupFailure);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Deletes an existing product variation.
    /// </summary>
    /// <param name="request">The deleteProductVariationRequest containing the product variation id</param>
    public DeleteProductVariationResponse DeleteProductVariation(DeleteProductVariationRequest request)
    {
      try
      {
        request.ValidateRequest<DeleteProductVariationRequest>("ProductVariation");
        // Only the variation id is used for deletion. The returned response carries no data.
        ProductVariationsLogic.DeleteProductVariation(request.ProductVariationId);
        return new DeleteProductVariationResponse();
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationNotFound);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Gets an existing product variation.
    /// </summary>
    /// <param name="request">The getProductVariationRequest containing the product variation id, shop key and product id</param>
    public GetProductVariationResponse GetProductVariation(GetProductVariationRequest request)
    {
      try
      {
        request.ValidateRequest<GetProductVariationRequest>("ProductVariation");
        // This lookup is keyed by variation id, with shop and language passed alongside.
        // GetProductVariationNew is keyed by product id and variation id instead.
        return ProductVariationsLogic.GetProductVariation(request.ProductVariationId, request.ShopId, request.LanguageLocalization);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationNotFound);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Gets an existing product variation.
    /// </summary>
    /// <param name="request">The NewGetProductVariationsRequest containing the product id, variation id and shop id</param>
    public NewGetProductVariationResponse GetProductVariationNew(NewGetProductVariationsRequest request)
    {
      try
      {
        request.ValidateRequest<NewGetProductVariationsRequest>("ProductVariation");
        // ShopId and LanguageLocalization are passed as in GetProductVariation. Only the
        // identifying keys differ.
        return ProductVariationsLogic.GetProductVariationNew(request.ProductId, request.VariationId, request.ShopId, request.LanguageLocalization);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationNotFound);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Gets a product variation by type name and product id to pass back to NewGet
    /// </summary>
    /// <param name="request">Product type name and product id</param>
    /// <returns>The product variation id</returns>
    public GetProductVariationByTypeNameResponse GetProductVariationByTypeName(GetProductVariationByTypeNameRequest request)
    {
      try
      {
        request.ValidateRequest<GetProductVariationByTypeNameRequest>("ProductVariation");
        // The variation id returned here is meant as input to GetProductVariationNew. When no
        // variation matches and the logic throws ProductVariationNotFoundException, the caller
        // receives the ProductVariationNotFound fault.
        return ProductVariationsLogic.GetProductVariationByTypeName(request.VariationTypeName, request.ProductId);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductVariationNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductVariationsFaultException(ProductVariationsFault.FaultDetail.ProductVariationNotFound);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }
  }
}
