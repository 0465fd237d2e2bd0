/*
 * Shops and the per-shop data around them: translated names and descriptions, key and value
 * configuration grouped by Type, an activity log, report paths, content blocks placed in named
 * panes per locale, a navigation tree with role access, and security questions. All of them are
 * plain entities registered on the shared data context and linked through id fields.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class Shop
    {
        public long ShopId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// A nullable link to Locale; null means no default locale is stored.
        /// </summary>
        public long? DefaultLocaleId { get; set; }
    }

    public class ShopTranslation
    {
        public long ShopTranslationId { get; set; }
        public long ShopId { get; set; }
        public long LocaleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ShopConfiguration
    {
        public long ShopConfigurationId { get; set; }
        public long ShopId { get; set; }
        /// <summary>
        /// Groups configuration keys; nothing here makes the combination of shop, Type and Key
        /// unique.
        /// </summary>
        public string Type { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class ShopActivity
    {
        public long ShopActivityId { get; set; }
        public long ShopId { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The time at which the logged activity was recorded, as supplied by the writer.
        /// </summary>
        public DateTime DateCreated { get; set; }
    }

    public class Report
    {
        public long ReportId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
    }

    public class PageAnchor
    {
        public long PageAnchorId { get; set; }
        public long ShopId { get; set; }
        public long LocaleId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The name of the page area the content block belongs to; SortOrder orders blocks within a
        /// pane.
        /// </summary>
        public string Pane { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }

    public class Sitemap
    {
        public long SitemapId { get; set; }
        /// <summary>
        /// A self-reference that builds the tree, with null marking a top-level entry. Sitemap rows
        /// have no ShopId, so the same tree serves every shop, and RoleSitemap grants entries per
        /// shop and role.
        /// </summary>
        public long? ParentId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }

    public class RoleSitemap
    {
        public long RoleSitemapId { get; set; }
        public long ShopId { get; set; }
        public long RoleId { get; set; }
        public long SitemapId { get; set; }
    }

    public class SecretQuestion
    {
        public long SecretQuestionId { get; set; }
        public long ShopId { get; set; }
        public string Question { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Shop> Shops { get; set; }
        public DbSet<ShopTranslation> ShopTranslations { get; set; }
        public DbSet<ShopConfiguration> ShopConfigurations { get; set; }
        public DbSet<ShopActivity> ShopActivities { get; set; }
        public DbSet<Report> Reports { get; set; }
        public DbSet<PageAnchor> PageAnchors { get; set; }
        public DbSet<Sitemap> Sitemaps { get; set; }
        public DbSet<RoleSitemap> RoleSitemaps { get; set; }
        public DbSet<SecretQuestion> SecretQuestions { get; set; }
    }
}
