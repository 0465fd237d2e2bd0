/*
 * Finds a shop's active payment gateway, and uses extension methods to map between request
 * messages, the gateway DTO and the stored PaymentGateway row.
 */
namespace Telravex.Acs.Services
{
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.PaymentGateways;
    using Telravex.PaymentGateways;
    using GatewayDto = Telravex.Acs.Dto.PaymentGateways.PaymentGateway;

    public static class PaymentGatewaysLogic
    {
        public static Gateway GetActiveGateway(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The status is matched by the name "Active" through the status table; with
                // several active gateways the lowest id wins, and with none the result is null.
                return (from p in db.PaymentGateways
                        join gs in db.GatewayStatus on p.StatusId equals gs.GatewayStatusId
                        where gs.Name == "Active" && p.ShopId == shopId
                        orderby p.PaymentGatewayId
                        select new Gateway { GatewayId = p.PaymentGatewayId, Login = p.Login, TransactionKey = p.TransactionKey }).FirstOrDefault();
            }
        }

        public static PaymentGateway CreateDalPaymentGateway(this CreatePaymentGatewayRequest request, GatewayStatus gatewayStatus)
        {
            // No id is set, so the result is a new row, and the status comes from the
            // gatewayStatus argument.
            return new PaymentGateway { ShopId = request.ShopId, Name = request.Name, StatusId = gatewayStatus.GatewayStatusId, Login = request.Login, TransactionKey = request.TransactionKey };
        }

        public static PaymentGateway CreateDalPaymentGateway(this GatewayDto gateway, GatewayStatus gatewayStatus)
        {
            // Carries the DTO's id so the row stands for an existing gateway, and the status comes
            // from the argument rather than from the DTO's Status.
            return new PaymentGateway { PaymentGatewayId = gateway.Id, ShopId = gateway.ShopId, Name = gateway.Name, StatusId = gatewayStatus.GatewayStatusId, Login = gateway.Login, TransactionKey = gateway.TransactionKey };
        }

        public static GatewayDto CreatePaymentGateway(this PaymentGateway gateway)
        {
            // A null row maps to null; the cast to the DTO enum requires its numeric values to
            // equal the stored status ids.
            return gateway == null ? null : new GatewayDto { Id = gateway.PaymentGatewayId, ShopId = gateway.ShopId, Name = gateway.Name, Status = (Dto.PaymentGateways.GatewayStatus)gateway.StatusId, Login = gateway.Login, TransactionKey = gateway.TransactionKey };
        }
    }
}
