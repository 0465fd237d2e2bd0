/*
 * Defines a per-customer name/value entity on the data context, and a role provider for ASP.NET
 * membership that keeps roles and user-role links in the same database. Each provider method opens
 * its own data context, and each method that changes data saves before returning. The only state
 * shared between calls is the application name. That name is compared with the user's shop id as
 * text, so it limits every user lookup to one shop. Roles themselves are not limited by shop.
 */
namespace Telravex.Acs.Dal
{
    using System.Configuration.Provider;
    using System.Linq;
    using System.Threading;
    using System.Web.Security;
    using Microsoft.EntityFrameworkCore;

    public class PropertyBag
    {
        public long PropertyBagId { get; set; }
        public long CustomerId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<PropertyBag> PropertyBags { get; set; }
    }

    public class DataContextRoleProvider : RoleProvider
    {
        /// <summary>
        /// AsyncLocal gives each async flow its own value, so setting the name in one request does
        /// not change it for other requests using the same provider instance.
        /// </summary>
        private readonly AsyncLocal<string> applicationName = new AsyncLocal<string>();

        public override string ApplicationName
        {
            get { return applicationName.Value; }
            set { applicationName.Value = value; }
        }

        public override void CreateRole(string roleName)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Roles.Add(new Role { Name = roleName });
                db.SubmitChanges();
            }
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var role = db.Roles.FirstOrDefault(r => r.Name == roleName);
                if (role == null)
                {
                    return false;
                }
                // Links are counted across all shops, not just the current one. When throwing is
                // not requested, they are removed together with the role in one save, so no link
                // row is left pointing at a deleted role.
                var members = db.UserRoles.Where(ur => ur.RoleId == role.RoleId).ToList();
                if (members.Count > 0 && throwOnPopulatedRole)
                {
                    throw new ProviderException("The role '" + roleName + "' has users in it.");
                }
                db.UserRoles.RemoveRange(members);
                db.Roles.Remove(role);
                db.SubmitChanges();
                return true;
            }
        }

        public override bool RoleExists(string roleName)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Roles.Any(r => r.Name == roleName);
            }
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            // Loads all of the user's role names in the current shop, then checks membership in
            // memory with a case-sensitive comparison.
            return GetRolesForUser(username).Contains(roleName);
        }

        public override string[] GetRolesForUser(string username)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An unknown user, or a user from another shop, gives an empty array. Distinct
                // keeps a role from appearing twice when duplicate link rows exist.
                return (from ur in db.UserRoles
                        join u in db.Users on ur.UserId equals u.UserId
                        join r in db.Roles on ur.RoleId equals r.RoleId
                        where u.UserName == username && u.ShopId.ToString() == ApplicationName
                        select r.Name).Distinct().ToArray();
            }
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Users are looked up only within the current shop, so a user name that exists
                // only in another shop counts as missing.
                var users = db.Users.Where(u => usernames.Contains(u.UserName) && u.ShopId.ToString() == ApplicationName).ToList();
                var roles = db.Roles.Where(r => roleNames.Contains(r.Name)).ToList();
                // Only the first missing name is reported, and a missing user takes precedence
                // over a missing role. Nothing is saved when anything is missing.
                var missingUser = usernames.FirstOrDefault(n => !users.Any(u => u.UserName == n));
                var missingRole = roleNames.FirstOrDefault(n => !roles.Any(r => r.Name == n));
                if (missingUser != null || missingRole != null)
                {
                    throw new ProviderException(missingUser != null ? "The user '" + missingUser + "' was not found." : "The role '" + missingRole + "' was not found.");
                }
                var userIds = users.Select(u => u.UserId).ToList();
                // Existing links are loaded once so that pairs already present are skipped. For
                // example, a user already in X who is asked for X and Y gets only a new Y link.
                var existing = db.UserRoles.Where(ur => userIds.Contains(ur.UserId)).ToList();
                foreach (var user in users)
                {
                    foreach (var role in roles.Where(r => !existing.Any(ur => ur.UserId == user.UserId && ur.RoleId == r.RoleId)))
                    {
                        db.UserRoles.Add(new UserRole { UserId = user.UserId, RoleId = role.RoleId });
                    }
                }
                db.SubmitChanges();
            }
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Unknown user or role names are ignored rather than reported. Only links whose
                // user belongs to the current shop are removed.
                db.UserRoles.RemoveRange(from ur in db.UserRoles
                                         join u in db.Users on ur.UserId equals u.UserId
                                         join r in db.Roles on ur.RoleId equals r.RoleId
                                         where usernames.Contains(u.UserName) && u.ShopId.ToString() == ApplicationName && roleNames.Contains(r.Name)
                                         select ur);
                db.SubmitChanges();
            }
        }
    }
}
