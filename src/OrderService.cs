/*
 * Order operations are exposed as service methods, most of which hand the request to OrdersLogic
 * and return or wrap its result. GetOrders, GetOrdersBySearch and
 * UpdateDigitalDownloadAvialableLimit instead create a TelravexCommerceServerDataContext
 * themselves and read or change rows through its methods. Each method logs a caught exception with
 * EventLogger and rethrows it as a service fault. Validation failures and missing shopping carts
 * get their own faults where caught, the two order-listing methods pass a FaultException through
 * unchanged, and anything else becomes the generic unexpected fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Orders;
using Telravex.Acs.Services.Messages.Orders;
using Telravex.Exceptions;
using Telravex.Extensions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
	public class OrderService : IOrderService
	{
		/// <summary>
		/// Validates the order, creates it through OrdersLogic and returns the new order id. A
		/// ShoppingCartNotFoundException from the logic layer maps to the ShoppingCartNotFound
		/// orders fault.
		/// </summary>
		public CreateOrderResponse CreateOrder(CreateOrderRequest request)
		{
			try
			{
				request.ValidateRequest("CreateOrder");
				CreateOrderResponse response = new CreateOrderResponse
				{
				    OrderId = OrdersLogic.CreateOrder(request.Order)
				};
				return response;
			}
			catch (ValidationException v)
			{
				EventLogger.LogEvent(v);
				throw Faults.FaultsAssembler.MakeValidationFaultException(v);
			}
			catch (ShoppingCartNotFoundException scnfe)
			{
				EventLogger.LogEvent(scnfe);
				throw Faults.FaultsAssembler.MakeOrdersFaultException(
					OrdersFault.FaultDetail.ShoppingCartNotFound);
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		/// <summary>
		/// Passes only the order id, notes and status to OrdersLogic.UpdateOrder and returns the id
		/// it reports, using the same fault mapping as CreateOrder.
		/// </summary>
		public UpdateOrderResponse UpdateOrder(UpdateOrderRequest request)
		{
			try
			{
				request.ValidateRequest("UpdateOrder");
				var response =  new UpdateOrderResponse{OrderId = OrdersLogic.UpdateOrder(request.OrderId, request.Notes, request.OrderStatus)};
				return response;
			}
			catch (ValidationException v)
			{
				EventLogger.LogEvent(v);
				throw Faults.FaultsAssembler.MakeValidationFaultException(v);
			}
			catch (ShoppingCartNotFoundException scnfe)
			{
				EventLogger.LogEvent(scnfe);
				throw Faults.FaultsAssembler.MakeOrdersFaultException(
					OrdersFault.FaultDetail.ShoppingCartNotFound);
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

        /// <summary>
        /// Builds one OrderSummary for each order that OrderReadByCustomerId returns for the
        /// customer and shop. Each summary makes a further OrdersLogic.GetOrderTotal call, so the
        /// work grows with the number of orders.
        /// </summary>
        public GetOrdersResponse GetOrders(GetOrdersRequest request)
        {
            try
            {
                request.ValidateRequest("Orders");
                TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
                var orders = db.OrderReadByCustomerId(request.CustomerId, request.ShopId); 
                var orderSummaryList = new List<OrderSummary>();
                // Currency ids map to codes through a fixed chain: 1 gives USD, 2 INR, 3 MYR and 4
                // EUR, and any other id, such as 5, gives an empty string. The date is the first
                // payment's generic-payment OrderDate when that generic payment exists and its
                // converted date is not DateTime.MinValue; otherwise it is the selected list's
                // DateCreated.
                orderSummaryList.AddRange(orders.Select(item => 
					new OrderSummary
													{
														Id = item.OrderId,
														ExternalId = item.ExternalId,
														OrderAmount = OrdersLogic.GetOrderTotal(item.OrderId),

														OrderCurrency = item.CurrencyId == 1 ? "USD" : item.CurrencyId == 2
																										? "INR" : item.CurrencyId == 3
																													? "MYR" : item.CurrencyId == 4 ? "EUR" : "",
                                                        OrderDate = item.Payments[0].GenericPayment != null ? (item.Payments[0].GenericPayment.OrderDate.AsDateTime() != DateTime.MinValue ? item.Payments[0].GenericPayment.OrderDate.AsDateTime() : item.SelectedList.DateCreated.AsDateTime()) : item.SelectedList.DateCreated.AsDateTime(),
														OrderStatus = item.OrderStatus.StatusName,
														CustomerId = request.CustomerId
													}));
                GetOrdersResponse response = new GetOrdersResponse
                {
                    Orders = orderSummaryList
                };
                return response;
            }
            catch (ValidationException v)
            {
                EventLogger.LogEvent(v);
                throw Faults.FaultsAssembler.MakeValidationFaultException(v);
            }
            catch (FaultException f)
            {
                EventLogger.LogEvent(f);
                // A FaultException is logged and rethrown as is, so it keeps its own detail
                // instead of becoming the unexpected fault.
                throw;
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


		/// <summary>
		/// Passes the search, sort and paging fields to OrderReadBySearch, then returns the
		/// summaries along with the total row count the call reports.
		/// </summary>
		public GetOrdersBySearchResponse GetOrdersBySearch(GetOrdersBySearchRequest request)
		{
			try
			{
				var db = new TelravexCommerceServerDataContext();
                // OrderReadBySearch fills rowCount through the ref argument, and GetValueOrDefault
                // below turns a null count into a total of 0.
                int? rowCount = 0;
				var orders = db.OrderReadBySearch(request.OrderNumber.MakeNullIfZero(), request.ShopId, request.BillingLastName, request.EmailAddress, request.TrackingNumber, request.OrderStatusName,
					request.ProductName, request.DateFrom.MakeNullIfMinValue(), request.DateTo.MakeNullIfMinValue(), request.SortBy, request.SortOrder, request.PageNumber, request.RowsPerPage, ref rowCount);
				var orderSummaryList = new List<OrderSummary>();
				foreach (var item in orders)
				{
					// Here the currency code comes from a Currency_ReadById lookup for each order,
					// so each row costs a currency query plus an order-total call.
					var currency = db.Currency_ReadById(item.CurrencyId).SingleRecord();
					// The date is always the selected list's DateCreated here, and a null
					// CustomerId on the selected list becomes 0 through GetValueOrDefault.
					orderSummaryList.Add(new OrderSummary
													{
														Id = item.OrderId,
														ExternalId = item.ExternalId,
														OrderAmount = OrdersLogic.GetOrderTotal(item.OrderId),
														OrderCurrency = currency.Code,
														OrderDate = item.SelectedList.DateCreated,
														OrderStatus = item.OrderStatus.StatusName,
														CustomerId = item.SelectedList.CustomerId.GetValueOrDefault(),
														CustomerName = OrdersLogic.GetOrderCustomerName(item)
													});
				}
				var response = new GetOrdersBySearchResponse
								   {
									   Orders = orderSummaryList,
									   TotalRowCount = rowCount.GetValueOrDefault()
								   };
				return response;
			}
			catch (FaultException f)
			{
				EventLogger.LogEvent(f);
				throw;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		/// <summary>
		/// Reads the order detail, lowers AvailableDownloads by one and submits through the same
		/// data context, which has to be the one that read the row so that SubmitChanges sees the
		/// change. An unknown detail id changes nothing and still returns an empty response.
		/// </summary>
		public UpdateDigitalDownloadAvialableLimitResponse UpdateDigitalDownloadAvialableLimit(UpdateDigitalDownloadAvialableLimitRequest request)
		{
			try
			{
				TelravexCommerceServerDataContext db = new TelravexCommerceServerDataContext();
				var item = db.OrderDetailReadById(request.OrderDetailId).SingleRecord();
				if (item != null)
				{
				    item.AvailableDownloads -= 1;
					db.SubmitChanges();
				}
				return new UpdateDigitalDownloadAvialableLimitResponse();
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		/// <summary>
		/// Returns the stats object from OrdersLogic.GetTodaysShopStats directly as the response.
		/// </summary>
		public GetTodaysOrderStatsResponse GetTodaysOrderStats(GetTodaysOrderStatsRequest request)
		{
			try
			{
				var response = OrdersLogic.GetTodaysShopStats(request.ShopId);
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		/// <summary>
		/// This method and the ones after it pass the request straight to OrdersLogic and return or
		/// wrap its result, adding only the unexpected-fault mapping.
		/// </summary>
		public SendOrderEmailResponse SendOrderEmail(SendOrderEmailRequest request)
		{
			try
			{
				var response = OrdersLogic.SendOrderEmail(request);
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		public EmailWarehouseAboutOrderResponse EmailWarehouseAboutOrder(EmailWarehouseAboutOrderRequest request)
		{
			try
			{
				var response = OrdersLogic.SendWarehouseEmail(request);
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}
		public GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request)
		{
			try
			{
				var response = new GetOrderDetailsResponse
								   {
									   OrderDetail = OrdersLogic.GetOrderDetail(request.OrderId, request.Language)
								   };
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}
		/// <summary>
		/// Takes the same request and returns the same response type as GetOrderDetails, but the
		/// detail comes from OrdersLogic.GetOrderDetailAdmin.
		/// </summary>
		public GetOrderDetailsResponse GetOrderDetailsAdmin(GetOrderDetailsRequest request)
		{
			try
			{
				var response = new GetOrderDetailsResponse
								   {
									   OrderDetail = OrdersLogic.GetOrderDetailAdmin(request.OrderId, request.Language)
								   };
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		public GetOrderLineItemsResponse GetOrderLineItems(GetOrderLineItemsRequest request)
		{
			try
			{
				var response = new GetOrderLineItemsResponse()
				{
					OrderLineItems = OrdersLogic.GetOrderLineItems(request.OrderId, request.Language)
				};
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

        public GetOrderByIdAndEmailResponse GetOrderByIdAndEmail(GetOrderByIdAndEmailRequest request)
		{
			try
			{
				var response = OrdersLogic.GetOrderDetailByEmail(request);
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
		}

		public UpdateLineItemStatusResponse UpdateLineItemStatus(UpdateLineItemStatusRequest request)
		{
			try
			{
				var response = OrdersLogic.UpdateLineItemStatus(request);
				return response;
			}
			catch (Exception e)
			{
				EventLogger.LogEvent(e);
				throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
			}
        }

        /// <summary>
        /// Returns nothing, so callers learn of a failure only through the unexpected fault. The
        /// request's order id goes to ProcessCustomerProfile together with the order's billing
        /// info, customer id and shop id.
        /// </summary>
        public void ProcessOrder(ProcessOrderRequest request)
        {
            try
            {
                OrdersLogic.ProcessCustomerProfile(request.OrderId, request.Order.BillingInfo, request.Order.CustomerId, request.Order.ShopId);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetTaxRateForOrderResponse GetTaxRateForOrder(GetTaxRateForOrderRequest request)
        {
            try
            {
                return OrdersLogic.GetTaxRateForOrder(request);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();                
            }
        }

        /// <summary>
        /// Returns the contact id that OrdersLogic reports after updating the shipment's shipping
        /// contact. UpdateBillingContact below works the same way, keyed by payment id.
        /// </summary>
        public UpdateShippingContactResponse UpdateShippingContact(UpdateShippingContactRequest request)
        {
            try
            {
                var response = new UpdateShippingContactResponse
                {
                    ContactId = OrdersLogic.UpdateShippingContact(request.Contact, request.ShipmentId)
                };
                return response;
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public UpdateBillingContactResponse UpdateBillingContact(UpdateBillingContactRequest request)
        {
            try
            {
                var response = new UpdateBillingContactResponse
                {
                    ContactId = OrdersLogic.UpdateBillingContact(request.Contact, request.PaymentId)
                };
                return response;
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw Faults.FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}
