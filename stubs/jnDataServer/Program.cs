// jnDataServer stand-in.
//
// This is a plain stand-in for the real jnDataServer, the server the midaVo client talks to. The
// real server is not part of this project and cannot be had, so this program was written for this
// project so that the client's code can run. It speaks the client's wire format, keeps rows in
// memory (loaded from data.tsv beside the program, never written back) and answers each request in
// the shape the client's reply handlers read. It holds no business rules of the real server.
//
// Wire format (see TcpModule/TCPClient.cs in the client):
//   client -> server: once per connection a header of ServerClientParms.protocolHeader followed by
//   the local IP (iIPLen bytes) and the MAC (iMacLen bytes), both zero-padded; then each message as
//   chunks "int32 n | n bytes" of a BinaryFormatter-serialized ClassMsg, ended by an int32 0.
//   server -> client: each reply, and the Exit pushed to a session whose account logs in elsewhere, is one
//   serialized ClassMsg, written whole.
// Settings: App.config appSettings "address" and "port".
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DataModule;
using M = DataModule.Method.Method;

static class Program
{
    const int MaxMessageBytes = 64 * 1024 * 1024;
    static readonly Store store = new Store();

    static void Main()
    {
        string address = ConfigurationManager.AppSettings["address"];
        string port = ConfigurationManager.AppSettings["port"];
        store.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.tsv"));
        var listener = new TcpListener(string.IsNullOrEmpty(address) ? IPAddress.Loopback : IPAddress.Parse(address),
                                       string.IsNullOrEmpty(port) ? 2000 : int.Parse(port));
        listener.Start();
        Console.WriteLine("jnDataServer stand-in listening on " + listener.LocalEndpoint);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        var session = new Session();
        string peer = client.Client.RemoteEndPoint.ToString();
        Console.WriteLine(peer + " connected");
        lock (store) store.Sessions.Add(session);
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                // Replies and pushes from other sessions (Exit) are written whole, one at a time.
                session.Push = m => { byte[] bytes = M.GetBinaryFormatData(m); lock (session) stream.Write(bytes, 0, bytes.Length); };
                string header = ServerClientParms.protocolHeader;
                byte[] head = ReadExactly(stream, header.Length + ServerClientParms.iIPLen + ServerClientParms.iMacLen);
                if (head == null) return;
                if (Encoding.UTF8.GetString(head, 0, header.Length) != header)
                {
                    Console.WriteLine(peer + ": the connection does not start with \"" + header + "\"; closed");
                    return;
                }
                session.Ip = Encoding.UTF8.GetString(head, header.Length, ServerClientParms.iIPLen).TrimEnd('\0');
                session.Mac = Encoding.UTF8.GetString(head, header.Length + ServerClientParms.iIPLen, ServerClientParms.iMacLen).TrimEnd('\0');
                while (true)
                {
                    byte[] data = ReadMessage(stream);
                    if (data == null) break;
                    ClassMsg request = M.RetrieveObject(data) as ClassMsg;
                    if (request == null) { Console.WriteLine(peer + ": message is not a ClassMsg; ignored"); continue; }
                    ClassMsg reply;
                    lock (store) reply = store.Handle(request, session);
                    Console.WriteLine("{0}: {1} {2} {3} -> {4}", peer, request.cmd, request.target, request.methodName,
                        reply == null ? "(no reply)" : reply.cmd + " " + reply.aryList.Count + " " + reply.msgRlt);
                    if (reply != null) session.Push(reply);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(peer + ": " + ex.Message);
        }
        lock (store) store.Sessions.Remove(session);
        Console.WriteLine(peer + " closed");
    }

    // One message: int32-length chunks until an int32 0. Null when the connection ends first.
    static byte[] ReadMessage(Stream stream)
    {
        var message = new MemoryStream();
        while (true)
        {
            byte[] length = ReadExactly(stream, 4);
            if (length == null) return null;
            int n = BitConverter.ToInt32(length, 0);
            if (n == 0)
            {
                if (message.Length == 0) continue;
                return message.ToArray();
            }
            if (n < 0 || message.Length + n > MaxMessageBytes) throw new InvalidDataException("bad chunk length " + n);
            byte[] chunk = ReadExactly(stream, n);
            if (chunk == null) return null;
            message.Write(chunk, 0, n);
        }
    }

    static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        int done = 0;
        while (done < count)
        {
            int n = stream.Read(buffer, done, count - done);
            if (n <= 0) return null;
            done += n;
        }
        return buffer;
    }
}
