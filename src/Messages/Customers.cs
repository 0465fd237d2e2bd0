/*
 * Message shapes for customer create, update, delete and lookup, paged search, and per-customer
 * discounts. Create and update wrap a Dto Customer, while discounts use the Dal Discount type
 * through an alias. Id fields on the core customer calls carry Range(1, long.MaxValue), so 0 fails
 * when validated; the discount calls have no attributes at all.
 */
namespace Telravex.Acs.Services.Messages.Customers
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Discount = Telravex.Acs.Dal.Discount;
    using Telravex.Acs.Dto.Customers;

    public class CreateCustomerRequest
    {
        [Required] public Customer Customer { get; set; }
    }

    public class CreateCustomerResponse
    {
        public long CustomerId { get; set; }
    }

    public class UpdateCustomerRequest
    {
        [Required] public Customer Customer { get; set; }
    }

    public class UpdateCustomerResponse
    {
        public long CustomerId { get; set; }
    }

    public class DeleteCustomerRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class DeleteCustomerResponse
    {
    }

    public class GetCustomerByIdRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetCustomerByIdResponse
    {
        public Customer Customer { get; set; }
    }

    /// <summary>
    /// The paging values have no range check, so a PageNumber or RowsPerPage of 0 or below reaches
    /// the service as sent.
    /// </summary>
    public class GetCustomersBySearchRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string SearchTerm { get; set; }
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class GetCustomersBySearchResponse
    {
        public List<Customer> Customers { get; set; }
        /// <summary>
        /// This is set apart from the Customers list, so its value does not follow from
        /// Customers.Count.
        /// </summary>
        public int TotalRowCount { get; set; }
    }

    public class GetAllCustomerDiscountsRequest
    {
        public long CustomerId { get; set; }
    }

    public class GetAllCustomerDiscountsResponse
    {
        public List<Discount> Discounts { get; set; }
    }

    /// <summary>
    /// The customer id travels beside the Discount object, not inside it.
    /// </summary>
    public class CreateCustomerDiscountRequest
    {
        public long CustomerId { get; set; }
        public Discount Discount { get; set; }
    }

    public class CreateCustomerDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class UpdateCustomerDiscountRequest
    {
        public long CustomerId { get; set; }
        public Discount Discount { get; set; }
    }

    public class UpdateCustomerDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class GetCustomerDiscountByIdRequest
    {
        public long DiscountId { get; set; }
    }

    public class GetCustomerDiscountByIdResponse
    {
        public Discount Discount { get; set; }
    }

    public class DeleteCustomerDiscountRequest
    {
        public long DiscountId { get; set; }
    }

    public class DeleteCustomerDiscountResponse
    {
    }

    public class CustomersFault
    {
        /// <summary>
        /// The enum's 0 member, and so its default, is CannotDeleteCustomer; the class holds no
        /// property of this type.
        /// </summary>
        public enum FaultDetail { CannotDeleteCustomer, CustomerNotFound, DuplicateUsername, InvalidRole, InvalidRoleForShop, InvalidShopId, ShopNotFound, Unknown, UserAlreadyExist }
    }
}
