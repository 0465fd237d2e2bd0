/*
 * Drives the recurring profile service. It checks a shop's profiles through create, duplicate
 * checks, update, delete and listing, and how profiles are linked to a product id. Create writes a
 * profile with duration modifier 3 and reads its id back by name. Fault runs a create in shop 1500
 * that must fail and returns the fault detail. Shops 1500 and 1501 keep the two tests apart.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.RecurringProfiles;
using Xunit;
using Profile = Telravex.Acs.Dto.RecurringProfiles.RecurringProfile;

namespace Telravex.Acs.Tests
{
    public class RecurringProfileServiceTests
    {
        private readonly RecurringProfileService service = new RecurringProfileService();

        private long Create(long shopId, string name, int duration, bool active = true)
        {
            service.CreateRecurringProfile(new CreateRecurringProfileRequest { RecurringProfile = new Profile { ShopId = shopId, Name = name, InitialCycleDuration = duration, DurationModifierId = 3, IsActive = active } });
            // Looks the id up by name, so names must be unique within the shop for this to find
            // the right profile.
            return service.GetRecurringProfileByName(new GetRecurringProfileByNameRequest { ShopId = shopId, Name = name }).RecurringProfile.Id;
        }

        private RecurringProfilesFault.FaultDetail Fault(string name, int duration)
        {
            // Always uses shop 1500, which already holds Monthly and Quarterly by the time it is
            // called.
            return Assert.Throws<FaultException<RecurringProfilesFault>>(() => Create(1500, name, duration)).Detail.Detail;
        }

        [Fact]
        public void MaintainsAShopsProfiles()
        {
            var id = Create(1500, "Monthly", 1);
            Create(1500, "Quarterly", 3);
            // A profile with no Name fails validation before any duplicate check.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateRecurringProfile(new CreateRecurringProfileRequest { RecurringProfile = new Profile { ShopId = 1500, InitialCycleDuration = 6, DurationModifierId = 3 } }));
            // Reusing the name Monthly is refused even though the duration differs.
            Assert.Equal(RecurringProfilesFault.FaultDetail.DuplicateProfile, Fault("Monthly", 2));
            // A new name with the same cycle duration of 1 as Monthly is refused as a duplicate
            // duration.
            Assert.Equal(RecurringProfilesFault.FaultDetail.DuplicateInitialCycleDuration, Fault("Every month", 1));

            var profile = service.GetRecurringProfile(new GetRecurringProfileRequest { Id = id }).RecurringProfile;
            profile.Name = "Bimonthly";
            profile.InitialCycleDuration = 2;
            // Moves the profile to a duration of 2, which no other profile in the shop uses, so
            // the update is not refused as a duplicate.
            service.UpdateRecurringProfile(new UpdateRecurringProfileRequest { RecurringProfile = profile });
            Assert.Equal(2, service.GetRecurringProfile(new GetRecurringProfileRequest { Id = id }).RecurringProfile.InitialCycleDuration);
            service.DeleteRecurringProfile(new DeleteRecurringProfileRequest { Id = id });
            Assert.Equal(new[] { "Quarterly" }, service.GetRecurringProfiles(new GetAllRecurringProfilesRequest { ShopId = 1500 }).RecurringProfiles.Select(p => p.Name));
            // Modifiers come back in this fixed order of names.
            Assert.Equal(new[] { "Days", "Weeks", "Months", "Years" }, service.GetAllDurationModifiers(new GetAllDurationModifiersRequest()).DurationModifiers.Select(m => m.Name));
        }

        [Fact]
        public void PutsProfilesOnProducts()
        {
            // b is inactive, and C stays unlinked so the association list has a false entry.
            long a = Create(1501, "A", 1), b = Create(1501, "B", 2, false);
            Create(1501, "C", 3);
            // The test creates no product row for this id.
            const long product = 150100;
            service.AddProductToRecurringProfiles(new AddProductToRecurringProfilesRequest { ProductId = product, RecurringProfileIds = new List<long> { a, b } });

            // Both linked profiles come back, in the order they were created, whether active or
            // not.
            Assert.Equal(new[] { a, b }, service.GetRecurringProfilesByProductId(new GetRecurringProfilesByProductIdRequest { ProductId = product }).RecurringProfiles.Select(p => p.Id));
            // Only active profiles are listed, so b is left out.
            Assert.Equal(a, service.GetActiveRecurringProfilesByProductId(new GetActiveRecurringProfilesByProductIdRequest { ProductId = product }).RecurringProfiles.Single().Id);
            // Lists every profile in the shop, A, B and C in order, each flagged by whether it is
            // linked to the product.
            Assert.Equal(new[] { true, true, false }, service.GetAllRecurringProfilesByProductAssociation(new GetAllRecurringProfilesByProductAssociationRequest { ShopId = 1501, ProductId = product }).RecurringProfiles.Select(p => p.IsAssociated));
            service.RemoveProductFromAllProfiles(new RemoveProductFromAllProfilesRequest { ProductId = product });
            Assert.Empty(service.GetRecurringProfilesByProductId(new GetRecurringProfilesByProductIdRequest { ProductId = product }).RecurringProfiles);
        }
    }
}
