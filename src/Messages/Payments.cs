namespace Telravex.Acs.Services.Messages.Payments
{
    public class PaymentsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AtleastOneGatewayRequiredActive, GiftCardNotFound, PaymentGatewayShouldBeActive }
    }
}
