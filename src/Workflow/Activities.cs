/*
 * Workflow steps for order processing: storing an order's payments, adding ordered quantities to
 * gift registry items, and sending a templated shop email. Each activity reads its inputs from
 * registered dependency properties, which the workflow must bind before Execute runs. The two
 * database activities each open and dispose their own data context.
 */
namespace Telravex.Workflow.Activities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Workflow.ComponentModel;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto;
    using Telravex.Acs.Services;
    using Dto = Telravex.Acs.Dto.OrderProcessing;

    public class StorePaymentsActivity : Activity
    {
        public static readonly DependencyProperty OrderIdProperty = DependencyProperty.Register("OrderId", typeof(long), typeof(StorePaymentsActivity));
        public static readonly DependencyProperty PaymentsProperty = DependencyProperty.Register("Payments", typeof(List<Dto.Payment>), typeof(StorePaymentsActivity));

        protected override void Execute()
        {
            var orderId = (long)GetValue(OrderIdProperty);
            using (var db = new TelravexCommerceServerDataContext())
            {
                // First() throws if no status is named Pending, before any payment is written.
                var pending = db.PaymentStatuses.Where(s => s.StatusName == "Pending").Select(s => s.PaymentStatusId).First();
                // A null list stores nothing.
                foreach (var dto in (List<Dto.Payment>)GetValue(PaymentsProperty) ?? new List<Dto.Payment>())
                {
                    var card = dto as Dto.CreditCardPayment;
                    var bank = dto as Dto.BankPayment;
                    // A payment that is neither a card nor a bank payment gets a GenericPayment
                    // child in the same insert.
                    var payment = new Payment { OrderId = orderId, StatusId = pending, Amount = dto.Amount, GenericPayment = card == null && bank == null ? new GenericPayment() : null };
                    db.Payments.Add(payment);
                    // This first save makes the database assign PaymentId, which the card or bank
                    // row needs. Each payment is committed on its own, so a failure partway leaves
                    // the earlier ones stored.
                    db.SubmitChanges();
                    if (card != null)
                    {
                        db.CreditCardPayments.Add(new CreditCardPayment { PaymentId = payment.PaymentId, CardNumber = card.CardNumber });
                    }
                    else if (bank != null)
                    {
                        db.BankPayments.Add(new BankPayment { PaymentId = payment.PaymentId, AccountNumber = bank.AccountNumber });
                    }
                    db.SubmitChanges();
                    // Writes the new id back into the caller's DTO so later workflow steps can
                    // refer to the stored payment.
                    dto.Id = payment.PaymentId;
                }
            }
        }
    }

    public class UpdateGiftRegistryActivity : Activity
    {
        public static readonly DependencyProperty OrderIdProperty = DependencyProperty.Register("OrderId", typeof(long), typeof(UpdateGiftRegistryActivity));

        protected override void Execute()
        {
            var orderId = (long)GetValue(OrderIdProperty);
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The join keeps only order lines tied to a gift registry item.
                var bought = from d in db.OrderDetails
                             join i in db.GiftRegistryItems on d.GiftRegistryItemId equals i.GiftRegistryItemId
                             where d.OrderId == orderId
                             select new { Item = i, d.Quantity };
                foreach (var line in bought.ToList())
                {
                    // For example, 2 already purchased plus a line of 3 makes 5. Two lines for the
                    // same item both add. All changes are saved in one SubmitChanges.
                    line.Item.QuantityPurchased += line.Quantity;
                }
                db.SubmitChanges();
            }
        }
    }

    public class SendEmailActivity : Activity
    {
        public static readonly DependencyProperty EmailTemplateProperty = DependencyProperty.Register("EmailTemplate", typeof(string), typeof(SendEmailActivity));
        public static readonly DependencyProperty ShopIdProperty = DependencyProperty.Register("ShopId", typeof(long), typeof(SendEmailActivity));
        public static readonly DependencyProperty TokenValuesProperty = DependencyProperty.Register("TokenValues", typeof(List<TokenValue>), typeof(SendEmailActivity));

        protected override void Execute()
        {
            // Unlike ResetPassword, there is no fallback for a null token list: ToDictionary
            // throws on null and on repeated keys.
            EmailLogic.Send((long)GetValue(ShopIdProperty), (string)GetValue(EmailTemplateProperty), ((List<TokenValue>)GetValue(TokenValuesProperty)).ToDictionary(t => t.Key, t => t.Value));
        }
    }
}
