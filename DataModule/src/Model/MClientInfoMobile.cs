/*
 * Mobile client record whose user, session, IP, type, login time and last-action time are all
 * strings.
 */
using System.Net.Sockets;

namespace DataModule.Model
{
     public  class MClientInfoMobile
     {
         public string user;
         public string sessionId;
         public string ip;
         public string clientType;
         public string loginDateTime;
         public string lastActionDateTime;
     }
}
