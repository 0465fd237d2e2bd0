/*
 * Runs a shop's price tiers through create, list, rename, delete and read, checking that tier
 * names are unique within a shop but may repeat across shops. Names joins the listed tier names
 * with commas for one-line comparisons.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.PriceTier;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class PriceTierServiceTests
    {
        private readonly PriceTierService service = new PriceTierService();

        private string Names(long shopId)
        {
            return string.Join(",", service.GetAllPriceTiers(new GetAllPriceTiersRequest { ShopId = shopId }).PriceTiers.Select(t => t.Name));
        }

        [Fact]
        public void MaintainsAShopsPriceTiers()
        {
            service.CreatePriceTier(new CreatePriceTierRequest { ShopId = 800, Name = "Gold" });
            service.CreatePriceTier(new CreatePriceTierRequest { ShopId = 800, Name = "Silver" });
            // Silver again under shop 801 is allowed, because uniqueness is checked per shop.
            service.CreatePriceTier(new CreatePriceTierRequest { ShopId = 801, Name = "Silver" });
            // A tier without a name fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreatePriceTier(new CreatePriceTierRequest { ShopId = 800 }));
            Assert.Equal("Gold,Silver", Names(800));

            var silver = service.GetAllPriceTiers(new GetAllPriceTiersRequest { ShopId = 800 }).PriceTiers.Single(t => t.Name == "Silver").Id;
            service.UpdatePriceTier(new UpdatePriceTierRequest { Id = silver, Name = "Bronze" });
            Assert.Equal("Bronze", service.GetPriceTier(new GetPriceTierRequest { Id = silver }).PriceTier.Name);
            // Renaming to Gold, already used in shop 800, faults with PriceTierAlreadyExists.
            var fault = Assert.Throws<FaultException<PriceTiersFault>>(() => service.UpdatePriceTier(new UpdatePriceTierRequest { Id = silver, Name = "Gold" }));
            Assert.Equal(PriceTiersFault.FaultDetail.PriceTierAlreadyExists, fault.Detail.Detail);

            // Deleting removes only shop 800's Silver tier, and shop 801's Silver stays listed.
            service.DeletePriceTier(new DeletePriceTierRequest { Id = silver });
            Assert.Equal("Gold", Names(800));
            Assert.Equal("Silver", Names(801));
            // Reading the deleted id faults with UnexpectedFault rather than returning null.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.GetPriceTier(new GetPriceTierRequest { Id = silver }));
        }
    }
}
