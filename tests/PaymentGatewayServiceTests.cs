/*
 * Tests creating, reading, renaming, deleting and looking up a shop's payment gateways by name,
 * and the rule that a shop cannot lose its last active gateway. Create, Read and Update wrap the
 * request objects. Update reads the stored gateway first, so only the status changes when it is
 * saved back.
 */
using System.ServiceModel;
using Telravex.Acs.Dto.PaymentGateways;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.PaymentGateways;
using Telravex.Acs.Services.Messages.Payments;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class PaymentGatewayServiceTests
    {
        private readonly PaymentGatewayService service = new PaymentGatewayService();

        private long Create(long shopId, string name, GatewayStatus status)
        {
            return service.CreatePaymentGateway(new CreatePaymentGatewayRequest { ShopId = shopId, Name = name, Status = status, Login = "login" }).Id;
        }

        private PaymentGateway Read(long id)
        {
            return service.GetPaymentGateway(new GetPaymentGatewayRequest { Id = id }).PaymentGateway;
        }

        private void Update(long id, GatewayStatus status)
        {
            var gateway = Read(id);
            gateway.Status = status;
            service.UpdatePaymentGateway(new UpdatePaymentGatewayRequest { PaymentGateway = gateway });
        }

        [Fact]
        public void MaintainsAShopsGateways()
        {
            // One active and one inactive gateway in shop 1360; Create always sets the login to
            // "login".
            var id = Create(1360, "Authorize.Net", GatewayStatus.Active);
            var other = Create(1360, "PayPal", GatewayStatus.Inactive);
            var gateway = Read(id);
            Assert.Equal(("Authorize.Net", GatewayStatus.Active, "login"), (gateway.Name, gateway.Status, gateway.Login));

            gateway.Name = "AuthNet";
            service.UpdatePaymentGateway(new UpdatePaymentGatewayRequest { PaymentGateway = gateway });
            // Name lookup is scoped by shop, so the same name under shop 1361 gives a null gateway
            // rather than a fault.
            Assert.Equal(id, service.GetPaymentGatewayByName(new GetPaymentGatewayByNameRequest { ShopId = 1360, Name = "AuthNet" }).PaymentGateway.Id);
            Assert.Null(service.GetPaymentGatewayByName(new GetPaymentGatewayByNameRequest { ShopId = 1361, Name = "AuthNet" }).PaymentGateway);

            service.DeletePaymentGateway(new DeletePaymentGatewayRequest { Id = other });
            // Reading a deleted gateway returns null rather than faulting.
            Assert.Null(Read(other));
            // A request with no name is rejected by validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreatePaymentGateway(new CreatePaymentGatewayRequest { ShopId = 1360 }));
        }

        [Fact]
        public void RefusesToSwitchOffAShopsLastActiveGateway()
        {
            var first = Create(1362, "First", GatewayStatus.Active);
            var second = Create(1362, "Second", GatewayStatus.Inactive);

            // First is the only active gateway in shop 1362, so deactivating it faults with
            // PaymentGatewayShouldBeActive and the stored status stays Active.
            var fault = Assert.Throws<FaultException<PaymentsFault>>(() => Update(first, GatewayStatus.Inactive));
            Assert.Equal(PaymentsFault.FaultDetail.PaymentGatewayShouldBeActive, fault.Detail.Detail);
            Assert.Equal(GatewayStatus.Active, Read(first).Status);

            // Once second is active, first is no longer the last active gateway and can be
            // switched off, so these two calls must run in this order.
            Update(second, GatewayStatus.Active);
            Update(first, GatewayStatus.Inactive);
            Assert.Equal((GatewayStatus.Inactive, GatewayStatus.Active), (Read(first).Status, Read(second).Status));
        }
    }
}
