/*
 * Requests that name one contact, order or product in a shop, together with the list of ERP
 * destinations for it.
 */
namespace Telravex.Acs.Services.Messages.ERPIntegrations
{
    using System.Collections.Generic;

    /// <summary>
    /// The members take the values 0 to 3 in order, so an unset value is Crm.
    /// </summary>
    public enum ERPDestination { Crm, Navision, Gp, Ax }

    public class CreateContactRequest
    {
        public long ShopId { get; set; }
        public List<ERPDestination> ERPDestinations { get; set; }
        public long ContactId { get; set; }
    }

    public class CreateOrderRequest
    {
        public long ShopId { get; set; }
        public List<ERPDestination> ERPDestinations { get; set; }
        public long OrderId { get; set; }
    }

    public class CreateProductRequest
    {
        public long ShopId { get; set; }
        public List<ERPDestination> ERPDestinations { get; set; }
        public long ProductId { get; set; }
    }
}
