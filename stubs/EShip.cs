// Stands in for eShip, the outside shipping label and rate service (its web API at the address set as
// EShip:Url), which is not to be had here. It makes no network call: it keeps the address it is given,
// lists the services it offers and makes a shipment's label from the shipment's own data.
namespace EShip
{
    using System;
    using System.Collections.Generic;

    public class EShipLabel
    {
        public string LabelId { get; set; }
        public string TrackingNumber { get; set; }
        public string Label { get; set; }
    }

    public class EShipClient
    {
        private static readonly string[] services = { "eShip Ground", "eShip Express", "eShip Overnight" };

        public EShipClient(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

        public List<string> GetServices()
        {
            return new List<string>(services);
        }

        public EShipLabel CreateLabel(string serviceName, long orderId, long shipmentId, long? shipToContactId)
        {
            if (Array.IndexOf(services, serviceName) < 0)
            {
                throw new ArgumentException("eShip does not offer the service " + serviceName + ".", nameof(serviceName));
            }
            var trackingNumber = string.Format("ES{0:D8}{1:D8}", orderId, shipmentId);
            return new EShipLabel
            {
                LabelId = "L" + trackingNumber,
                TrackingNumber = trackingNumber,
                Label = string.Format("{0} | order {1} | shipment {2} | ship to contact {3} | {4}", serviceName, orderId, shipmentId, shipToContactId, trackingNumber)
            };
        }
    }
}
