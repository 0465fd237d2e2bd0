/*
 * Tests the affiliate service's create, read, update, delete and search paths. The tests use shop
 * ids 1100 to 1105, one or two per test. They check that affiliate codes must be unique within a
 * shop but may repeat across shops, and that validation and lookup failures surface as the
 * expected fault types.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dto.Affiliates;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Affiliates;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class AffiliateServiceTests
    {
        private readonly AffiliateService service = new AffiliateService();

        private long Create(long shopId, string code, string name)
        {
            // Creates an active affiliate and returns the id the service assigned.
            return service.CreateAffiliate(new CreateAffiliateRequest { Affiliate = new Affiliate { ShopId = shopId, Code = code, Name = name, IsActive = true } }).AffiliateId;
        }

        [Fact]
        public void MaintainsAnAffiliate()
        {
            var id = Create(1100, "A1", "Alpha");
            Create(1101, "A2", "Other shop");
            // The update does not set IsActive, and the assert below expects false, so an update
            // replaces the whole affiliate.
            service.UpdateAffiliate(new UpdateAffiliateRequest { Affiliate = new Affiliate { Id = id, ShopId = 1100, Code = "A2", Name = "Alpha Partners" } });
            var affiliate = service.ReadAffiliate(new ReadAffiliateRequest { AffiliateId = id }).Affiliate;
            Assert.Equal(("A2", "Alpha Partners", false), (affiliate.Code, affiliate.Name, affiliate.IsActive));
            Assert.Equal(id, service.ReadAffiliateByCode(new ReadAffiliateByCodeRequest { ShopId = 1100, Code = "A2" }).Affiliate.Id);
            // After the code changes, the old code finds nothing and gives a null Affiliate, not a
            // fault.
            Assert.Null(service.ReadAffiliateByCode(new ReadAffiliateByCodeRequest { ShopId = 1100, Code = "A1" }).Affiliate);

            service.DeleteAffiliate(new DeleteAffiliateRequest { AffiliateId = id });
            // A deleted affiliate cannot be read again; the failure is an UnexpectedFault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.ReadAffiliate(new ReadAffiliateRequest { AffiliateId = id }));
            // A missing Code fails validation with an error keyed "Code".
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.CreateAffiliate(new CreateAffiliateRequest { Affiliate = new Affiliate { ShopId = 1100, Name = "No code" } }));
            Assert.Contains("Code", fault.Detail.Errors.Keys);
        }

        [Fact]
        public void RefusesACodeAlreadyUsedInTheShop()
        {
            var id = Create(1102, "DUP", "First");
            var other = Create(1102, "OTHER", "Second");
            Create(1103, "SAME", "Other shop");

            Assert.Throws<FaultException<AffiliateFault>>(() => Create(1102, "DUP", "Again"));
            // Moving another affiliate onto a code already in use is refused like a duplicate
            // create.
            Assert.Throws<FaultException<AffiliateFault>>(() => service.UpdateAffiliate(new UpdateAffiliateRequest { Affiliate = new Affiliate { Id = other, ShopId = 1102, Code = "DUP", Name = "Second" } }));
            // Saving an affiliate with its own unchanged code is allowed.
            service.UpdateAffiliate(new UpdateAffiliateRequest { Affiliate = new Affiliate { Id = id, ShopId = 1102, Code = "DUP", Name = "First renamed" } });
            // SAME is used in shop 1103 only, so shop 1102 may use it too.
            Create(1102, "SAME", "Same code, other shop");
        }

        [Fact]
        public void SearchesAShopsAffiliatesByCodeOrName()
        {
            Create(1104, "ZX-1", "Beta");
            Create(1104, "Q1", "Gamma zx");
            Create(1104, "Q2", "Delta");
            Create(1105, "ZX-2", "Elsewhere");

            // "zx" finds the code ZX-1 and the name "Gamma zx", so matching covers both fields and
            // ignores case. The ZX-2 affiliate in shop 1105 is left out.
            var found = service.ReadAffiliatesBySearchTerm(new ReadAffiliateBySearchTermRequest { ShopId = 1104, SearchTerm = "zx" }).Affiliates;
            // The assert compares sequences, so the order Beta, then Gamma zx, is checked too.
            Assert.Equal(new[] { "Beta", "Gamma zx" }, found.Select(a => a.Name));
        }
    }
}
