/*
 * Declares the WCF contract for shops and several shop-scoped areas: configuration entries,
 * reports, locales, activities, data import, page anchors, sitemap access and secret questions.
 * Each operation takes one request message. ShopResponse and ShopsResponse are each shared by
 * three reads, so a change to either type reaches every one of them.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Shops;

    /// <summary>
    /// Shares the namespace constant used by every service contract in this document.
    /// </summary>
    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IShopService
    {
        [OperationContract] CreateShopResponse CreateShop(CreateShopRequest request);
        [OperationContract] UpdateShopResponse UpdateShop(UpdateShopRequest request);
        [OperationContract] DeleteShopResponse DeleteShop(DeleteShopRequest request);
        [OperationContract] ShopResponse GetShop(GetShopRequest request);
        [OperationContract] ShopResponse GetShopByName(GetShopByNameRequest request);
        /// <summary>
        /// Takes GetShopByNameRequest, the same message as GetShopByName. With identical input, the
        /// operation name alone decides which lookup the service performs.
        /// </summary>
        [OperationContract] ShopResponse GetShopByUrl(GetShopByNameRequest request);
        [OperationContract] GetShopConfigurationByKeyResponse GetShopConfigurationByKey(GetShopConfigurationByKeyRequest request);
        [OperationContract] GetShopConfigurationsByShopAndTypeResponse GetShopConfigurationsByShopAndType(GetShopConfigurationsByShopAndTypeRequest request);
        [OperationContract] GetShopConfigurationsByShopResponse GetShopConfigurationsByShop(GetShopConfigurationsByShopRequest request);
        [OperationContract] GetShopConfigurationByIdResponse GetShopConfigurationById(GetShopConfigurationByIdRequest request);
        [OperationContract] CreateShopConfigurationResponse CreateShopConfiguration(CreateShopConfigurationRequest request);
        [OperationContract] UpdateShopConfigurationResponse UpdateShopConfiguration(UpdateShopConfigurationRequest request);
        [OperationContract] DeleteShopConfigurationResponse DeleteShopConfiguration(DeleteShopConfigurationRequest request);
        [OperationContract] GetShopReportsResponse GetShopReports(GetShopReportsRequest request);
        [OperationContract] GetShopReportByNameResponse GetShopReportByName(GetShopReportByNameRequest request);
        [OperationContract] ShopsResponse GetShops(GetShopsRequest request);
        [OperationContract] ShopsResponse GetShopsAll(GetShopsAllRequest request);
        [OperationContract] ShopsResponse SearchShops(SearchShopsRequest request);
        [OperationContract] AddLocaleResponse AddLocale(AddLocaleRequest request);
        [OperationContract] ChangeLocaleResponse ChangeLocale(ChangeLocaleRequest request);
        [OperationContract] RemoveLocaleResponse RemoveLocale(RemoveLocaleRequest request);
        [OperationContract] AddActivityResponse AddActivity(AddActivityRequest request);
        /// <summary>
        /// GetImportSchemaByType, GetImportSampleRows and DoImport are separate calls, and the
        /// contract itself does not tie them together or fix an order between them.
        /// </summary>
        [OperationContract] GetImportSchemaByTypeResponse GetImportSchemaByType(GetImportSchemaByTypeRequest request);
        [OperationContract] GetImportSampleRowsResponse GetImportSampleRows(GetImportSampleRowsRequest request);
        /// <summary>
        /// Returns void yet is request-reply by WCF default, since IsOneWay is not set. The caller
        /// blocks until the import returns and receives any fault it raises.
        /// </summary>
        [OperationContract] void DoImport(DoImportRequest request);
        [OperationContract] GetActivePageAnchorsBySearchResponse GetActivePageAnchorsBySearch(GetActivePageAnchorsBySearchRequest request);
        [OperationContract] GetActivePageAnchorsByPanesResponse GetActivePageAnchorsByPanes(GetActivePageAnchorsByPanesRequest request);
        [OperationContract] GetActivePageAnchorByNameResponse GetActivePageAnchorByName(GetActivePageAnchorByNameRequest request);
        [OperationContract] GetActiveSitemapsResponse GetActiveSitemaps(GetActiveSitemapsRequest request);
        [OperationContract] GetSitemapsByRoleForAssociationResponse GetSitemapsByRoleForAssociation(GetSitemapsByRoleForAssociationRequest request);
        [OperationContract] UpdateSitemapsRoleResponse UpdateSitemapsRole(UpdateSitemapsRoleRequest request);
        [OperationContract] GetSitemapsByUserResponse GetSitemapsByUser(GetSitemapsByUserRequest request);
        /// <summary>
        /// Returns a dedicated response message, so the access result for a sitemap name and user
        /// travels inside GetSitemapAccessByNameAndUserResponse.
        /// </summary>
        [OperationContract] GetSitemapAccessByNameAndUserResponse GetSitemapAccessByNameAndUser(GetSitemapAccessByNameAndUserRequest request);
        /// <summary>
        /// Secret questions also appear on IUserService under different names and message types.
        /// There the method is spelled GetSecretQuestionByUserName, here
        /// GetSecretQuestionByUsername, and these are separate wire operations.
        /// </summary>
        [OperationContract] CreateSecretQuestionResponse CreateSecretQuestion(CreateSecretQuestionRequest request);
        [OperationContract] UpdateSecretQuestionResponse UpdateSecretQuestion(UpdateSecretQuestionRequest request);
        [OperationContract] DeleteSecretQuestionResponse DeleteSecretQuestion(DeleteSecretQuestionRequest request);
        [OperationContract] GetSecretQuestionByIdResponse GetSecretQuestionById(GetSecretQuestionByIdRequest request);
        [OperationContract] GetSecretQuestionByShopResponse GetSecretQuestionByShop(GetSecretQuestionByShopRequest request);
        [OperationContract] GetSecretQuestionByCustomerResponse GetSecretQuestionByCustomer(GetSecretQuestionByCustomerRequest request);
        [OperationContract] GetSecretQuestionByUsernameResponse GetSecretQuestionByUsername(GetSecretQuestionByUsernameRequest request);
    }
}
