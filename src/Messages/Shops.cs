/*
 * Request, response and fault types for the shop service: shop create, update, delete and get,
 * paged and searched listing, per-shop configuration entries, locales, activity entries, reports,
 * data import, page anchors, sitemaps and their role access, and secret questions. For a nested
 * Shop or ShopConfiguration, Required checks only that the object is present, because Validator
 * does not descend into the properties of a member object.
 */
namespace Telravex.Acs.Services.Messages.Shops
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.Shops;
    using SecretQuestion = Telravex.Acs.Dto.Shops.SecretQuestion;
    using Shop = Telravex.Acs.Dto.Shops.Shop;

    public class ShopsFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// Of the two detail codes, DefaultLocaleTranslationNotDefined is the only one that is not
        /// a not-found case.
        /// </summary>
        public enum FaultDetail { DefaultLocaleTranslationNotDefined, ShopNotFound }
    }

    public class CreateShopRequest
    {
        [Required] public Shop Shop { get; set; }
    }

    public class CreateShopResponse
    {
        public long ShopId { get; set; }
    }

    public class UpdateShopRequest
    {
        [Required] public Shop Shop { get; set; }
    }

    public class UpdateShopResponse
    {
    }

    public class DeleteShopRequest
    {
        /// <summary>
        /// DeleteShopRequest takes only the id, which must be at least 1; the response is empty.
        /// </summary>
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class DeleteShopResponse
    {
    }

    public class GetShopRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// LanguageLocalization is optional; null passes validation.
        /// </summary>
        public string LanguageLocalization { get; set; }
    }

    public class GetShopByNameRequest
    {
        /// <summary>
        /// Neither Name nor Url is Required, so both may be null together.
        /// </summary>
        public string Name { get; set; }
        public string Url { get; set; }
        public string LanguageLocalization { get; set; }
    }

    /// <summary>
    /// ShopResponse carries no operation name, unlike the other responses here. GetShopRequest and
    /// GetShopByNameRequest have no response type named after them.
    /// </summary>
    public class ShopResponse
    {
        public Shop Shop { get; set; }
    }

    public class GetShopsRequest
    {
        public string LanguageLocalization { get; set; }
        /// <summary>
        /// PageNumber and RowsPerPage have no Range, so 0 or negative values pass validation. These
        /// types do not fix whether page numbers start at 0 or 1.
        /// </summary>
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class GetShopsAllRequest
    {
        public string LanguageLocalization { get; set; }
    }

    /// <summary>
    /// Inherits LanguageLocalization, PageNumber and RowsPerPage, so a search carries the same
    /// paging fields; SearchTerm is optional.
    /// </summary>
    public class SearchShopsRequest : GetShopsRequest
    {
        public string SearchTerm { get; set; }
    }

    public class ShopsResponse
    {
        public List<Shop> Shops { get; set; }
        /// <summary>
        /// TotalCount is set separately from Shops, so it need not equal Shops.Count. For example,
        /// a page of 10 shops may report a TotalCount of 57.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class CreateShopConfigurationRequest
    {
        [Required] public ShopConfiguration ShopConfiguration { get; set; }
    }

    public class CreateShopConfigurationResponse
    {
        public long ShopConfigurationId { get; set; }
    }

    public class UpdateShopConfigurationRequest
    {
        [Required] public ShopConfiguration ShopConfiguration { get; set; }
    }

    public class UpdateShopConfigurationResponse
    {
        /// <summary>
        /// Unlike UpdateShopResponse, the configuration update returns an id.
        /// </summary>
        public long ShopConfigurationId { get; set; }
    }

    public class DeleteShopConfigurationRequest
    {
        /// <summary>
        /// Here a configuration is addressed by its Id, whereas GetShopConfigurationByKeyRequest
        /// addresses it by ShopId plus Key.
        /// </summary>
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class DeleteShopConfigurationResponse
    {
    }

    public class GetShopConfigurationByIdRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class GetShopConfigurationByIdResponse
    {
        public ShopConfiguration ShopConfiguration { get; set; }
    }

    public class GetShopConfigurationByKeyRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Key must be non-empty and not only whitespace.
        /// </summary>
        [Required] public string Key { get; set; }
    }

    public class GetShopConfigurationByKeyResponse
    {
        public ShopConfiguration ShopConfiguration { get; set; }
    }

    public class GetShopConfigurationsByShopRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetShopConfigurationsByShopResponse
    {
        public List<ShopConfiguration> ShopConfigurations { get; set; }
    }

    public class GetShopConfigurationsByShopAndTypeRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string TypeName { get; set; }
    }

    public class GetShopConfigurationsByShopAndTypeResponse
    {
        public List<ShopConfiguration> ShopConfigurations { get; set; }
    }

    public class AddLocaleRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long LocaleId { get; set; }
        /// <summary>
        /// IsActive is a plain bool, so it is false when not set.
        /// </summary>
        public bool IsActive { get; set; }
    }

    public class AddLocaleResponse
    {
    }

    public class ChangeLocaleRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Carries the same two ids as RemoveLocaleRequest and no IsActive flag.
        /// </summary>
        [Range(1, long.MaxValue)] public long LocaleId { get; set; }
    }

    public class ChangeLocaleResponse
    {
    }

    public class RemoveLocaleRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long LocaleId { get; set; }
    }

    public class RemoveLocaleResponse
    {
    }

    public class AddActivityRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// UserName may be null; only Description must be non-blank.
        /// </summary>
        public string UserName { get; set; }
        [Required] public string Description { get; set; }
    }

    public class AddActivityResponse
    {
        public long ShopActivityId { get; set; }
    }

    public class GetShopReportsRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetShopReportsResponse
    {
        public List<Report> Reports { get; set; }
    }

    public class GetShopReportByNameRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class GetShopReportByNameResponse
    {
        public Report Report { get; set; }
    }

    public class GetImportSchemaByTypeRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Entity must be a non-blank string, and ShopId must be at least 1.
        /// </summary>
        [Required] public string Entity { get; set; }
    }

    public class GetImportSampleRowsRequest
    {
        [Required] public ImportExport ImportExport { get; set; }
        /// <summary>
        /// NumberOfRows has no Range, so 0 or a negative count passes validation.
        /// </summary>
        public int NumberOfRows { get; set; }
    }

    public class DoImportRequest
    {
        [Required] public ImportExport ImportExport { get; set; }
    }

    public class GetActivePageAnchorsBySearchRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
        /// <summary>
        /// SearchTerm is optional here; null passes.
        /// </summary>
        public string SearchTerm { get; set; }
    }

    public class GetActivePageAnchorsBySearchResponse
    {
        public List<PageAnchor> PageAnchors { get; set; }
    }

    public class GetActivePageAnchorsByPanesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
        /// <summary>
        /// An empty Panes list passes Required; only null fails.
        /// </summary>
        [Required] public List<string> Panes { get; set; }
    }

    public class GetActivePageAnchorsByPanesResponse
    {
        public List<PageAnchor> PageAnchors { get; set; }
    }

    public class GetActivePageAnchorByNameRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class GetActivePageAnchorByNameResponse
    {
        public PageAnchor PageAnchor { get; set; }
    }

    /// <summary>
    /// The request is empty, so the active sitemaps query takes no shop id.
    /// </summary>
    public class GetActiveSitemapsRequest
    {
    }

    public class GetActiveSitemapsResponse
    {
        public List<Sitemap> Sitemaps { get; set; }
    }

    public class GetSitemapsByRoleForAssociationRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Role { get; set; }
    }

    public class GetSitemapsByRoleForAssociationResponse
    {
        /// <summary>
        /// The property is named Sitemaps but holds SitemapRole entries, the same type that
        /// UpdateSitemapsRoleRequest sends back.
        /// </summary>
        public List<SitemapRole> Sitemaps { get; set; }
    }

    public class UpdateSitemapsRoleRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Role { get; set; }
        /// <summary>
        /// Role must be a non-blank string and SitemapsRole a non-null list; the entries inside the
        /// list are not checked.
        /// </summary>
        [Required] public List<SitemapRole> SitemapsRole { get; set; }
    }

    public class UpdateSitemapsRoleResponse
    {
    }

    public class GetSitemapsByUserRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Both ShopId and UserId must be at least 1. In the next request SitemapName must also be
        /// non-blank.
        /// </summary>
        [Range(1, long.MaxValue)] public long UserId { get; set; }
    }

    public class GetSitemapsByUserResponse
    {
        public List<Sitemap> Sitemaps { get; set; }
    }

    public class GetSitemapAccessByNameAndUserRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long UserId { get; set; }
        [Required] public string SitemapName { get; set; }
    }

    public class GetSitemapAccessByNameAndUserResponse
    {
        public SitemapRole SitemapRole { get; set; }
    }

    public class CreateSecretQuestionRequest
    {
        [Required] public SecretQuestion SecretQuestion { get; set; }
    }

    public class CreateSecretQuestionResponse
    {
        public long SecretQuestionId { get; set; }
    }

    public class UpdateSecretQuestionRequest
    {
        [Required] public SecretQuestion SecretQuestion { get; set; }
    }

    public class UpdateSecretQuestionResponse
    {
        /// <summary>
        /// The update returns the secret question id, as create does.
        /// </summary>
        public long SecretQuestionId { get; set; }
    }

    public class DeleteSecretQuestionRequest
    {
        [Range(1, long.MaxValue)] public long SecretQuestionId { get; set; }
    }

    public class DeleteSecretQuestionResponse
    {
    }

    public class GetSecretQuestionByIdRequest
    {
        [Range(1, long.MaxValue)] public long SecretQuestionId { get; set; }
    }

    public class GetSecretQuestionByIdResponse
    {
        public SecretQuestion SecretQuestion { get; set; }
    }

    public class GetSecretQuestionByShopRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetSecretQuestionByShopResponse
    {
        public List<SecretQuestion> SecretQuestions { get; set; }
    }

    public class GetSecretQuestionByCustomerRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetSecretQuestionByCustomerResponse
    {
        public SecretQuestion SecretQuestion { get; set; }
    }

    public class GetSecretQuestionByUsernameRequest
    {
        /// <summary>
        /// This is the only secret question lookup here keyed by a string rather than a numeric id.
        /// The Users messages have their own GetSecretQuestionByUserName pair, which also takes a
        /// ShopId.
        /// </summary>
        [Required] public string Username { get; set; }
    }

    public class GetSecretQuestionByUsernameResponse
    {
        public SecretQuestion SecretQuestion { get; set; }
    }

    public class GetImportSchemaByTypeResponse
    {
        /// <summary>
        /// Field names are plain strings, while GetImportSampleRowsResponse returns its rows as
        /// ImportRow entries.
        /// </summary>
        public List<string> Fields { get; set; }
    }

    public class GetImportSampleRowsResponse
    {
        public List<ImportRow> Rows { get; set; }
    }
}
