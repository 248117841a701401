/*
 * Groups one client's user, addresses, MAC, endpoint, session and socket; unlike ClassMsg it is
 * not marked serializable.
 */
using System.Net;
using System.Net.Sockets;
namespace DataModule.Model
{
    public class MClientInfo
    {
        public string user;
        public string wideIp;
        public string localIp;
        public string mac;
        public IPEndPoint ipEndPoint;

        public string SessionId;

        public string loginDateTime;
        public object objSession;

        public Socket sktClient;
    }
}
