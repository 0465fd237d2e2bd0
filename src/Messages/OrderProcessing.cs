/*
 * Carries the order-submission call: a shop and order, the payments to apply, and success and
 * error email templates with token values to fill them. Only the two ids are range-checked, and
 * the reply is empty.
 */
namespace Telravex.Acs.Services.Messages.OrderProcessing
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto;
    using Telravex.Acs.Dto.OrderProcessing;

    public class SubmitOrderRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long OrderId { get; set; }
        public List<Payment> Payments { get; set; }
        public string PaymentSuccessEmailTemplate { get; set; }
        public string PaymentErrorEmailTemplate { get; set; }
        public List<TokenValue> EmailTemplateTokenValues { get; set; }
    }

    public class SubmitOrderResponse
    {
    }
}
