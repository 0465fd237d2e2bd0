/*
 * Starts the SOAP service host. It copies settings from configuration into static fields, installs
 * a role provider and makes sure the database exists. It then registers and exposes every service
 * class found in this assembly. All of this static setup runs inside Build, before the app starts
 * serving.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Web.Security;
    using ErpSystems;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using SoapCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.EntityServices.Logic;

    public class Program
    {
        public static void Main(string[] args)
        {
            // Run blocks until the host shuts down.
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            TelravexCommerceServerDataContext.ConnectionString = builder.Configuration.GetConnectionString("TelravexCommerceServer");
            // The existing pickup and export directories are kept when those settings are absent,
            // whereas Host and EShipUrl are overwritten even with null.
            EmailLogic.PickupDirectory = builder.Configuration["Smtp:PickupDirectory"] ?? EmailLogic.PickupDirectory;
            EmailLogic.Host = builder.Configuration["Smtp:Host"];
            ErpClient.ExportDirectory = builder.Configuration["Erp:ExportDirectory"] ?? ErpClient.ExportDirectory;
            ShippingMethodsLogic.EShipUrl = builder.Configuration["EShip:Url"];
            Roles.Provider = new DataContextRoleProvider();
            using (var db = new TelravexCommerceServerDataContext())
            {
                // EnsureCreated builds the schema only when the database is missing; it does not
                // migrate an existing one.
                db.Database.EnsureCreated();
            }

            // Each concrete class whose name ends in "Service" is paired with its first
            // [ServiceContract] interface, or else with WorkflowServiceHost.GetContractType;
            // classes with neither are dropped.
            var services = typeof(Program).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.Name.EndsWith("Service"))
                .Select(t => new { Type = t, Contract = t.GetInterfaces().FirstOrDefault(i => i.IsDefined(typeof(ServiceContractAttribute), false)) ?? WorkflowServiceHost.GetContractType(t) })
                .Where(s => s.Contract != null)
                .ToList();
            builder.Services.AddSoapCore();
            foreach (var service in services)
            {
                // A class that implements its contract is registered directly; otherwise a scoped
                // factory has WorkflowServiceHost create the instance.
                if (service.Contract.IsAssignableFrom(service.Type))
                {
                    builder.Services.AddScoped(service.Contract, service.Type);
                }
                else
                {
                    builder.Services.AddScoped(service.Contract, provider => WorkflowServiceHost.CreateService(service.Type, service.Contract));
                }
            }

            var app = builder.Build();
            foreach (var service in services)
            {
                ((IApplicationBuilder)app).UseSoapEndpoint(service.Contract, options =>
                {
                    // Example: a class named OrderService is served at /OrderService.svc.
                    options.Path = "/" + service.Type.Name + ".svc";
                    options.EncoderOptions = new[] { new SoapEncoderOptions() };
                    options.SoapSerializer = SoapSerializer.DataContractSerializer;
                });
            }
            return app;
        }
    }
}
