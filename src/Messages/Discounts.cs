/*
 * Message shapes for discount lookup by department, per-currency discount prices, and purchase
 * discounts, plus a fault type for WCF. DiscountsFault wraps a FaultDetail value. Its static
 * helper builds the FaultException<DiscountsFault> that a service can throw, using the enum name
 * as the reason text.
 */
namespace Telravex.Acs.Services.Messages.Discounts
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ServiceModel;
    using Telravex.Acs.Dal;

    public class GetDiscountByDepartmentIdRequest
    {
        [Range(1, long.MaxValue)] public long DepartmentId { get; set; }
    }

    public class GetDiscountByDepartmentIdResponse
    {
        public Discount Discount { get; set; }
    }

    /// <summary>
    /// A price row links one discount to one currency. Both ids must be at least 1 when validated,
    /// while Amount is unchecked.
    /// </summary>
    public class CreateDiscountPriceRequest
    {
        [Range(1, long.MaxValue)] public long DiscountId { get; set; }
        [Range(1, long.MaxValue)] public long CurrencyId { get; set; }
        public decimal Amount { get; set; }
    }

    public class CreateDiscountPriceResponse
    {
        public long DiscountPriceId { get; set; }
    }

    /// <summary>
    /// The update carries only the price id and the amount, not the discount or currency ids.
    /// </summary>
    public class UpdateDiscountPriceRequest
    {
        [Range(1, long.MaxValue)] public long DiscountPriceId { get; set; }
        public decimal Amount { get; set; }
    }

    public class UpdateDiscountPriceResponse
    {
    }

    public class GetDiscountPricesRequest
    {
        [Range(1, long.MaxValue)] public long DiscountId { get; set; }
    }

    public class GetDiscountPricesResponse
    {
        public List<DiscountPrice> DiscountPrices { get; set; }
    }

    public class ReadAllPurchaseDiscountsRequest
    {
        public long ShopId { get; set; }
    }

    public class ReadAllPurchaseDiscountsResponse
    {
        public List<Discount> Discounts { get; set; }
    }

    public class CreatePurchaseDiscountRequest
    {
        /// <summary>
        /// ShopId sits on the request beside the Discount, not inside it, and neither is validated.
        /// </summary>
        public long ShopId { get; set; }
        public Discount Discount { get; set; }
    }

    public class CreatePurchaseDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class UpdatePurchaseDiscountRequest
    {
        public Discount Discount { get; set; }
    }

    public class UpdatePurchaseDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class GetPurchaseDiscountByIdRequest
    {
        public long DiscountId { get; set; }
    }

    public class GetPurchaseDiscountByIdResponse
    {
        public Discount Discount { get; set; }
    }

    public class DeletePurchaseDiscountRequest
    {
        public long DiscountId { get; set; }
    }

    public class DeletePurchaseDiscountResponse
    {
    }

    public class DiscountsFault
    {
        /// <summary>
        /// The parameterless constructor leaves Detail at DiscountInUse, the enum's 0 value.
        /// </summary>
        public DiscountsFault()
        {
        }

        public DiscountsFault(FaultDetail detail)
        {
            Detail = detail;
        }

        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DiscountInUse, ServerError }

        /// <summary>
        /// For example, passing ServerError yields a fault whose Detail is ServerError and whose
        /// reason string is "ServerError".
        /// </summary>
        public static FaultException<DiscountsFault> GetDiscountsFaultFaultException(FaultDetail detail)
        {
            return new FaultException<DiscountsFault>(new DiscountsFault(detail), detail.ToString());
        }
    }
}
