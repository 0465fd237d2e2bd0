/*
 * Tests GiftCertificateService creating certificates, finding one by amount within a shop, and
 * deleting one, including the ValidationFault for a delete request without an id.
 */
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.GiftCertificates;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class GiftCertificateServiceTests
    {
        private readonly GiftCertificateService service = new GiftCertificateService();

        [Fact]
        public void CreatesReadsByAmountAndDeletesAGiftCertificate()
        {
            service.CreateGiftCertificate(new CreateGiftCertificateRequest { GiftCertificate = new GiftCertificate { ShopId = 1090, Name = "Bon 25", Amount = 25 } });
            var id = service.CreateGiftCertificate(new CreateGiftCertificateRequest { GiftCertificate = new GiftCertificate { ShopId = 1090, Name = "Bon 50", Amount = 50 } }).GiftCertificateId;
            // 50.00m equals the stored 50 as a decimal, so the lookup picks 'Bon 50' over the 25
            // certificate of the same shop.
            var request = new GetGiftCertificateByAmountRequest { ShopId = 1090, Amount = 50.00m };
            Assert.Equal("Bon 50", service.GetGiftCertificateByAmount(request).GiftCertificate.Name);

            service.DeleteGiftCertificate(new DeleteGiftCertificateRequest { GiftCertificateId = id });
            // After the delete, the same request yields a null certificate rather than a fault.
            Assert.Null(service.GetGiftCertificateByAmount(request).GiftCertificate);
            Assert.Throws<FaultException<ValidationFault>>(() => service.DeleteGiftCertificate(new DeleteGiftCertificateRequest()));
        }
    }
}
