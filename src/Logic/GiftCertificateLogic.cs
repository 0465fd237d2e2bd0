/*
 * Creates, deletes and looks up gift certificates, each call using its own data context and saving
 * before it returns.
 */
namespace Telravex.Acs.EntityServices.Logic
{
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.GiftCertificates;
    using Telravex.Exceptions;

    public static class GiftCertificateLogic
    {
        public static long CreateGiftCertificate(GiftCertificate giftCertificate)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The incoming id is zeroed before Add, and the value read back after the save is
                // returned to the caller.
                giftCertificate.GiftCertificateId = 0;
                db.GiftCertificates.Add(giftCertificate);
                db.SubmitChanges();
                return giftCertificate.GiftCertificateId;
            }
        }

        public static DeleteGiftCertificateResponse DeleteGiftCertificate(DeleteGiftCertificateRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An unknown id throws instead of quietly removing nothing.
                db.GiftCertificates.Remove(db.GiftCertificates.Find(request.GiftCertificateId) ?? throw new RecordNotFoundException<GiftCertificate>());
                db.SubmitChanges();
                return new DeleteGiftCertificateResponse();
            }
        }

        public static GetGiftCertificateByAmountResponse GetGiftCertificateByAmount(GetGiftCertificateByAmountRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Matches the amount exactly within the shop; with no match the response carries
                // null, and with several the query sets no order.
                var giftCertificate = db.GiftCertificates.FirstOrDefault(g => g.ShopId == request.ShopId && g.Amount == request.Amount);
                return new GetGiftCertificateByAmountResponse { GiftCertificate = giftCertificate };
            }
        }
    }
}
