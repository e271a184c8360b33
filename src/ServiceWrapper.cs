using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Joins the client to its server: valueA is the server's address as host:port, valueB the
    /// service's name. The contract requires a session, which net.tcp carries.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB);
            Channel = factory.CreateChannel();
        }
    }
}
