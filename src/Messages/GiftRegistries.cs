namespace Telravex.Acs.Services.Messages.GiftRegistries
{
    public class GiftRegistriesFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DuplicateItem, GiftRegistryCannotBeDeletedDueToAssociation, GiftRegistryExist, GiftRegistryItemCannotBeDeletedDueToAssociation }
    }
}
