/*
 * Request and reply shapes for a shop's payment gateways. Create takes flat fields and returns an
 * Id, update sends a whole PaymentGateway, delete and fetch go by Id, and a second fetch goes by
 * shop and Name.
 */
namespace Telravex.Acs.Services.Messages.PaymentGateways
{
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.PaymentGateways;

    /// <summary>
    /// Login and TransactionKey carry no attributes, so a gateway can be created without them. Name
    /// is [Required], which by default also rejects empty or whitespace-only strings.
    /// </summary>
    public class CreatePaymentGatewayRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
        public GatewayStatus Status { get; set; }
        public string Login { get; set; }
        public string TransactionKey { get; set; }
    }

    public class CreatePaymentGatewayResponse
    {
        public long Id { get; set; }
    }

    public class UpdatePaymentGatewayRequest
    {
        [Required] public PaymentGateway PaymentGateway { get; set; }
    }

    public class UpdatePaymentGatewayResponse
    {
    }

    public class DeletePaymentGatewayRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class DeletePaymentGatewayResponse
    {
    }

    public class GetPaymentGatewayRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class GetPaymentGatewayResponse
    {
        public PaymentGateway PaymentGateway { get; set; }
    }

    public class GetPaymentGatewayByNameRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class GetPaymentGatewayByNameResponse
    {
        public PaymentGateway PaymentGateway { get; set; }
    }

    public class PaymentGatewaysFault
    {
    }
}
