/*
 * Maps customers, login users, roles and the user-role link table as EF Core sets on the shared
 * data context.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class Customer
    {
        public long CustomerId { get; set; }
        public long ShopId { get; set; }
        /// <summary>
        /// Nullable, so a customer can exist without a User row; DefaultContactId below is optional
        /// in the same way.
        /// </summary>
        public long? UserId { get; set; }
        public long? DefaultContactId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class User
    {
        public long UserId { get; set; }
        public long ShopId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public string SecretQuestion { get; set; }
        public string SecretAnswerHash { get; set; }
    }

    public class Role
    {
        public long RoleId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Roles carry no ShopId, unlike users and customers, so role rows are not scoped to a
        /// shop.
        /// </summary>
        public bool IsAdmin { get; set; }
    }

    /// <summary>
    /// Each row pairs one UserId with one RoleId. A user's roles are all the rows holding that
    /// UserId.
    /// </summary>
    public class UserRole
    {
        public long UserRoleId { get; set; }
        public long UserId { get; set; }
        public long RoleId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Customer> Customers { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<UserRole> UserRoles { get; set; }
    }
}
