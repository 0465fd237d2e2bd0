/*
 * Serves the product operations of the service contract: creating, updating and deleting products,
 * reading them one at a time or as paged lists, searching, and maintaining inventory, images,
 * digital downloads, relations and groups. Almost every method takes the same path. It validates
 * the request, passes the request's fields to ProductsLogic, wraps the result in a response object
 * and returns it. On failure it logs the exception with EventLogger and throws a fault built by
 * FaultsAssembler. List queries copy paging, currency, language, shop and usually customer values
 * into a new SearchParameters and read the row count back through an out argument. Predictive
 * search is the one method that opens a TelravexCommerceServerDataContext itself instead of
 * calling ProductsLogic.
 */
using System;
using System.Collections.Generic;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto;
using Telravex.Acs.Dto.Products;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Logic;
using Telravex.Acs.Services.Messages.Products;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    public partial class ProductService : IProductService
    {
        #region ProductMaintenenceService Methods

        /// <summary>
        /// ValidateRequest runs before ProductsLogic.Create, so the logic layer only sees requests
        /// that passed validation, and the response it builds is returned unchanged. Each exception
        /// type maps to a fault. A ValidationException is handed to MakeValidationFaultException,
        /// so its details travel with the fault. A CurrencyNotFoundException becomes the products
        /// fault CurrencyDoesNotExist. Anything else becomes the unexpected fault, which receives
        /// no exception, so the log entry written just before it is the only record of the cause.
        /// </summary>
        public CreateProductResponse CreateProduct(CreateProductRequest request)
        {
            try
            {
                // Every method in this class passes the same "Product" string here; a failure
                // shows up as a ValidationException and is handled by the first catch below.
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.Create(request);
            }
            catch (ValidationException ex)
            {
                // The log call comes before the throw because the fault thrown next replaces ex as
                // the exception the caller sees.
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (CurrencyNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.CurrencyDoesNotExist);
            }
            catch (Exception ex)
            {
                // This catch must stay last: C# rejects a catch clause placed after one for its
                // base type. A fault thrown inside any catch clause is not caught by the sibling
                // clauses, so it leaves the method.
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Uses the same steps and fault mapping as CreateProduct, but hands the whole
        /// CreateProductWithIdRequest to ProductsLogic.CreateProductWithId. Both methods return a
        /// CreateProductResponse, so a caller cannot tell from the result type which one was used.
        /// </summary>
        public CreateProductResponse CreateProductWithId(CreateProductWithIdRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.CreateProductWithId(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (CurrencyNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.CurrencyDoesNotExist);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Has the widest mapping in the maintenance methods. ProductNotFoundException becomes
        /// NotFound, InvalidLanguageException becomes InvalidLanguage, CurrencyNotFoundException
        /// becomes CurrencyDoesNotExist, and a ValidationException keeps its details. Here the
        /// validation clause comes after the product ones. C# runs the first clause whose type
        /// matches, so this order only matters if one of these exception types derives from
        /// another.
        /// </summary>
        public UpdateProductResponse UpdateProduct(UpdateProductRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.Update(request);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (CurrencyNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.CurrencyDoesNotExist);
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
        /// Only request.ProductId reaches the logic layer. ProductsLogic.Delete returns nothing, so
        /// success is reported with an empty DeleteProductResponse. When the logic layer raises
        /// ProductNotFoundException, the caller gets the NotFound fault instead of a success
        /// response. CurrencyNotFoundException maps to CurrencyDoesNotExist, as in the create
        /// methods.
        /// </summary>
        public DeleteProductResponse DeleteProduct(DeleteProductRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.Delete(request.ProductId);
                // The response is built only after Delete returns without throwing, so an empty
                // response means the logic call completed.
                return new DeleteProductResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (CurrencyNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.CurrencyDoesNotExist);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Replaces relations between request.ProductId and the listed ids in two stages: a removal
        /// call for each pair, then one SetRelatedProducts call with the whole list. Only
        /// validation failures get their own fault; every other exception, including any not-found
        /// raised by the logic layer, becomes the unexpected fault.
        /// </summary>
        public SetRelatedProductsResponse SetRelatedProducts(SetRelatedProductsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // With ids [7, 9] the calls are RemoveProductRelation(p, 7),
                // RemoveProductRelation(p, 9), then SetRelatedProducts(p, [7, 9]). An empty list
                // skips the loop and passes the empty list on. A null list makes foreach throw
                // NullReferenceException, which reaches the unexpected-fault catch unless
                // validation rejects the request first.
                foreach (var relatedProductId in request.RelatedProductIds)
                {
                    // strip any existing relations for the productId
                    ProductsLogic.RemoveProductRelation(request.ProductId, relatedProductId);
                }
                // This method opens no transaction, so if this call throws after the loop, the
                // removals already made are not undone here.
                ProductsLogic.SetRelatedProducts(request.ProductId, request.RelatedProductIds);

                // The response carries no data; success is shown only by the absence of a fault.
                return new SetRelatedProductsResponse();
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
        /// Removes a single pair given as ProductIdA and ProductIdB. It calls the same logic method
        /// that SetRelatedProducts repeats in its removal loop. There is no not-found branch, so
        /// any exception other than ValidationException comes back as the unexpected fault.
        /// </summary>
        public RemoveProductRelationResponse RemoveProductRelation(RemoveProductRelationRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // The two ids are passed in request order (A, then B); any symmetry between the
                // pair is left to ProductsLogic.
                ProductsLogic.RemoveProductRelation(request.ProductIdA, request.ProductIdB);
                return new RemoveProductRelationResponse();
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
        /// Follows the same pattern as SetRelatedProducts, for groups. Each child id is first
        /// detached from request.ProductId, then SetProductGroup receives the full ChildProductIds
        /// list. A child listed twice causes two removal calls for the same pair, and the duplicate
        /// is passed on to SetProductGroup, which decides how to treat it.
        /// </summary>
        public SetProductGroupResponse AddProductsToGroup(SetProductGroupRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // As with related products, a null ChildProductIds makes foreach throw and ends in
                // the unexpected fault; an empty list skips straight to SetProductGroup.
                foreach (var childProductId in request.ChildProductIds)
                {
                    // strip any existing relations for the childProductId
                    ProductsLogic.RemoveProductFromGroup(request.ProductId, childProductId);
                }
                // Called once, after every removal has been made, so the loop cannot undo pairs
                // set by this call; a failure here leaves the earlier removals in place.
                ProductsLogic.SetProductGroup(request.ProductId, request.ChildProductIds);

                return new SetProductGroupResponse();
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
        /// Detaches one child from one parent. This is the call AddProductsToGroup makes for each
        /// child before regrouping, exposed on its own here. An empty response signals success.
        /// </summary>
        public RemoveProductFromGroupResponse RemoveProductFromGroup(RemoveProductFromGroupRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.RemoveProductFromGroup(request.ProductId, request.ChildProductId);
                return new RemoveProductFromGroupResponse();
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
        #endregion

        #region CatalogService Methods

        /// <summary>
        /// Reads one product for the context given by the request: shop, language, currency and
        /// customer are passed as they arrive. The result is wrapped in GetProductResponse.
        /// ProductNotFoundException becomes the NotFound fault. If the logic layer returns null
        /// instead of throwing, the response simply carries a null Product.
        /// </summary>
        public GetProductResponse GetProduct(GetProductRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // The five arguments are positional, so their order must match the
                // ProductsLogic.GetProduct signature: product id, shop, language, currency,
                // customer.
                var product = ProductsLogic.GetProduct(request.ProductId, request.ShopId, request.LanguageLocalization, request.Currency, request.CustomerId);
                return new GetProductResponse() { Product = product };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        /// <summary>
        /// Takes the same GetProductRequest and has the same fault mapping as GetProduct, but reads
        /// through ProductsLogic.GetActiveProduct. Which of the two a caller gets depends on the
        /// operation called, not on the request's shape.
        /// </summary>
        public GetProductResponse GetActiveProduct(GetProductRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // Arguments are passed in the same order as in GetProduct, so a change to one
                // call's argument list likely needs the same change in the other.
                var product = ProductsLogic.GetActiveProduct(request.ProductId, request.ShopId, request.LanguageLocalization, request.Currency, request.CustomerId);
                return new GetProductResponse() { Product = product };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


        /// <summary>
        /// Passes the whole request to ProductsLogic.GetProductWithDetails and returns its response
        /// object unchanged. ProductNotFoundException maps to NotFound, as in GetProduct.
        /// </summary>
        public GetProductWithDetailsResponse GetProductWithDetails(GetProductWithDetailsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.GetProductWithDetails(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Builds SearchParameters from language, currency, paging and shop. CustomerId is not
        /// copied here, unlike most list queries below, so it keeps whatever value a new
        /// SearchParameters starts with. Ordering goes as a separate argument.
        /// </summary>
        public ProductsResponse GetProducts(GetProductsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var searchParameters = new SearchParameters
                                {
                                    LanguageLocalization = request.LanguageLocalization,
                                    CurrencyCode = request.Currency,
                                    PageNumber = request.PageNumber,
                                    RowsPerPage = request.RowsPerPage,
                                    ShopId = request.ShopId
                                };
                // No initial value is needed: the called method must assign an out argument before
                // it returns normally, and the return below runs only after that.
                int totalRows;
                var products = ProductsLogic.GetProducts(searchParameters, request.ProductOrdering, out totalRows);
                // TotalCount is whatever the logic layer wrote to totalRows; this method does not
                // recompute it from the number of products in the page.
                return new ProductsResponse() { Products = products, TotalCount = totalRows };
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
        /// Lists one department's products with the full context, CustomerId included. DepartmentId
        /// and ordering go as positional arguments ahead of the SearchParameters, and the out count
        /// comes last.
        /// </summary>
        public ProductsResponse GetProductsByDepartmentAll(GetProductsByDepartmentAllRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // The 0 never reaches the response. The callee must overwrite an out argument
                // before returning normally, and if it throws, the catch clauses run instead of
                // the return.
                var totalCount = 0;
                var products = ProductsLogic.GetProductsByDepartmentAll(request.DepartmentId, request.ProductOrdering,
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        },
                                                                        out totalCount);
                // Products and the count come from the same call, so they describe the same query
                // and page.
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Same inputs, SearchParameters and fault mapping as GetProductsByDepartmentAll. Only the
        /// ProductsLogic method differs, so any difference in which products come back is decided
        /// in the logic layer.
        /// </summary>
        public ProductsResponse GetProductsByDepartment(GetProductsByDepartmentRequest request)
        {
            try
            {
                // Validation failures keep their details; there is no not-found branch, so an
                // unknown DepartmentId either yields what the logic layer returns or ends as the
                // unexpected fault.
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                var products = ProductsLogic.GetProductsByDepartment(request.DepartmentId, request.ProductOrdering,
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        },
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Takes the same GetProductsByDepartmentRequest as GetProductsByDepartment and builds
        /// identical SearchParameters. Only the target, ProductsLogic.GetProductsByDepartmentAdmin,
        /// differs, so the two operations accept the same requests.
        /// </summary>
        public ProductsResponse GetProductsByDepartmentAdmin(GetProductsByDepartmentRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                // The object initializer fills the same seven properties in the same order as the
                // other department queries; keeping them aligned makes differences between the
                // operations easy to spot.
                var products = ProductsLogic.GetProductsByDepartmentAdmin(request.DepartmentId, request.ProductOrdering,
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        },
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Same shape as the department lists, with ManufacturerId as the filter key and CustomerId
        /// included in the context.
        /// </summary>
        public ProductsResponse GetProductsByManufacturer(GetProductsByManufacturerRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                var products = ProductsLogic.GetProductsByManufacturer(request.ManufacturerId, request.ProductOrdering,
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        },
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Reuses GetProductsByManufacturerRequest, still passes ManufacturerId first, and
        /// additionally sets ModelNumber in SearchParameters. It is the only query in this class
        /// that fills ModelNumber, so the model filter reaches ProductsLogic.GetProductsByModelNo
        /// only through SearchParameters.
        /// </summary>
        public ProductsResponse GetProductsModelNo(GetProductsByManufacturerRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                // The public operation is GetProductsModelNo while the logic method is
                // GetProductsByModelNo; callers of the service must use the former.
                var products = ProductsLogic.GetProductsByModelNo(request.ManufacturerId, request.ProductOrdering,
                                                                      new SearchParameters
                                                                      {
                                                                          CurrencyCode = request.Currency,
                                                                          LanguageLocalization = request.LanguageLocalization,
                                                                          PageNumber = request.PageNumber,
                                                                          RowsPerPage = request.RowsPerPage,
                                                                          ShopId = request.ShopId,
                                                                          CustomerId = request.CustomerId,
                                                                          ModelNumber = request.ModelNumber,
                                                                      },
                                                                      out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Featured products of one department: DepartmentId and ordering come first, then the full
        /// context with CustomerId, then the out count.
        /// </summary>
        public ProductsResponse GetProductsDepartmentFeatured(GetProductsDepartmentFeaturedRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                // The argument order here matches the other department queries, so moving a
                // parameter in one logic signature does not shift the others.
                var products = ProductsLogic.GetProductsDepartmentFeatured(request.DepartmentId, request.ProductOrdering, 
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        }, 
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Takes no department, manufacturer or product id; only ordering and the common context
        /// reach ProductsLogic.GetProductsHomeFeatured, so the selection depends solely on shop,
        /// language, currency, customer and paging.
        /// </summary>
        public ProductsResponse GetProductsHomeFeatured(GetProductsHomeFeaturedRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                var products = ProductsLogic.GetProductsHomeFeatured(request.ProductOrdering, 
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        }, 
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Same inputs as GetProductsHomeFeatured, passed to ProductsLogic.GetProductsNew; how new
        /// is defined is left to the logic layer.
        /// </summary>
        public ProductsResponse GetProductsNew(GetProductsNewRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var totalCount = 0;
                var products = ProductsLogic.GetProductsNew(request.ProductOrdering, 
                                                                        new SearchParameters
                                                                        {
                                                                            CurrencyCode = request.Currency,
                                                                            LanguageLocalization = request.LanguageLocalization,
                                                                            PageNumber = request.PageNumber,
                                                                            RowsPerPage = request.RowsPerPage,
                                                                            ShopId = request.ShopId,
                                                                            CustomerId = request.CustomerId,
                                                                        }, 
                                                                        out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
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
        /// Passes DateStart and DateEnd exactly as received. Whether either end is inclusive, and
        /// what happens when the start is after the end, are decided by the logic layer. Ordering
        /// comes from request.Ordering, not ProductOrdering, and CustomerId is not copied into
        /// SearchParameters.
        /// </summary>
        public ProductsResponse GetProductsPurchasedInDateRange(GetProductsPurchasedInDateRangeRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // Assigned only through the out argument of the logic call below, as the language
                // requires before the value can be read.
                int total;
                var searchParameters = new SearchParameters
                {
                    CurrencyCode = request.Currency,
                    LanguageLocalization = request.LanguageLocalization,
                    PageNumber = request.PageNumber,
                    RowsPerPage = request.RowsPerPage,
                    ShopId = request.ShopId
                };

                // Unlike the department queries, SearchParameters comes first here and ordering
                // and the out count last, so each list method's argument order must be checked on
                // its own.
                var products = ProductsLogic.GetProductsPurchasedInDateRange(searchParameters,
                                                                             request.DateStart, request.DateEnd,
                                                                             request.Ordering, out total);
                return new ProductsResponse { Products = products, TotalCount = total };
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
        /// Lists the products that ProductsLogic.GetRelatedProducts returns for request.ProductId,
        /// paged and priced by the full context, CustomerId included.
        /// </summary>
        public ProductsResponse GetRelatedProducts(GetRelatedProductsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                int totalRows;
                var searchParameters = new SearchParameters
                                {
                                    CurrencyCode = request.Currency,
                                    LanguageLocalization = request.LanguageLocalization,
                                    PageNumber = request.PageNumber,
                                    RowsPerPage = request.RowsPerPage,
                                    ShopId = request.ShopId,
                                    CustomerId = request.CustomerId
                                };
                // ProductId sits between SearchParameters and ordering; the out count, as in every
                // list call here, is last.
                var products = ProductsLogic.GetRelatedProducts(searchParameters,
                                                               request.ProductId,
                                                               request.ProductOrdering, out totalRows);
                return new ProductsResponse { Products = products, TotalCount = totalRows };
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
        /// Lists group members for the product given as request.ProductId. The write methods
        /// earlier in this class take ProductId in the same parent position. The rest follows the
        /// related-products pattern.
        /// </summary>
        public ProductsResponse GetProductsGroupByProductId(GetProductsGroupByProductIdRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                int totalRows;
                var searchParameters = new SearchParameters
                                                             {
                                                                 CurrencyCode = request.Currency,
                                                                 LanguageLocalization = request.LanguageLocalization,
                                                                 PageNumber = request.PageNumber,
                                                                 RowsPerPage = request.RowsPerPage,
                                                                 ShopId = request.ShopId,
                                                                 CustomerId = request.CustomerId
                                                             };
                // Returns products and count from one call; no separate membership check is made
                // in this method.
                var products = ProductsLogic.GetProductsGroupByProductId(searchParameters,
                                                                          request.ProductId,
                                                                          request.ProductOrdering, out totalRows);
                return new ProductsResponse { Products = products, TotalCount = totalRows };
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
        /// Same pattern as GetRelatedProducts, targeting ProductsLogic.GetProductsAlsoBought for
        /// request.ProductId, with CustomerId in the context.
        /// </summary>
        public ProductsResponse GetProductsAlsoBought(GetProductsAlsoBoughtRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                int totalRows;
                var searchParameters = new SearchParameters
                                                      {
                                                          CurrencyCode = request.Currency,
                                                          LanguageLocalization = request.LanguageLocalization,
                                                          PageNumber = request.PageNumber,
                                                          RowsPerPage = request.RowsPerPage,
                                                          ShopId = request.ShopId,
                                                          CustomerId = request.CustomerId
                                                      };
                // An unknown ProductId has no dedicated fault here; the outcome depends on what
                // the logic layer does with it.
                var products = ProductsLogic.GetProductsAlsoBought(searchParameters,
                                                              request.ProductId,
                                                              request.ProductOrdering, out totalRows);
                return new ProductsResponse { Products = products, TotalCount = totalRows };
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
        /// Fills SearchParameters without CustomerId, like GetProducts and the date-range query,
        /// and passes only ordering besides the context.
        /// </summary>
        public ProductsResponse GetProductsTopSelling(GetProductsTopSellingRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                int totalRows;
                var searchParameters = new SearchParameters
                {
                    CurrencyCode = request.Currency,
                    LanguageLocalization = request.LanguageLocalization,
                    PageNumber = request.PageNumber,
                    RowsPerPage = request.RowsPerPage,
                    ShopId = request.ShopId,
                };
                // Whatever ranking makes a product top selling is computed in the logic layer;
                // this method only forwards paging and ordering.
                var products = ProductsLogic.GetProductsTopSelling(searchParameters,
                                                              request.ProductOrdering, out totalRows);
                return new ProductsResponse { Products = products, TotalCount = totalRows };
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
        /// Like GetProductsTopSelling but includes CustomerId in SearchParameters and calls
        /// ProductsLogic.GetProductsOnSale.
        /// </summary>
        public ProductsResponse GetProductsOnSale(GetProductsOnSaleRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                int totalRows;
                var searchParameters = new SearchParameters
                {
                    CurrencyCode = request.Currency,
                    LanguageLocalization = request.LanguageLocalization,
                    PageNumber = request.PageNumber,
                    RowsPerPage = request.RowsPerPage,
                    ShopId = request.ShopId,
                    CustomerId = request.CustomerId
                };
                // The count and product page come back from the same call, as in the other list
                // methods.
                var products = ProductsLogic.GetProductsOnSale(searchParameters,
                                                              request.ProductOrdering, out totalRows);
                return new ProductsResponse { Products = products, TotalCount = totalRows };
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
        /// Passes the whole request to ProductsLogic.SearchProducts and returns its
        /// ProductsResponse as is. InvalidLanguageException becomes the InvalidLanguage fault;
        /// every search method in this class has that branch.
        /// </summary>
        public ProductsResponse SearchProducts(SearchProductsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // The logic layer builds the response itself here, so paging and TotalCount are
                // set there, not by this method.
                return ProductsLogic.SearchProducts(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


        /// <summary>
        /// Unlike the other searches, this one unpacks the request. The search term, ordering and a
        /// separate CallForPricingOrderDirection go as their own arguments. Paging, language,
        /// currency and shop go in SearchParameters, without CustomerId.
        /// </summary>
        public ProductsResponse SearchActiveProducts(SearchActiveProductsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var searchParameters = new SearchParameters
                                            {
                                                CurrencyCode = request.Currency,
                                                LanguageLocalization = request.LanguageLocalization,
                                                PageNumber = request.PageNumber,
                                                RowsPerPage = request.RowsPerPage,
                                                ShopId = request.ShopId
                                            };
                // The 0 is overwritten through the out argument before the response is built; if
                // the call throws, this variable is never read.
                var totalResults = 0;
                // SearchParameters and the out count come after the three ordering and term
                // arguments, the reverse of the date-range query's layout.
                var products = ProductsLogic.SearchActiveProducts(request.SearchTerm,
                    request.ProductOrdering, request.CallForPricingOrderDirection,
                                                              searchParameters, out totalResults);

                return new ProductsResponse { Products = products, TotalCount = totalResults };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        
        /// <summary>
        /// Passes the whole request to ProductsLogic.SearchProductsByDepartment and returns its
        /// response; the fault mapping matches SearchProducts.
        /// </summary>
        public ProductsResponse SearchProductsByDepartment(SearchProductsByDepartmentRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.SearchProductsByDepartment(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Same pattern as the department search, for a manufacturer filter; the request type
        /// carries the fields the logic layer needs.
        /// </summary>
        public ProductsResponse SearchProductsByManufacturer(SearchProductsByManufacturerRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.SearchProductsByManufacturer(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Combines both filters in one request and passes it unchanged to
        /// ProductsLogic.SearchProductsByDepartmentAndManufacturer, with the same three catch
        /// clauses as the other searches.
        /// </summary>
        public ProductsResponse SearchProductsByDepartmentAndManufacturer(SearchProductsByDepartmentAndManufacturerRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.SearchProductsByDepartmentAndManufacturer(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns its own GetActiveProductsBySearchResponse instead of ProductsResponse. Whatever
        /// the logic layer builds is returned unchanged, and a language error maps to
        /// InvalidLanguage.
        /// </summary>
        public GetActiveProductsBySearchResponse GetActiveProductsBySearch(GetActiveProductsBySearchRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.GetActiveProductsBySearch(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Only request.ProductId is used. The downloads come back from
        /// ProductsLogic.GetDigitalDownloadsByProduct and are placed in the response without
        /// filtering. There is no not-found branch, so an unknown product yields either what the
        /// logic layer returns or the unexpected fault.
        /// </summary>
        public GetDigitalDownloadsByProductResponse GetDigitalDownloadsByProduct(GetDigitalDownloadsByProductRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var downloads = ProductsLogic.GetDigitalDownloadsByProduct(request.ProductId);
                return new GetDigitalDownloadsByProductResponse { DigitalDownloads = downloads };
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
        
        #endregion

        #region InventoryService Methods

        /// <summary>
        /// Batch update: the whole request goes to ProductsLogic.UpdateInventories, and its
        /// response is returned. There is no not-found branch, so a failure for any listed product
        /// becomes the unexpected fault.
        /// </summary>
        public UpdateInventoriesResponse UpdateInventories(UpdateInventoriesRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.UpdateInventories(request);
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
        /// Single-product update: ProductId and Inventory are passed separately, and success is
        /// signalled by an empty response built after the call returns.
        /// </summary>
        public UpdateInventoryResponse UpdateInventory(UpdateInventoryRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // Any range check on the Inventory value, such as a negative quantity, is left to
                // ValidateRequest or the logic layer; this method forwards it as is.
                ProductsLogic.UpdateInventory(request.ProductId, request.Inventory);
                return new UpdateInventoryResponse();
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
        /// Passes the request to ProductsLogic.GetInventories and returns its response. It is the
        /// only inventory method that maps ProductNotFoundException to the NotFound fault.
        /// </summary>
        public GetInventoriesResponse GetInventories(GetInventoriesRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.GetInventories(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ProductNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.NotFound);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        #endregion

        #region ProductImageService Methods

        /// <summary>
        /// Forwards the image collection and ProductId, with images first. Whether existing images
        /// are replaced or added to is decided by ProductsLogic.SetProductImages. An empty response
        /// means success.
        /// </summary>
        public SetProductImagesResponse SetProductImages(SetProductImagesRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.SetProductImages(request.Images, request.ProductId);
                return new SetProductImagesResponse();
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
        /// Single-image form of SetProductImages, with the same argument order (image, then product
        /// id) and the same two catch clauses.
        /// </summary>
        public SetProductImageResponse SetProductImage(SetProductImageRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.SetProductImage(request.Image, request.ProductId);
                return new SetProductImageResponse();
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
        /// Identifies the image to remove by its Url together with the product id; matching rules
        /// for the Url are applied in the logic layer.
        /// </summary>
        public RemoveProductImageResponse RemoveProductImage(RemoveProductImageRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.RemoveProductImage(request.Url, request.ProductId);
                return new RemoveProductImageResponse();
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
        #endregion

        #region ProductDigitalDownloadService Methods

        /// <summary>
        /// Passes the DigitalDownload object and ProductId to ProductsLogic.CreateDigitalDownload,
        /// then returns an empty response; this service does not report an id for the created
        /// download.
        /// </summary>
        public CreateProductDigitalDownloadResponse CreateProductDigitalDownload(CreateProductDigitalDownloadRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.CreateDigitalDownload(request.DigitalDownload, request.ProductId);
                return new CreateProductDigitalDownloadResponse();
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
        /// Update counterpart with the same argument order. An unknown download or product has no
        /// specific fault and ends as the unexpected fault if the logic layer throws.
        /// </summary>
        public UpdateProductDigitalDownloadResponse UpdateProductDigitalDownload(UpdateProductDigitalDownloadRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                ProductsLogic.UpdateDigitalDownload(request.DigitalDownload, request.ProductId);
                return new UpdateProductDigitalDownloadResponse();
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
        #endregion

        #region PredictiveSearchService Methods

        /// <summary>
        /// Returns at most 20 product names that start a predictive search, queried directly
        /// through the data context with the term, language, shop and customer. Validation failures
        /// keep their details; every other error, including database errors, becomes the unexpected
        /// fault.
        /// </summary>
        public GetPredictiveSearchResultsResponse GetPredictiveSearchResults(GetPredictiveSearchResultsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var resp = new GetPredictiveSearchResultsResponse();
                var results = new List<string>();
                // A using declaration disposes the context when the try block ends. That happens
                // after the return value is built and before any catch clause runs, so the context
                // is released on both success and failure.
                using var db = new TelravexCommerceServerDataContext();

                // Arguments are passed in the order the ProductReadPredictiveSearch method
                // declares them: term, language, shop, customer.
                var result = db.ProductReadPredictiveSearch(request.SearchTerm, request.LanguageLocalization, request.ShopId, request.CustomerId);
                int count = 0;
                foreach (var productSummary in result)
                {
                    // The check runs before each add, so the list stops at exactly 20: with 35
                    // rows, rows 1 to 20 are added, and the 21st pass sees count 20 and breaks.
                    // With fewer rows the loop ends naturally.
                    if (count >= 20)
                        break;
                    // Only the Name of each row is kept, in the order the query returns them;
                    // duplicate names are not removed, so two products with the same name take two
                    // of the 20 slots.
                    results.Add(productSummary.Name);
                    count++;
                }
                // An empty query result yields an empty list, not null, because results was
                // created before the query.
                resp.Results = results;
                return resp;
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
        #endregion

        #region ProductTypesService Methods

        /// <summary>
        /// Passes the request to ProductsLogic.GetProductsByTypeName and returns its response; the
        /// InvalidLanguage mapping matches the search methods.
        /// </summary>
        public GetProductsByTypeNameResponse GetProductsByTypeName(GetProductsByTypeNameRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                return ProductsLogic.GetProductsByTypeName(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidLanguageException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeProductsFaultException(ProductsFault.FaultDetail.InvalidLanguage);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        #endregion



        /// <summary>
        /// Lists the products whose ids are in request.ProductIds, with the full context including
        /// CustomerId. Ids, ordering and SearchParameters go as separate arguments, with the out
        /// count last.
        /// </summary>
        public ProductsResponse GetActiveProductsByIds(GetActiveProductsByIdsRequest request)
        {
            try
            {
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                var searchParameters = new SearchParameters()
                {
                    CurrencyCode = request.Currency,
                    LanguageLocalization = request.LanguageLocalization,
                    PageNumber = request.PageNumber,
                    RowsPerPage = request.RowsPerPage,
                    ShopId = request.ShopId,
                    CustomerId = request.CustomerId
                };
                
                // Replaced through the out argument; the initial 0 never appears in a returned
                // response.
                var totalCount = 0;
           
                // Which of the requested ids appear, and in what order, is decided by the logic
                // layer; this method does not compare the result against the ids it sent.
                var products = ProductsLogic.GetActiveProductsByIds(request.ProductIds,
                    request.ProductOrdering, searchParameters, out totalCount);
                return new ProductsResponse { Products = products, TotalCount = totalCount };
            
                   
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
        /// The response object is created before validation, so a rejected request discards it
        /// unused. The comparison takes the ids plus Locale, Currency, ShopId and CustomerId as
        /// separate arguments. This request names its language field Locale, not
        /// LanguageLocalization.
        /// </summary>
        public GetProductsComparisonResponse GetProductsComparison(GetProductsComparisonRequest request)
        {
            try
            {
                var response = new GetProductsComparisonResponse();
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // Only ComparisonResults is filled; the response carries nothing else from this
                // method.
                response.ComparisonResults = ProductsLogic.GetProductsComparison(
                    request.ProductIds, request.Locale, request.Currency, request.ShopId, request.CustomerId);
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
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }




        /// <summary>
        /// Returns the images ProductsLogic.GetImages finds for request.ProductId. As in
        /// GetProductsComparison, the response is created before validation, and there is no
        /// not-found branch.
        /// </summary>
        public GetProductImagesResponse GetProductImages(GetProductImagesRequest request)
        {
            try
            {
                var response = new GetProductImagesResponse();
                ValidationErrorsExtensions.ValidateRequest(request, "Product");
                // The collection is assigned as returned, so an empty or null result from the
                // logic layer reaches the caller unchanged.
                response.Images = ProductsLogic.GetImages(request.ProductId);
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
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}
