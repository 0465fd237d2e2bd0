// Stands in for ASP.NET's System.Web.Security.Roles (with RoleProvider and MembershipPasswordException),
// which .NET 10 lacks. The provider is set by the program; Roles forwards to it as ASP.NET did.
namespace System.Web.Security
{
    using System.Configuration.Provider;

    public class MembershipPasswordException : Exception
    {
        public MembershipPasswordException() : base("The password or answer is not valid.") { }
        public MembershipPasswordException(string message) : base(message) { }
    }

    public abstract class RoleProvider
    {
        public abstract string ApplicationName { get; set; }
        public abstract void CreateRole(string roleName);
        public abstract bool DeleteRole(string roleName, bool throwOnPopulatedRole);
        public abstract bool RoleExists(string roleName);
        public abstract bool IsUserInRole(string username, string roleName);
        public abstract string[] GetRolesForUser(string username);
        public abstract void AddUsersToRoles(string[] usernames, string[] roleNames);
        public abstract void RemoveUsersFromRoles(string[] usernames, string[] roleNames);
    }

    public static class Roles
    {
        /// <summary>
        /// Settable here, whereas ASP.NET's Roles.Provider is read-only and comes from
        /// configuration. Unset, every member below throws NullReferenceException.
        /// </summary>
        public static RoleProvider Provider { get; set; }

        public static string ApplicationName
        {
            get { return Provider.ApplicationName; }
            set { Provider.ApplicationName = value; }
        }

        public static void CreateRole(string roleName)
        {
            if (Provider.RoleExists(roleName))
            {
                throw new ProviderException("The role '" + roleName + "' already exists.");
            }
            Provider.CreateRole(roleName);
        }

        public static bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            return Provider.DeleteRole(roleName, throwOnPopulatedRole);
        }

        public static bool IsUserInRole(string username, string roleName)
        {
            return Provider.IsUserInRole(username, roleName);
        }

        public static string[] GetRolesForUser(string username)
        {
            return Provider.GetRolesForUser(username);
        }

        /// <summary>
        /// Forwards without ASP.NET's checks, which reject a null or empty user name or a null,
        /// empty or repeated role name.
        /// </summary>
        public static void AddUserToRoles(string username, string[] roleNames)
        {
            Provider.AddUsersToRoles(new[] { username }, roleNames);
        }

        public static void RemoveUserFromRoles(string username, string[] roleNames)
        {
            Provider.RemoveUsersFromRoles(new[] { username }, roleNames);
        }
    }
}
