using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates channels to the service of contract T at net.tcp://{valueA}:{valueB}/{T}, where
    /// valueA is the server's host and valueB its port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private readonly ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
