using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using PelriTix;
using ZALDETIA.ParadigmPlus.WebCommon;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class PelriTixTests
    {
        /// <summary>
        /// Serves the service the way its IIS host does, on this machine's loopback, and calls it
        /// through the binding the PeldaRo client uses (WSHttpBinding, no security, text). Runs on
        /// its own thread: Mono's WCF leaves an ambient transaction on the calling thread, which
        /// database connections opened later on that thread would join.
        /// </summary>
        private static T CallService<T>(Func<IPGCWebService, T> call)
        {
            T result = default(T);
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try { result = Serve(call); }
                catch (Exception e) { failure = e; }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw failure;
            }
            return result;
        }

        private static T Serve<T>(Func<IPGCWebService, T> call)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Uri address = new Uri("http://localhost:" + port + "/VALDENORWebService.svc");
            WSHttpBinding binding = new WSHttpBinding(SecurityMode.None);

            using (ServiceHost host = new ServiceHost(typeof(VALDENORWebService)))
            {
                host.AddServiceEndpoint(typeof(IPGCWebService), binding, address);
                host.Open();
                ChannelFactory<IPGCWebService> factory = new ChannelFactory<IPGCWebService>(binding, new EndpointAddress(address));
                try
                {
                    return call(factory.CreateChannel());
                }
                finally
                {
                    factory.Abort();
                    host.Close();
                }
            }
        }

        [Fact]
        public void IsAliveAnswersThroughTheHost()
        {
            Assert.True(CallService(service => service.IsAlive()));
        }

        [Fact]
        public void ADatabaseFailureComesBackAsExceptionWithItsMessage()
        {
            // No DSN setting: the connection string cannot be read, and the service reports it.
            GetDiscountResponse response = CallService(service => service.GetDiscounts(new GetDiscountParameters { IntegrationID = "C1" }));

            Assert.Equal(ReturnCodes.EXCEPTION, response.ServiceReturnCode);
            Assert.False(string.IsNullOrEmpty(response.ReturnCodeDetails));
            Assert.Null(response.Discounts);
        }
    }
}
