/*
 * Exposes shop operations as service methods: shops, shop configuration settings, reports,
 * locales, activities, imports, page anchors, sitemaps and secret questions. Each method validates
 * the incoming request and hands the work to ShopsLogic or ImportExportLogic, then returns that
 * result directly or wraps it in a response object. The class declares no fields, so it keeps no
 * state between calls and needs no call order. Every method puts its whole body in one try block.
 * A ValidationException becomes a validation fault, and any other exception is logged and replaced
 * by a generic unexpected fault. UpdateShop alone also maps
 * DefaultLocaleTranslationNotDefinedException to a dedicated shops fault.
 */
using System;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Shops;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// Implements IShopService
    /// </summary>
    public class ShopService : IShopService
    {
        #region IShopService Members
        /// <summary>
        /// Creates Shop
        /// </summary>
        /// <returns></returns>
        public CreateShopResponse CreateShop(CreateShopRequest request)
        {
            // The try block covers validation as well as the logic call. A ValidationException
            // raised inside ShopsLogic.CreateShop therefore reaches the caller the same way as one
            // raised by ValidateRequest.
            try
            {
                // Validation runs before any logic call, so when it throws, ShopsLogic.CreateShop
                // is never reached and nothing is created for the rejected request.
                request.ValidateRequest("Shop");
                // The logic layer builds the whole response, so every field CreateShopResponse
                // carries is set there and returned unchanged by this method.
                CreateShopResponse response = ShopsLogic.CreateShop(request);
                return response;
            }
            catch (ValidationException e)
            {
                // Logging comes before the throw so the exception is recorded, even though the
                // caller only ever sees the fault built from it.
                EventLogger.LogEvent(e);
                // The caught exception is handed to the assembler, so the validation fault can be
                // built from its details; in each method this is the only clause that passes the
                // exception on.
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                // Any other exception is logged in full here because it goes no further.
                // MakeUnexpectedFaultException takes no argument, so the fault the caller receives
                // cannot carry the message or stack of e.
                EventLogger.LogEvent(e);
                // The general Exception clause has to stay last in every method, because C#
                // rejects a catch clause that follows one for a base type.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Updates Shop
        /// </summary>
        /// <returns></returns>
        public UpdateShopResponse UpdateShop(UpdateShopRequest request)
        {
            // Follows the same validate-then-delegate shape as CreateShop, with one extra catch
            // clause for a missing default-locale translation raised during the update.
            try
            {
                request.ValidateRequest("Shop");
                UpdateShopResponse response = ShopsLogic.UpdateShop(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                // Validation failures, whether from ValidateRequest or from the update logic,
                // leave through this clause before the locale-specific clause is considered.
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (DefaultLocaleTranslationNotDefinedException e)
            {
                // A missing default-locale translation gets its own fault detail instead of the
                // generic unexpected fault. No other method of this class catches this type, so
                // elsewhere it would fall through to the Exception clause.
                EventLogger.LogEvent(e);
                // The fault detail is a fixed value and not the exception, so only the kind of
                // failure reaches the caller, not the text of e. This clause can follow the
                // ValidationException clause only because this type does not derive from
                // ValidationException.
                throw FaultsAssembler.MakeShopsFaultException(Messages.Shops.ShopsFault.FaultDetail.DefaultLocaleTranslationNotDefined);
            }
            catch (Exception e)
            {
                // Reaching this clause means the exception was neither a validation error nor a
                // missing default-locale translation.
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Deletes Shop
        /// </summary>
        /// <returns></returns>
        public DeleteShopResponse DeleteShop(DeleteShopRequest request)
        {
            // Deletion goes through the same validation gate, so a request that fails
            // ValidateRequest never reaches the delete and leaves the shop untouched.
            try
            {
                request.ValidateRequest("Shop");
                // The response comes entirely from ShopsLogic.DeleteShop; this layer adds nothing
                // to it.
                DeleteShopResponse response = ShopsLogic.DeleteShop(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                // A failure inside the delete reaches the caller only as an unexpected fault, so
                // the log entry written here is where the real cause is kept.
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtain Shop by Id
        /// </summary>
        /// <returns></returns>
        public ShopResponse GetShop(GetShopRequest request)
        {
            try
            {
                // ShopId and LanguageLocalization are read only after validation, so if
                // ValidateRequest throws, the lookup never runs.
                request.ValidateRequest("Shop");
                // Unlike CreateShop, the logic call here returns the shop alone, and this method
                // wraps it in a ShopResponse. Whatever GetShop returns, including null, is placed
                // in Shop as is.
                var response = new ShopResponse
                                   {
                                       Shop = ShopsLogic.GetShop(request.ShopId, request.LanguageLocalization)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtain Shop by NAme field
        /// </summary>
        /// <returns></returns>
        public ShopResponse GetShopByName(GetShopByNameRequest request)
        {
            try
            {
                // The whole request, not selected fields, goes to the logic layer, which also
                // builds the ShopResponse.
                request.ValidateRequest("Shop");
                ShopResponse response = ShopsLogic.GetShopByName(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtain Shop by Url field
        /// </summary>
        /// <returns></returns>
        public ShopResponse GetShopByUrl(GetShopByNameRequest request)
        {
            // The URL lookup takes a GetShopByNameRequest, the same request type as GetShopByName,
            // and only the logic call differs. Which request field serves as the URL is therefore
            // decided inside ShopsLogic.GetShopByUrl.
            try
            {
                request.ValidateRequest("Shop");
                ShopResponse response = ShopsLogic.GetShopByUrl(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets shop configurations setting by key
        /// </summary>
        /// <returns></returns>
        public GetShopConfigurationByKeyResponse GetShopConfigurationByKey(GetShopConfigurationByKeyRequest request)
        {
            try
            {
                // Validation uses the same "Shop" argument as the shop methods, although this
                // request concerns a configuration setting.
                request.ValidateRequest("Shop");

                // Arguments go key first, then shop id, which is the reverse of the shop-and-type
                // lookup below, where the shop id comes first.
                var response = new GetShopConfigurationByKeyResponse
                                   {
                                       ShopConfiguration = ShopsLogic.GetShopConfigurationByKey(request.Key, request.ShopId)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets shop configurations setting by TypeName and Shop
        /// </summary>
        public GetShopConfigurationsByShopAndTypeResponse GetShopConfigurationsByShopAndType(GetShopConfigurationsByShopAndTypeRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Fills the plural ShopConfigurations collection, unlike the single
                // ShopConfiguration of the key and id lookups. The shop id and the type name are
                // passed in that order.
                var response = new GetShopConfigurationsByShopAndTypeResponse
                                   {
                                       ShopConfigurations = ShopsLogic.GetShopConfigurationByShopAndType(request.ShopId, request.TypeName)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets shop configurations setting by Shop
        /// </summary>
        public GetShopConfigurationsByShopResponse GetShopConfigurationsByShop(GetShopConfigurationsByShopRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Has the same collection shape as the shop-and-type lookup, but narrows by shop
                // id only, through ShopsLogic.GetShopConfigurationByShopId.
                var response = new GetShopConfigurationsByShopResponse
                                   {
                                       ShopConfigurations = ShopsLogic.GetShopConfigurationByShopId(request.ShopId)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// get shop configuration setting by Id
        /// </summary>
        /// <returns></returns>
        public GetShopConfigurationByIdResponse GetShopConfigurationById(GetShopConfigurationByIdRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");

                // Looks up one setting by its own Id. No shop id is passed, so the id alone
                // identifies the setting to the logic layer.
                var response = new GetShopConfigurationByIdResponse
                                   {
                                       ShopConfiguration = ShopsLogic.GetShopConfigurationById(request.Id)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Creates Shop configuration
        /// </summary>
        /// <returns></returns>
        public CreateShopConfigurationResponse CreateShopConfiguration(CreateShopConfigurationRequest request)
        {
            try
            {
                // The whole request is validated before the configuration object inside it is
                // handed on.
                request.ValidateRequest("Shop");
                // Only the ShopConfiguration object from the request is forwarded. The value the
                // logic call returns becomes ShopConfigurationId, so a logic return of 42 gives a
                // response whose ShopConfigurationId is 42.
                var response = new CreateShopConfigurationResponse
                                   {
                                       ShopConfigurationId = ShopsLogic.CreateShopConfiguration(request.ShopConfiguration)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Updates Shop configuration
        /// </summary>
        /// <returns></returns>
        public UpdateShopConfigurationResponse UpdateShopConfiguration(UpdateShopConfigurationRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The update also reports an id, but takes it from the logic call's return value
                // instead of copying it from request.ShopConfiguration.
                var response = new UpdateShopConfigurationResponse
                                   {
                                       ShopConfigurationId = ShopsLogic.UpdateShopConfiguration(request.ShopConfiguration)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Deletes Shop configuration
        /// </summary>
        /// <returns></returns>
        public DeleteShopConfigurationResponse DeleteShopConfiguration(DeleteShopConfigurationRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The delete returns nothing, so finishing without an exception is the only
                // success signal, and the response below is built only after it.
                ShopsLogic.DeleteShopConfiguration(request.Id);
                
                // An empty response object is returned, so callers always receive a typed reply
                // when the delete succeeds.
                return new DeleteShopConfigurationResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets shop reports by ShopId
        /// </summary>
        /// <returns></returns>
        public GetShopReportsResponse GetShopReports(GetShopReportsRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Reports are looked up by ShopId alone through ShopsLogic.GetReportsByShop and
                // placed in Reports unchanged.
                var response = new GetShopReportsResponse()
                {
                    Reports = ShopsLogic.GetReportsByShop(request.ShopId)
                };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets shop reports by Name
        /// </summary>
        /// <returns></returns>
        public GetShopReportByNameResponse GetShopReportByName(GetShopReportByNameRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The lookup receives both ShopId and Name, and its single result goes into
                // Report.
                var response = new GetShopReportByNameResponse
                               {
                                   Report = ShopsLogic.GetShopReportByName(request.ShopId, request.Name)
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtains Shop collection
        /// </summary>
        /// <returns></returns>
        public ShopsResponse GetShops(GetShopsRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Whatever GetShopsRequest carries is interpreted by ShopsLogic.GetShops, which
                // returns the finished ShopsResponse.
                ShopsResponse response = ShopsLogic.GetShops(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtains all Shop collection
        /// </summary>
        /// <returns></returns>
        public ShopsResponse GetShopsAll(GetShopsAllRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // GetShopsAll and SearchShops return the same ShopsResponse type as GetShops, so
                // callers can handle all three results with one code path; only the request type
                // and the logic call differ.
                ShopsResponse response = ShopsLogic.GetShopsAll(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Obtains serched Shop collection
        /// </summary>
        /// <returns></returns>
        public ShopsResponse SearchShops(SearchShopsRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The search request goes whole to ShopsLogic.SearchShops. Beyond validation, this
                // method does not inspect the search terms.
                ShopsResponse response = ShopsLogic.SearchShops(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// add locale
        /// </summary>
        /// <returns></returns>
        public AddLocaleResponse AddLocale(AddLocaleRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Follows the plain pattern: after validation, ShopsLogic both performs the locale
                // change and builds the response.
                AddLocaleResponse response = ShopsLogic.AddLocale(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// change locale
        /// </summary>
        /// <returns></returns>
        public ChangeLocaleResponse ChangeLocale(ChangeLocaleRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // No rollback happens here. An exception from ShopsLogic.ChangeLocale is only
                // logged and converted, so any undo of a partly applied change must happen inside
                // the logic layer.
                ChangeLocaleResponse response = ShopsLogic.ChangeLocale(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// removes locale
        /// </summary>
        /// <returns></returns>
        public RemoveLocaleResponse RemoveLocale(RemoveLocaleRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Only UpdateShop maps DefaultLocaleTranslationNotDefinedException to its own
                // fault. If this call raised it, the caller would get the generic unexpected
                // fault.
                RemoveLocaleResponse response = ShopsLogic.RemoveLocale(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Adds activity to the entity
        /// </summary>
        /// <returns></returns>
        public AddActivityResponse AddActivity(AddActivityRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The activity request is passed whole, and ShopsLogic.AddActivity reads from it
                // which entity receives the activity.
                AddActivityResponse response = ShopsLogic.AddActivity(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets schema for import
        /// </summary>
        /// <returns></returns>
        public GetImportSchemaByTypeResponse GetImportSchemaByType(GetImportSchemaByTypeRequest request)
        {
            try
            {
                // The import methods pass "Shops" to ValidateRequest where the other methods pass
                // "Shop". Editing either string changes what validation is told.
                request.ValidateRequest("Shops");

                // The logic call receives the entity and the shop id in that order, and its
                // response is returned directly without wrapping.
                return ShopsLogic.GetImportSchemaByType(request.Entity, request.ShopId);
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets sample import rows
        /// </summary>
        /// <returns></returns>
        public GetImportSampleRowsResponse GetImportSampleRows(GetImportSampleRowsRequest request)
        {
            try
            {
                request.ValidateRequest("Shops");
                // Sample rows come from ImportExportLogic, not ShopsLogic. NumberOfRows is
                // forwarded untouched, so a request for 5 rows asks the logic layer for 5, and
                // this method applies no limit to that number.
                var response = new GetImportSampleRowsResponse
                                   {
                                       Rows = ImportExportLogic.GetImportSampleRows(request.ImportExport, request.NumberOfRows)
                                   };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Performs import
        /// </summary>
        public void DoImport(DoImportRequest request)
        {
            try
            {
                // DoImport returns void, so on success the caller receives nothing, and the faults
                // below are the only other outcome it can observe.
                request.ValidateRequest("Shops");

                // Only request.ImportExport is passed on; GetImportSampleRows forwards the same
                // property to ImportExportLogic as well.
                ImportExportLogic.DoImport(request.ImportExport);
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                // An import that fails midway reaches the caller only as an unexpected fault.
                // Whether rows already processed stay in place depends on
                // ImportExportLogic.DoImport, not on this method.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets active page anchors by search criterion
        /// </summary>
        /// <returns></returns>
        public GetActivePageAnchorsBySearchResponse GetActivePageAnchorsBySearch(GetActivePageAnchorsBySearchRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The search request goes whole to ShopsLogic.GetPageAnchorsBySearch, which also
                // builds the response. This method itself applies no restriction to active
                // anchors.
                GetActivePageAnchorsBySearchResponse response = ShopsLogic.GetPageAnchorsBySearch(request);
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets active page anchors by panes
        /// </summary>
        /// <returns></returns>
        public GetActivePageAnchorsByPanesResponse GetActivePageAnchorsByPanes(GetActivePageAnchorsByPanesRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Panes, ShopId and LanguageLocalization are passed in that order, and the
                // returned collection goes into PageAnchors.
                var response = new GetActivePageAnchorsByPanesResponse
                               {
                                   PageAnchors = ShopsLogic.GetPageAnchorsByPanes(request.Panes, request.ShopId, request.LanguageLocalization)
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets active page anchors by re-write URL
        /// </summary>
        /// <returns></returns>
        public GetActivePageAnchorByNameResponse GetActivePageAnchorByName(GetActivePageAnchorByNameRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The logic call receives the shop id before the name, and its single match goes
                // into PageAnchor.
                var response = new GetActivePageAnchorByNameResponse
                {
                    PageAnchor = ShopsLogic.GetPageAnchorByName(request.ShopId, request.Name)
                };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets active sitemaps
        /// </summary>
        /// <returns></returns>
        public GetActiveSitemapsResponse GetActiveSitemaps(GetActiveSitemapsRequest request)
        {
            try
            {
                // The request is used only for validation: ShopsLogic.GetActiveSitemaps takes no
                // arguments. Two valid requests with different contents therefore make the same
                // call.
                request.ValidateRequest("Shop");
                var response = new GetActiveSitemapsResponse
                               {
                                   Sitemaps = ShopsLogic.GetActiveSitemaps()
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets sitemaps by role
        /// </summary>
        /// <returns></returns>
        public GetSitemapsByRoleForAssociationResponse GetSitemapsByRoleForAssociation(GetSitemapsByRoleForAssociationRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Role and ShopId are passed in that order. Argument order differs between the
                // logic calls in this class, so each call must be matched against its own logic
                // method.
                var response = new GetSitemapsByRoleForAssociationResponse
                               {
                                   Sitemaps = ShopsLogic.GetSitemapsByRoleForAssociation(request.Role, request.ShopId)
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Update sitemaps role
        /// </summary>
        /// <param name="request"></param>
        public UpdateSitemapsRoleResponse UpdateSitemapsRole(UpdateSitemapsRoleRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // ShopId, Role and SitemapsRole go to ShopsLogic.UpdateSitemapRoles in that order.
                // The call returns nothing, so success shows only as reaching the empty response
                // below.
                ShopsLogic.UpdateSitemapRoles(request.ShopId, request.Role, request.SitemapsRole);

                return new UpdateSitemapsRoleResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets sitemaps by user
        /// </summary>
        /// <returns></returns>
        public GetSitemapsByUserResponse GetSitemapsByUser(GetSitemapsByUserRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Both the user id and the shop id reach the logic layer, user first, and the
                // result fills Sitemaps.
                var response = new GetSitemapsByUserResponse
                               {
                                   Sitemaps = ShopsLogic.GetSitemapsByUser(request.UserId, request.ShopId)
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets sitemap access by user name
        /// </summary>
        /// <returns></returns>
        public GetSitemapAccessByNameAndUserResponse GetSitemapAccessByNameAndUser(GetSitemapAccessByNameAndUserRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Access is looked up from the user id, shop id and sitemap name, in that order,
                // and the result goes into SitemapRole.
                var response = new GetSitemapAccessByNameAndUserResponse
                               {
                                   SitemapRole = ShopsLogic.GetSitemapAccessByNameAndUser(request.UserId, request.ShopId, request.SitemapName)
                               };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Create secret question to a shop
        /// </summary>
        /// <param name="request"></param>
        public CreateSecretQuestionResponse CreateSecretQuestion(CreateSecretQuestionRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Only the question object is forwarded. The id the logic call returns becomes
                // SecretQuestionId, and the question itself is not echoed back.
                var response = new CreateSecretQuestionResponse
                                   {
                                       SecretQuestionId = ShopsLogic.CreateSecretQuestion(request.SecretQuestion)
                                   };

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Update secret question to a shop
        /// </summary>
        /// <param name="request"></param>
        public UpdateSecretQuestionResponse UpdateSecretQuestion(UpdateSecretQuestionRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The response is created before the update but filled only after it returns. An
                // exception from UpdateSecretQuestion discards it, so no partly filled response
                // escapes.
                var response = new UpdateSecretQuestionResponse();
                ShopsLogic.UpdateSecretQuestion(request.SecretQuestion);
                // The id is copied from the request, not from the logic call. A request whose
                // SecretQuestion.Id is 7 gets a response with SecretQuestionId 7 once the update
                // returns.
                response.SecretQuestionId = request.SecretQuestion.Id;

                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Delete secret question to a shop
        /// </summary>
        /// <param name="request"></param>
        public DeleteSecretQuestionResponse DeleteSecretQuestion(DeleteSecretQuestionRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Only the question id is forwarded, and the empty response is built after the
                // delete returns without an exception.
                ShopsLogic.DeleteSecretQuestion(request.SecretQuestionId);

                return new DeleteSecretQuestionResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets secret questions by id
        /// </summary>
        /// <param name="request"></param>
        public GetSecretQuestionByIdResponse GetSecretQuestionById(GetSecretQuestionByIdRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // Looks up one question by its id through ShopsLogic.SecretQuestionGetById and
                // places the result in SecretQuestion as returned.
                var response = new GetSecretQuestionByIdResponse
                                   {
                                       SecretQuestion = ShopsLogic.SecretQuestionGetById(request.SecretQuestionId)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets secret questions by shop
        /// </summary>
        /// <param name="request"></param>
        public GetSecretQuestionByShopResponse GetSecretQuestionByShop(GetSecretQuestionByShopRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The by-shop lookup returns a collection, stored in SecretQuestions, while the
                // id, customer and username lookups each fill a single SecretQuestion.
                var response = new GetSecretQuestionByShopResponse
                                   {
                                       SecretQuestions = ShopsLogic.SecretQuestionGetByShop(request.ShopId)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets secret question by customer
        /// </summary>
        /// <param name="request"></param>
        public GetSecretQuestionByCustomerResponse GetSecretQuestionByCustomer(GetSecretQuestionByCustomerRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The lookup is by CustomerId alone, and the single result of the logic call fills
                // SecretQuestion.
                var response = new GetSecretQuestionByCustomerResponse
                                   {
                                       SecretQuestion = ShopsLogic.SecretQuestionGetByCustomer(request.CustomerId)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets secret question by username
        /// </summary>
        /// <param name="request"></param>
        public GetSecretQuestionByUsernameResponse GetSecretQuestionByUsername(GetSecretQuestionByUsernameRequest request)
        {
            try
            {
                request.ValidateRequest("Shop");
                // The lookup is by Username alone. The request passes no shop id to the logic
                // call, so nothing in this method narrows the search to a shop.
                var response = new GetSecretQuestionByUsernameResponse
                                   {
                                       SecretQuestion = ShopsLogic.SecretQuestionGetByUsername(request.Username)
                                   };
                return response;
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                // As everywhere in this class, the fault thrown here carries no detail from e, so
                // the log entry written just above is the only record of the actual error.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion
    }
}
