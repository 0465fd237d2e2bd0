/*
 * Before any test runs, points the data context at a fresh database file in the temp folder,
 * installs the role provider and creates the schema. Add seeds single rows. Test parallelization
 * is turned off because every test shares this one database.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Telravex.Acs.Dal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telravex.Acs.Tests
{
    public static class TestDatabase
    {
        /// <summary>
        /// A new guid gives each run its own file.
        /// </summary>
        public static readonly string DatabaseFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "acs-tests-" + System.Guid.NewGuid().ToString("N") + ".db");

        public static T Add<T>(T entity) where T : class
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Add returns the same entity, so keys generated on save can be read from it.
                db.Add(entity);
                db.SubmitChanges();
                return entity;
            }
        }

        [ModuleInitializer]
        public static void Create()
        {
            TelravexCommerceServerDataContext.ConnectionString = "Data Source=" + DatabaseFile;
            System.Web.Security.Roles.Provider = new DataContextRoleProvider();
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Database.EnsureCreated();
            }
        }
    }
}
