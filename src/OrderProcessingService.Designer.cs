namespace Telravex.Acs.Services
{
    partial class OrderProcessingService
    {
        #region Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind6 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind7 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.CodeCondition codecondition1 = new System.Workflow.Activities.CodeCondition();
            System.Workflow.Activities.CodeCondition codecondition2 = new System.Workflow.Activities.CodeCondition();
            System.Workflow.Activities.CodeCondition codecondition3 = new System.Workflow.Activities.CodeCondition();
            System.Workflow.ComponentModel.ActivityBind activitybind8 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind9 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind10 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding1 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            System.Workflow.ComponentModel.ActivityBind activitybind11 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding2 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            System.Workflow.ComponentModel.ActivityBind activitybind12 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding3 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            System.Workflow.Activities.TypedOperationInfo typedoperationinfo1 = new System.Workflow.Activities.TypedOperationInfo();
            System.Workflow.Activities.WorkflowServiceAttributes workflowserviceattributes1 = new System.Workflow.Activities.WorkflowServiceAttributes();
            this.sendProblemEmail = new Telravex.Workflow.Activities.SendEmailActivity();
            this.sendApprovedEmail = new Telravex.Workflow.Activities.SendEmailActivity();
            this.updateGiftRegistryActivity = new Telravex.Workflow.Activities.UpdateGiftRegistryActivity();
            this.updatePaymentStatus = new System.Workflow.Activities.CodeActivity();
            this.submitPayment = new System.Workflow.Activities.CodeActivity();
            this.paymentsDenied = new System.Workflow.Activities.IfElseBranchActivity();
            this.paymentsApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.OrderNotApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.OrderApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.paymentProcess = new System.Workflow.Activities.SequenceActivity();
            this.arePaymentsApproved = new System.Workflow.Activities.IfElseActivity();
            this.IsOrderApproved = new System.Workflow.Activities.IfElseActivity();
            this.updateOrderStatus = new System.Workflow.Activities.CodeActivity();
            this.whilePaymentsRemain = new System.Workflow.Activities.WhileActivity();
            this.storePayments = new Telravex.Workflow.Activities.StorePaymentsActivity();
            this.receiveOrderActivity = new System.Workflow.Activities.ReceiveActivity();
            // 
            // sendProblemEmail
            // 
            activitybind1.Name = "OrderProcessingService";
            activitybind1.Path = "Request.PaymentErrorEmailTemplate";
            this.sendProblemEmail.Name = "sendProblemEmail";
            activitybind2.Name = "OrderProcessingService";
            activitybind2.Path = "Request.ShopId";
            activitybind3.Name = "OrderProcessingService";
            activitybind3.Path = "Request.EmailTemplateTokenValues";
            this.sendProblemEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.EmailTemplateProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            this.sendProblemEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.ShopIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            this.sendProblemEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.TokenValuesProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            // 
            // sendApprovedEmail
            // 
            activitybind4.Name = "OrderProcessingService";
            activitybind4.Path = "Request.PaymentSuccessEmailTemplate";
            this.sendApprovedEmail.Name = "sendApprovedEmail";
            activitybind5.Name = "OrderProcessingService";
            activitybind5.Path = "Request.ShopId";
            activitybind6.Name = "OrderProcessingService";
            activitybind6.Path = "Request.EmailTemplateTokenValues";
            this.sendApprovedEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.EmailTemplateProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind4)));
            this.sendApprovedEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.ShopIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind5)));
            this.sendApprovedEmail.SetBinding(Telravex.Workflow.Activities.SendEmailActivity.TokenValuesProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind6)));
            // 
            // updateGiftRegistryActivity
            // 
            this.updateGiftRegistryActivity.Name = "updateGiftRegistryActivity";
            activitybind7.Name = "OrderProcessingService";
            activitybind7.Path = "Request.OrderId";
            this.updateGiftRegistryActivity.SetBinding(System.Workflow.ComponentModel.DependencyProperty.FromName("OrderId", typeof(Telravex.Workflow.Activities.UpdateGiftRegistryActivity)), ((System.Workflow.ComponentModel.ActivityBind)(activitybind7)));
            // 
            // updatePaymentStatus
            // 
            this.updatePaymentStatus.Name = "updatePaymentStatus";
            this.updatePaymentStatus.ExecuteCode += new System.EventHandler(this.UpdatePaymentStatus_ExecuteCode);
            // 
            // submitPayment
            // 
            this.submitPayment.Name = "submitPayment";
            this.submitPayment.ExecuteCode += new System.EventHandler(this.SubmitPayment_ExecuteCode);
            // 
            // paymentsDenied
            // 
            this.paymentsDenied.Activities.Add(this.sendProblemEmail);
            this.paymentsDenied.Name = "paymentsDenied";
            // 
            // paymentsApproved
            // 
            this.paymentsApproved.Activities.Add(this.sendApprovedEmail);
            codecondition1.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.ArePaymentsApproved_CodeCondition);
            this.paymentsApproved.Condition = codecondition1;
            this.paymentsApproved.Name = "paymentsApproved";
            // 
            // OrderNotApproved
            // 
            this.OrderNotApproved.Name = "OrderNotApproved";
            // 
            // OrderApproved
            // 
            this.OrderApproved.Activities.Add(this.updateGiftRegistryActivity);
            codecondition2.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.IsOrderApproved_CodeCondition);
            this.OrderApproved.Condition = codecondition2;
            this.OrderApproved.Name = "OrderApproved";
            // 
            // paymentProcess
            // 
            this.paymentProcess.Activities.Add(this.submitPayment);
            this.paymentProcess.Activities.Add(this.updatePaymentStatus);
            this.paymentProcess.Name = "paymentProcess";
            // 
            // arePaymentsApproved
            // 
            this.arePaymentsApproved.Activities.Add(this.paymentsApproved);
            this.arePaymentsApproved.Activities.Add(this.paymentsDenied);
            this.arePaymentsApproved.Name = "arePaymentsApproved";
            // 
            // IsOrderApproved
            // 
            this.IsOrderApproved.Activities.Add(this.OrderApproved);
            this.IsOrderApproved.Activities.Add(this.OrderNotApproved);
            this.IsOrderApproved.Name = "IsOrderApproved";
            // 
            // updateOrderStatus
            // 
            this.updateOrderStatus.Name = "updateOrderStatus";
            this.updateOrderStatus.ExecuteCode += new System.EventHandler(this.UpdateOrderStatus_ExecuteCode);
            // 
            // whilePaymentsRemain
            // 
            this.whilePaymentsRemain.Activities.Add(this.paymentProcess);
            codecondition3.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.WhilePaymentsRemain_CodeCondition);
            this.whilePaymentsRemain.Condition = codecondition3;
            this.whilePaymentsRemain.Name = "whilePaymentsRemain";
            // 
            // storePayments
            // 
            this.storePayments.Name = "storePayments";
            activitybind8.Name = "OrderProcessingService";
            activitybind8.Path = "Request.OrderId";
            activitybind9.Name = "OrderProcessingService";
            activitybind9.Path = "Request.Payments";
            this.storePayments.SetBinding(System.Workflow.ComponentModel.DependencyProperty.FromName("OrderId", typeof(Telravex.Workflow.Activities.StorePaymentsActivity)), ((System.Workflow.ComponentModel.ActivityBind)(activitybind8)));
            this.storePayments.SetBinding(System.Workflow.ComponentModel.DependencyProperty.FromName("Payments", typeof(Telravex.Workflow.Activities.StorePaymentsActivity)), ((System.Workflow.ComponentModel.ActivityBind)(activitybind9)));
            // 
            // receiveOrderActivity
            // 
            this.receiveOrderActivity.Activities.Add(this.storePayments);
            this.receiveOrderActivity.Activities.Add(this.whilePaymentsRemain);
            this.receiveOrderActivity.Activities.Add(this.updateOrderStatus);
            this.receiveOrderActivity.Activities.Add(this.IsOrderApproved);
            this.receiveOrderActivity.Activities.Add(this.arePaymentsApproved);
            this.receiveOrderActivity.CanCreateInstance = true;
            this.receiveOrderActivity.Name = "receiveOrderActivity";
            activitybind10.Name = "OrderProcessingService";
            activitybind10.Path = "OrderId";
            workflowparameterbinding1.ParameterName = "orderId";
            workflowparameterbinding1.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind10)));
            activitybind11.Name = "OrderProcessingService";
            activitybind11.Path = "Request";
            workflowparameterbinding2.ParameterName = "request";
            workflowparameterbinding2.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind11)));
            activitybind12.Name = "OrderProcessingService";
            activitybind12.Path = "Response";
            workflowparameterbinding3.ParameterName = "(ReturnValue)";
            workflowparameterbinding3.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind12)));
            this.receiveOrderActivity.ParameterBindings.Add(workflowparameterbinding1);
            this.receiveOrderActivity.ParameterBindings.Add(workflowparameterbinding2);
            this.receiveOrderActivity.ParameterBindings.Add(workflowparameterbinding3);
            typedoperationinfo1.ContractType = typeof(Telravex.Acs.Services.IOrderProcessingService);
            typedoperationinfo1.Name = "SubmitOrder";
            this.receiveOrderActivity.ServiceOperationInfo = typedoperationinfo1;
            // 
            // OrderProcessingService
            // 
            this.Activities.Add(this.receiveOrderActivity);
            this.Name = "OrderProcessingService";
            workflowserviceattributes1.ConfigurationName = "Workflow1";
            workflowserviceattributes1.Name = "Workflow1";
            this.SetValue(System.Workflow.Activities.ReceiveActivity.WorkflowServiceAttributesProperty, workflowserviceattributes1);
            this.CanModifyActivities = false;
        }

        #endregion

        private Telravex.Workflow.Activities.SendEmailActivity sendProblemEmail;
        private Telravex.Workflow.Activities.SendEmailActivity sendApprovedEmail;
        private Telravex.Workflow.Activities.UpdateGiftRegistryActivity updateGiftRegistryActivity;
        private System.Workflow.Activities.CodeActivity updatePaymentStatus;
        private System.Workflow.Activities.CodeActivity submitPayment;
        private System.Workflow.Activities.IfElseBranchActivity paymentsDenied;
        private System.Workflow.Activities.IfElseBranchActivity paymentsApproved;
        private System.Workflow.Activities.IfElseBranchActivity OrderNotApproved;
        private System.Workflow.Activities.IfElseBranchActivity OrderApproved;
        private System.Workflow.Activities.SequenceActivity paymentProcess;
        private System.Workflow.Activities.IfElseActivity arePaymentsApproved;
        private System.Workflow.Activities.IfElseActivity IsOrderApproved;
        private System.Workflow.Activities.CodeActivity updateOrderStatus;
        private System.Workflow.Activities.WhileActivity whilePaymentsRemain;
        private Telravex.Workflow.Activities.StorePaymentsActivity storePayments;
        private System.Workflow.Activities.ReceiveActivity receiveOrderActivity;
    }
}
