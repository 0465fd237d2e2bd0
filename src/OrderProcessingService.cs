/*
 * Runs the SubmitOrder service operation as a sequential workflow. The receive activity binds the
 * incoming order id and request to OrderId and Request and returns Response. It stores the
 * request's payments, then loops over them, charging each through the shop's active gateway and
 * recording the outcome. After the loop it sets the order's status, updates the gift registry for
 * an approved order, and sends an email template chosen by the approval result. The step handlers
 * share state through the instance fields: _paymentsSubmitted indexes the current payment, and
 * _paymentApproved and _orderApproved carry results into later decisions.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Logic;
using Telravex.Acs.Services.Messages.OrderProcessing;
using Telravex.Exceptions;
using Telravex.Extensions;
using Telravex.Logging;
using Telravex.Workflow.Activities;
using PaymentDto = Telravex.Acs.Dto.OrderProcessing.Payment;
using CreditCardPaymentDto = Telravex.Acs.Dto.OrderProcessing.CreditCardPayment;
using BankPaymentDto = Telravex.Acs.Dto.OrderProcessing.BankPayment;
using Telravex.PaymentGateways;

namespace Telravex.Acs.Services
{
    public sealed partial class OrderProcessingService : SequentialWorkflowActivity
    {
        private Order _order;                   
        /// <summary>
        /// Starts true and is only ever ANDed with each payment result, so one declined payment
        /// (say the second of three) makes it false for the rest of the run; with no payments it
        /// stays true.
        /// </summary>
        private bool _orderApproved = true;
        private bool _paymentApproved = true;
        /// <summary>
        /// Index of the payment being processed; SubmitPayment and UpdatePaymentStatus both read it
        /// and only UpdatePaymentStatus advances it, so both steps of one loop pass address the
        /// same payment.
        /// </summary>
        private int _paymentsSubmitted = 0;
        /// <summary>
        /// These four ids are filled from status names by the Load methods; a name that is not
        /// found leaves its id at zero.
        /// </summary>
        private long _paymentCompletedStatusId;
        private long _paymentFailedStatusId;
        private long _orderCompleteStatusId;
        private long _orderRejectedStatusId;

        public OrderProcessingService()
	    {
		    // The activity tree is built before the status lookups, which query the logic layer
		    // for every new instance.
		    InitializeComponent();
            LoadPaymentStatusIds();
            LoadOrderStatusIds();
	    }
        public string MailTo { get; set; }
        public string MailFrom { get; set; }
        public string MailCC { get; set; }
        public string MailBody { get; set; }
        public string MailSubject { get; set; }
        public string SmtpAddress { get; set; }
        public string SmtpUserName { get; set; }
        public string SmtpPassword { get; set; }
        public bool IsAuthenticatedSmtp { get; set; }
        public string Error { get; set; }
        public long OrderId { get; set; }
        /// <summary>
        /// Filled from the SubmitOrder request parameter by the receive activity; Response is what
        /// the operation returns.
        /// </summary>
        public SubmitOrderRequest Request;
        public SubmitOrderResponse Response = new SubmitOrderResponse();
        
        /// <summary>
        /// Continues while unprocessed payments remain: with 2 payments the loop runs for index 0
        /// and 1, then 2 &gt; 2 ends it. A missing request or empty payment list is logged and ends
        /// the loop at once.
        /// </summary>
        private void WhilePaymentsRemain_CodeCondition(object sender, ConditionalEventArgs e)
        {
            if (Request == null || Request.Payments == null || Request.Payments.Count == 0)
            {
                EventLogger.LogEvent("Payments have not been set");
                e.Result = false;
                return;
            }

            e.Result = Request.Payments.Count > this._paymentsSubmitted;
        }
        /// <summary>
        /// Only credit card and bank payments are sent to the gateway as an authorize-and-capture;
        /// other payment types keep _paymentApproved true and write no records here.
        /// </summary>
        private void SubmitPayment_ExecuteCode(object sender, EventArgs e)
        {
            try
            {
                string authorizationCode=string.Empty;
                string transactionId=string.Empty;
                var commerceDal = new TelravexCommerceServerDataContext();
                var payment = this.Request.Payments[this._paymentsSubmitted];
                var gateway = PaymentGatewaysLogic.GetActiveGateway(this.Request.ShopId);
                this._paymentApproved = true;

                if (payment.GetType() == typeof(CreditCardPaymentDto) ||
                    payment.GetType() == typeof(BankPaymentDto))
                {
                    // A shop without an active gateway counts as a declined payment.
                    this._paymentApproved = gateway != null && gateway.ProcessPayment(payment, this.Request.OrderId, PaymentProcessingLogic.GetCurrency(this.Request.OrderId), "AUTH_CAPTURE");
                    authorizationCode = gateway?.AuthorizationCode;
                    transactionId = payment.TransactionId;
                }
                if (typeof(CreditCardPaymentDto) == payment.GetType())
                {
                    // The gateway's authorization code and the payment's transaction id are copied
                    // to the record for its payment type.
                    var creditCardPayment = commerceDal.CreditCardPaymentReadById(payment.Id).SingleRecord();
                    creditCardPayment.AuthorizationCode = authorizationCode;
                    creditCardPayment.TransactionId = transactionId; 
                    commerceDal.SubmitChanges();
                }
                else if (typeof(BankPaymentDto) == payment.GetType())
                {
                    var bankPayment = commerceDal.BankPaymentReadByPaymentId(payment.Id).SingleRecord();
                    bankPayment.AuthorizationCode = authorizationCode;
                    bankPayment.TransactionId = transactionId;
                    commerceDal.SubmitChanges();
                   
                }


                // The gateway id and any gateway error text, appended after a space, are saved on
                // the general payment record.
                if (gateway != null)
                {
                    if (payment.GetType() == typeof(CreditCardPaymentDto) ||
                        payment.GetType() == typeof(BankPaymentDto))
                    {
                        Payment pay = commerceDal.Payments.SingleRecord(pm => pm.PaymentId == payment.Id);
                        pay.GatewayId = gateway.GatewayId;
                        pay.Comments = String.Format("{0} {1}", pay.Comments, gateway.Error);
                        commerceDal.SubmitChanges();
                    }
                }
                this._orderApproved = this._orderApproved && this._paymentApproved;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Logged and rethrown, so the failure reaches the workflow runtime instead of the
                // workflow moving on to the next step.
                throw;
            }
        }
        private void UpdatePaymentStatus_ExecuteCode(object sender, EventArgs e)
        {
            try
            {
                var commerceDal = new TelravexCommerceServerDataContext();
                // Re-reads the same payment SubmitPayment handled, and advances the index only
                // after its status is saved.
                var payment = commerceDal.PaymentReadById(this.Request.Payments[this._paymentsSubmitted].Id).SingleRecord();
                payment.StatusId = this._paymentApproved ? this._paymentCompletedStatusId : this._paymentFailedStatusId;
                commerceDal.SubmitChanges();
                _paymentsSubmitted++;
            }
            catch(Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw;
            }
        }
        /// <summary>
        /// Runs once after the loop: an approved order gets the id of the status named New, any
        /// other order the Rejected id.
        /// </summary>
        private void UpdateOrderStatus_ExecuteCode(object sender, EventArgs e)
        {
            try
            {
                var commerceDal = new TelravexCommerceServerDataContext();
                this._order = commerceDal.OrderReadById(this.Request.OrderId).SingleRecord();
                this._order.OrderStatusId = this._orderApproved ? this._orderCompleteStatusId : this._orderRejectedStatusId;
                commerceDal.SubmitChanges();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw;
            }
        }
        /// <summary>
        /// Chooses the approved email branch when every payment succeeded, otherwise the problem
        /// email branch; the warehouse email is triggered during this check, before the approved
        /// email activity runs.
        /// </summary>
        private void ArePaymentsApproved_CodeCondition(object sender, ConditionalEventArgs e)
        {
            if (this._orderApproved)
            {
                this.SendWarehouseEmail(this.Request.ShopId);
            }
            e.Result = this._orderApproved;
        }
        /// <summary>
        /// Result is set only for an approved order, choosing the OrderApproved branch and its gift
        /// registry update; OrderNotApproved holds no activities.
        /// </summary>
        private void IsOrderApproved_CodeCondition(object sender, ConditionalEventArgs e)
        {
            if (this._orderApproved)
                e.Result = this._orderApproved;
        }
        private void LoadPaymentStatusIds()
        {
            List<PaymentStatus> statuses = PaymentsLogic.GetPaymentStatuses();
            foreach (var status in statuses)
            {
                if ("Completed" == status.StatusName)
                    this._paymentCompletedStatusId = status.PaymentStatusId;
                else if ("Failed" == status.StatusName)
                    this._paymentFailedStatusId = status.PaymentStatusId;
            }
        }
        private void LoadOrderStatusIds()
        {
            // Only the visible order statuses are searched.
            List<OrderStatus> statuses = OrdersLogic.GetVisibleOrderStatuses();
            foreach (var status in statuses)
            {
                if ("New" == status.StatusName)
                    this._orderCompleteStatusId = status.OrderStatusId;
                else if ("Rejected" == status.StatusName)
                    this._orderRejectedStatusId = status.OrderStatusId;
            }
        }
        private void SendWarehouseEmail(long shopId)
        {
        }
    }
}
