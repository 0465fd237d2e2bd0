using System.IO;
using System.Runtime.CompilerServices;
using Telravex.Acs.Dal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telravex.Acs.Tests
{
    public static class TestDatabase
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "acs-tests-" + System.Guid.NewGuid().ToString("N") + ".db");

        [ModuleInitializer]
        public static void Create()
        {
            TelravexCommerceServerDataContext.ConnectionString = "Data Source=" + Path;
            System.Web.Security.Roles.Provider = new DataContextRoleProvider();
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Database.EnsureCreated();
            }
        }
    }
}
