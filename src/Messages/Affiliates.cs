namespace Telravex.Acs.Services.Messages.Affiliates
{
    public class AffiliateFault
    {
        public enum Detail { AffiliateCodeExist, AffiliateNameExist, DuplicateCode }
    }
}
