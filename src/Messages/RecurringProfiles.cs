namespace Telravex.Acs.Services.Messages.RecurringProfiles
{
    public class RecurringProfilesFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DuplicateInitialCycleDuration, DuplicateProfile, InvalidShopCode }
    }
}
