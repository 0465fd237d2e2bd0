/*
 * Starts the real web host from Program.Build on a free loopback port, pointed at the test
 * database file, and talks to it as an outside SOAP client would. It calls CarrierService through
 * a WCF ChannelFactory over BasicHttpBinding. It also checks that the WSDL served for
 * ProductService and UserService names every element and namespace that DataContractSerializer
 * writes for a sample contract. The host is stopped in finally so that a failing assertion does
 * not leave it running.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using Telravex.Acs.Dto;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.Carriers;
using Telravex.Acs.Services.Messages.Users;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class HostTests
    {
        [Fact]
        public void ServesCarrierServiceOverSoapAsItsWsdlDescribes()
        {
            // Port 0 makes the OS choose a free port. The listener is stopped right away so the
            // host can bind that port.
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
                // Assert.Throws demands the exact type, so a create request without a name must
                // arrive as a plain FaultException on the client, not a generic one.
                Assert.Throws<FaultException>(() => client.CreateCarrier(new CreateCarrierRequest { ShopId = 30 }));
                factory.Close();

                using (var http = new HttpClient())
                {
                    // Each pair names a service and a sample of a contract type it uses. The
                    // nested TokenValue makes the serializer write that type's elements too.
                    foreach (var (service, sample) in new (string, object)[] { ("ProductService", new Dto.Products.Product()), ("UserService", new ResetPasswordAsAdminRequest { TokenValues = new List<TokenValue> { new TokenValue() } }) })
                    {
                        var wsdl = http.GetStringAsync(url + "/" + service + ".svc?wsdl").GetAwaiter().GetResult();
                        var written = new MemoryStream();
                        // Serializing the sample produces the element names and namespaces that
                        // the WSDL has to describe.
                        new DataContractSerializer(sample.GetType()).WriteObject(written, sample);
                        // DescendantsAndSelf covers the root element and every nested element.
                        foreach (var element in XDocument.Parse(Encoding.UTF8.GetString(written.ToArray())).Root.DescendantsAndSelf())
                        {
                            // These are plain text checks: each local name must appear as a name
                            // attribute, and each namespace as a quoted string somewhere in the
                            // WSDL.
                            Assert.Contains("name=\"" + element.Name.LocalName + "\"", wsdl);
                            Assert.Contains("\"" + element.Name.NamespaceName + "\"", wsdl);
                        }
                    }
                }
            }
            finally
            {
                app.StopAsync().GetAwaiter().GetResult();
            }
        }
    }
}
