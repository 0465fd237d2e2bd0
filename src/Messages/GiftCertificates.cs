/*
 * Message shapes to create, delete and find gift certificates. Required rejects a null
 * certificate, and Range rejects ids below 1, when validated.
 */
namespace Telravex.Acs.Services.Messages.GiftCertificates
{
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class CreateGiftCertificateRequest
    {
        [Required] public GiftCertificate GiftCertificate { get; set; }
    }

    public class CreateGiftCertificateResponse
    {
        public long GiftCertificateId { get; set; }
    }

    public class DeleteGiftCertificateRequest
    {
        [Range(1, long.MaxValue)] public long GiftCertificateId { get; set; }
    }

    public class DeleteGiftCertificateResponse
    {
    }

    public class GetGiftCertificateByAmountRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Amount has no range check, so 0 or negative values are sent as given.
        /// </summary>
        public decimal Amount { get; set; }
    }

    public class GetGiftCertificateByAmountResponse
    {
        public GiftCertificate GiftCertificate { get; set; }
    }
}
