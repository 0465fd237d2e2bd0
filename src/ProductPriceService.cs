using System;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ProductPrices;
using Telravex.Acs.Services.Messages.ProductPrices.Serialisable;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
  /// <summary>
  /// This is the web service class for all web services dealing with product prices.
  /// The class itself does nothing but call the relevant method in the relevant logic class and return the result. Exceptions are caught and handled for web service faults.
  /// </summary>
  public class ProductPriceService : IProductPriceService
  {
    /// <summary>
    /// Adds a product price for an products.
    /// </summary>
    /// <param name="request">The details of the new product price.</param>
    public AddProductPriceResponse AddProductPrice(AddProductPriceRequest request)
    {
      // Every failure is logged here before it is rethrown as a fault, so callers get a fault
      // contract and never the raw exception. The specific catches must stay above catch
      // (Exception), because C# rejects a derived catch placed after it.
      try
      {
        // Validation runs before the logic call, so an invalid request never reaches
        // ProductPricesLogic.
        request.ValidateRequest<AddProductPriceRequest>("ProductPrice");
        return ProductPricesLogic.Add(request);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductPricesFaultException(Messages.ProductPrices.ProductPricesFault.FaultDetail.ProductNotFound);
      }
      catch (CurrencyNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductPricesFaultException(Messages.ProductPrices.ProductPricesFault.FaultDetail.CurrencyNotFound);
      }
      catch (Exception ex)
      {
        // Anything not matched above reaches the caller only as an unexpected fault. The details
        // go to the event log.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Updates a product price for an product.
    /// </summary>
    /// <param name="request">The details of the product price to update.</param>
    public UpdateProductPriceResponse UpdateProductPrice(UpdateProductPriceRequest request)
    {
      try
      {
        request.ValidateRequest<UpdateProductPriceRequest>("ProductPrice");
        return ProductPricesLogic.Update(request);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (ProductNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductPricesFaultException(Messages.ProductPrices.ProductPricesFault.FaultDetail.ProductNotFound);
      }
      catch (CurrencyNotFoundException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeProductPricesFaultException(Messages.ProductPrices.ProductPricesFault.FaultDetail.CurrencyNotFound);
      }
      catch (Exception ex)
      {
        EventLogger.LogEvent(ex);
        // Only an exception whose message contains the exact, case-sensitive text "duplicate key"
        // is reported as an existing price. Any other wording falls through to the unexpected
        // fault.
        if (ex.Message.Contains("duplicate key"))
          throw FaultsAssembler.MakeProductPricesFaultException(Messages.ProductPrices.ProductPricesFault.FaultDetail.ProductPriceAlreadyExists);
        else
          throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Reads an product price per product and currency.
    /// </summary>
    /// <param name="request">The details of the product price to read.</param>
    public ReadProductPriceResponse ReadProductPrice(ReadProductPriceRequest request)
    {
      try
      {
        request.ValidateRequest<ReadProductPriceRequest>("ProductPrice");
        return ProductPricesLogic.Read(request);
      }
      catch (ValidationException ex)
      {
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeValidationFaultException(ex);
      }
      catch (Exception ex)
      {
        // ProductNotFoundException and CurrencyNotFoundException are not mapped in Read or
        // GetTieredProductPrices. If either is thrown here, it surfaces as an unexpected fault.
        EventLogger.LogEvent(ex);
        throw FaultsAssembler.MakeUnexpectedFaultException();
      }
    }

    /// <summary>
    /// Gets a complete list of product price tiers for a product
    /// </summary>
    /// <param name="request">The details of the product price tiers to read.</param>
    public GetTieredProductPricesResponse GetTieredProductPrices(GetTieredProductPricesRequest request)
    {
      try
      {
        request.ValidateRequest<GetTieredProductPricesRequest>("ProductPrice");
        return ProductPricesLogic.GetTieredPrices(request);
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
