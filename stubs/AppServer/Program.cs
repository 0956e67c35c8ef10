// Stand-in for the application server: hosts AppService until it is killed.
using System;
using System.ServiceModel;
using System.Threading;
using AppServerBridge.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// Opens the host at net.tcp://localhost:{port}/IAppService, where ServiceWrapper dials.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(AppService));
            host.AddServiceEndpoint(typeof(IAppService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IAppService");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            using (Open(port))
            {
                Console.WriteLine("AppServer listening on port " + port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
