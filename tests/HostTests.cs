using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.Carriers;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class HostTests
    {
        [Fact]
        public void ServesCarrierServiceOverSoap()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var url = "http://127.0.0.1:" + port;
            var app = Program.Build(new[] { "--urls", url, "--ConnectionStrings:TelravexCommerceServer=Data Source=" + TestDatabase.DatabaseFile });
            app.StartAsync().GetAwaiter().GetResult();
            try
            {
                var factory = new ChannelFactory<ICarrierService>(new BasicHttpBinding(), new EndpointAddress(url + "/CarrierService.svc"));
                var client = factory.CreateChannel();
                var id = client.CreateCarrier(new CreateCarrierRequest { ShopId = 30, Name = "FedEx", IsActive = true }).CarrierId;
                Assert.Equal("FedEx", Assert.Single(client.GetCarriersByShop(new GetCarriersRequest { ShopId = 30 }).Carriers).Name);
                Assert.Equal(id, client.GetCarrier(new GetCarrierRequest { CarrierId = id }).Carrier.CarrierId);
                Assert.Throws<FaultException>(() => client.CreateCarrier(new CreateCarrierRequest { ShopId = 30 }));
                factory.Close();
            }
            finally
            {
                app.StopAsync().GetAwaiter().GetResult();
            }
        }
    }
}
