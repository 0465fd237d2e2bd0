/*
 * Customer accounts are created, edited, searched and removed here. Each customer is backed by a
 * User row holding the user name, e-mail and password hash, and optionally a role. Creation checks
 * the shop, the user name and the role first, and reports problems as error codes in
 * CreateCustomerResult instead of throwing. The private Customers query joins customers to users
 * and feeds both the single read and the paged search. Customer discounts are passed on to
 * DiscountsLogic with the customer id set.
 */
namespace Telravex.Acs.EntityServices.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services;
    using Telravex.Acs.Services.Messages.Customers;
    using CustomerDto = Telravex.Acs.Dto.Customers.Customer;

    /// <summary>
    /// Result of CreateCustomer: CustomerId is filled only on success, and ErrorCode only on
    /// failure.
    /// </summary>
    public class CreateCustomerResult
    {
        public long CustomerId { get; set; }
        public string ErrorCode { get; set; }
    }

    public static class CustomersLogic
    {
        public static CreateCustomerResult CreateCustomer(CustomerDto customer)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var role = db.Roles.FirstOrDefault(r => r.Name == customer.Role);
                // The checks run in order and the first failure wins: a missing shop, then a user
                // name already taken in that shop, then a role name that was given but not found.
                // A null or empty role is no error; the customer just gets no role.
                var errorCode = !db.Shops.Any(s => s.ShopId == customer.ShopId) ? "ShopNotFound"
                    : db.Users.Any(u => u.ShopId == customer.ShopId && u.UserName == customer.UserName) ? "DuplicateUsername"
                    : !string.IsNullOrEmpty(customer.Role) && role == null ? "InvalidRole"
                    : null;
                if (errorCode != null)
                {
                    return new CreateCustomerResult { ErrorCode = errorCode };
                }
                // The user is saved first so that its generated UserId exists for the role link
                // and the customer row.
                var user = new User { ShopId = customer.ShopId, UserName = customer.UserName, Email = customer.Email, PasswordHash = UsersLogic.HashPassword(customer.Password) };
                db.Users.Add(user);
                db.SubmitChanges();
                if (role != null)
                {
                    db.UserRoles.Add(new UserRole { UserId = user.UserId, RoleId = role.RoleId });
                }
                var entity = new Customer { ShopId = customer.ShopId, UserId = user.UserId, FirstName = customer.FirstName, LastName = customer.LastName, Email = customer.Email, DateCreated = DateTime.UtcNow };
                db.Customers.Add(entity);
                db.SubmitChanges();
                return new CreateCustomerResult { CustomerId = entity.CustomerId };
            }
        }

        public static long UpdateCustomer(CustomerDto customer)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Single throws when the id is missing. The linked user, if there is one, gets the
                // same user name and e-mail.
                var entity = db.Customers.Single(c => c.CustomerId == customer.Id);
                entity.FirstName = customer.FirstName;
                entity.LastName = customer.LastName;
                entity.Email = customer.Email;
                var user = db.Users.FirstOrDefault(u => u.UserId == entity.UserId);
                if (user != null)
                {
                    user.UserName = customer.UserName;
                    user.Email = customer.Email;
                }
                db.SubmitChanges();
                return entity.CustomerId;
            }
        }

        public static bool DeleteCustomer(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var customer = db.Customers.FirstOrDefault(c => c.CustomerId == customerId);
                if (customer == null)
                {
                    // A missing customer yields false instead of an exception.
                    return false;
                }
                db.Customers.Remove(customer);
                db.SubmitChanges();
                return true;
            }
        }

        public static CustomerDto GetCustomer(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Customers(db).Single(c => c.Id == customerId);
            }
        }

        public static List<CustomerDto> GetCustomersBySearch(GetCustomersBySearchRequest request, out int? rowCount)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null term becomes empty, and an empty Contains places no limit on the text
                // match.
                var term = request.SearchTerm ?? string.Empty;
                var found = Customers(db).Where(c => c.ShopId == request.ShopId
                    && (c.FirstName.Contains(term) || c.LastName.Contains(term) || c.Email.Contains(term) || c.UserName.Contains(term)));
                rowCount = found.Count();
                // A RowsPerPage of 0 or less makes one page of all rows. With 45 matches,
                // RowsPerPage 20 and PageNumber 3, Skip is 40 and Take is 20, giving rows 41 to
                // 45. PageNumber 0 and 1 both start at the first row.
                var rows = request.RowsPerPage > 0 ? request.RowsPerPage : rowCount.Value;
                return found.OrderBy(c => c.LastName).ThenBy(c => c.FirstName)
                    .Skip(Math.Max(request.PageNumber - 1, 0) * rows).Take(rows).ToList();
            }
        }

        public static List<Discount> GetDiscounts(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Discounts.Where(d => d.CustomerId == customerId).ToList();
            }
        }

        public static long CreateDiscount(Discount discount, long customerId)
        {
            // DiscountId is zeroed, so whatever id the caller sent is not passed on to
            // SaveDiscount.
            discount.DiscountId = 0;
            discount.CustomerId = customerId;
            return DiscountsLogic.SaveDiscount(discount);
        }

        public static long UpdateDiscount(Discount discount, long customerId)
        {
            // The customer id from the argument replaces any id already on the discount.
            discount.CustomerId = customerId;
            return DiscountsLogic.SaveDiscount(discount);
        }

        public static Discount GetDiscount(long discountId)
        {
            return DiscountsLogic.GetPurchaseDiscount(discountId);
        }

        public static void RemoveDiscount(long discountId)
        {
            DiscountsLogic.RemovePurchaseDiscount(discountId);
        }

        private static IQueryable<CustomerDto> Customers(TelravexCommerceServerDataContext db)
        {
            // This is a left join, so customers without a matching user still appear, with
            // UserName null.
            return from c in db.Customers
                   join u in db.Users on c.UserId equals u.UserId into users
                   from u in users.DefaultIfEmpty()
                   select new CustomerDto { Id = c.CustomerId, ShopId = c.ShopId, UserName = u.UserName, FirstName = c.FirstName, LastName = c.LastName, Email = c.Email, DateCreated = c.DateCreated };
        }
    }
}
