/*
 * Looks up a gift card by PIN, currency and shop, all three required, and defines the fault codes
 * for payments.
 */
namespace Telravex.Acs.Services.Messages.Payments
{
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Payments;

    public class GetValidGiftCardByPinForCurrencyRequest
    {
        [Required] public string Pin { get; set; }
        [Required] public string CurrencyCode { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetValidGiftCardByPinForCurrencyResponse
    {
        public GiftCard GiftCard { get; set; }
    }

    public class PaymentsFault
    {
        /// <summary>
        /// An unset Detail is AtleastOneGatewayRequiredActive, the enum's first member and value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AtleastOneGatewayRequiredActive, GiftCardNotFound, PaymentGatewayShouldBeActive }
    }
}
