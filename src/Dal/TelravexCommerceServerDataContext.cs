/*
 * The core of the partial data context. It opens SQLite, replaces the instr function, configures
 * relationships and seeds the lookup tables. The other files add DbSets and queries to this same
 * class, so they all share this connection setup and SubmitChanges.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.Data.Sqlite;
    using Microsoft.EntityFrameworkCore;

    public partial class TelravexCommerceServerDataContext : DbContext
    {
        /// <summary>
        /// Static and writable, so a change affects every context configured afterwards. The
        /// relative file name is resolved against the process's working directory.
        /// </summary>
        public static string ConnectionString = "Data Source=acs.db";

        public DbSet<OrderStatus> OrderStatuses { get; set; }
        public DbSet<PaymentStatus> PaymentStatuses { get; set; }
        /// <summary>
        /// Singular property name; GatewayStatusReadByName queries through it.
        /// </summary>
        public DbSet<GatewayStatus> GatewayStatus { get; set; }

        /// <summary>
        /// A thin wrapper over SaveChanges. The create and update methods call it, while
        /// ExecuteDelete writes to the database without it.
        /// </summary>
        public void SubmitChanges()
        {
            SaveChanges();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // A new connection is made for each context; passing true to UseSqlite gives the
            // context ownership, so it disposes the connection.
            var connection = new SqliteConnection(ConnectionString);
            // Replaces SQLite's instr with a version that ignores case. It returns the 1-based
            // position, 0 when the term is absent, or null when either argument is null; for
            // example, instr('Blue Lamp', 'lamp') gives 6. The final true marks it deterministic.
            // EF Core's SQLite provider translates string Contains to instr, so those queries also
            // ignore case.
            connection.CreateFunction("instr", (string text, string term) => text == null || term == null ? (int?)null : text.IndexOf(term, StringComparison.OrdinalIgnoreCase) + 1, true);
            optionsBuilder.UseSqlite(connection, true);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // A unique index on the pair, so a user name can repeat across shops but not within
            // one shop.
            modelBuilder.Entity<User>().HasIndex(u => new { u.ShopId, u.UserName }).IsUnique();
            // Defines the one-to-one between Payment and GenericPayment, with
            // GenericPayment.PaymentId as the foreign key.
            modelBuilder.Entity<Payment>().HasOne(p => p.GenericPayment).WithOne().HasForeignKey<GenericPayment>(g => g.PaymentId);
            // HasData seeds rows with fixed ids through migrations. OrderReadBySearch looks
            // statuses up by StatusName, so renaming a seeded status changes which orders match.
            modelBuilder.Entity<OrderStatus>().HasData(
                new OrderStatus { OrderStatusId = 1, StatusName = "New" },
                new OrderStatus { OrderStatusId = 2, StatusName = "Shipped" },
                new OrderStatus { OrderStatusId = 3, StatusName = "Cancelled" },
                new OrderStatus { OrderStatusId = 4, StatusName = "Rejected" });
            modelBuilder.Entity<PaymentStatus>().HasData(
                new PaymentStatus { PaymentStatusId = 1, StatusName = "Pending" },
                new PaymentStatus { PaymentStatusId = 2, StatusName = "Completed" },
                new PaymentStatus { PaymentStatusId = 3, StatusName = "Failed" });
            // GatewayStatusReadByName finds these rows by the exact names given here.
            modelBuilder.Entity<GatewayStatus>().HasData(
                new GatewayStatus { GatewayStatusId = 1, Name = "Active" },
                new GatewayStatus { GatewayStatusId = 2, Name = "Inactive" });
            // The units that RecurringProfile.DurationModifierId refers to.
            modelBuilder.Entity<DurationModifier>().HasData(
                new DurationModifier { DurationModifierId = 1, Name = "Days" },
                new DurationModifier { DurationModifierId = 2, Name = "Weeks" },
                new DurationModifier { DurationModifierId = 3, Name = "Months" },
                new DurationModifier { DurationModifierId = 4, Name = "Years" });
        }
    }

    public class OrderStatus
    {
        public long OrderStatusId { get; set; }
        public string StatusName { get; set; }
    }

    public class PaymentStatus
    {
        public long PaymentStatusId { get; set; }
        public string StatusName { get; set; }
    }

    public class GatewayStatus
    {
        public long GatewayStatusId { get; set; }
        public string Name { get; set; }
    }
}
