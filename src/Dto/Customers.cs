/*
 * Customer account data; ShopId must be 1 or more and UserName non-empty, while every other field,
 * including Password and Role, is optional.
 */
namespace Telravex.Acs.Dto.Customers
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class Customer
    {
        public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        public string Password { get; set; }
        public string Role { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
