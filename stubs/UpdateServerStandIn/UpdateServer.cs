// Stand-in for the maker's update server (stubs/UpdateServerStandIn): listens on 127.0.0.1 and
// answers the version request (GET .../getversion?id=...) with the version number held in a text
// file, read at each request; any other path gets 404.
// Run alone: UpdateServerStandIn.exe --version-file <file> --port <n>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServerStandIn
{
    public class UpdateServer : IDisposable
    {
        readonly string versionFile;
        readonly TcpListener listener;

        UpdateServer(string versionFile, int port)
        {
            this.versionFile = versionFile;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
            new Thread(Accept) {IsBackground = true}.Start();
        }

        public int Port { get; }

        /// <summary>The address of the version request, for the add-in's UpdateUrl setting.</summary>
        public string VersionUrl => $"http://127.0.0.1:{Port}/software/getversion?id=sqlsharper2012";

        /// <summary>Listens on 127.0.0.1 at the port (0 takes a free port) and answers from the file.</summary>
        public static UpdateServer Start(string versionFile, int port = 0) => new UpdateServer(versionFile, port);

        public void Dispose() => listener.Stop();

        public static void Main(string[] args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "version.txt");
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--version-file") file = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            using (var server = Start(file, port))
            {
                Console.WriteLine($"UpdateServerStandIn: {server.VersionUrl} answers from {file}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) {IsBackground = true}.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                // "GET /software/getversion?id=sqlsharper2012 HTTP/1.1"
                var parts = request.Split(' ');
                var path = parts.Length > 1 ? parts[1].Split('?')[0] : "";
                var found = parts[0] == "GET" && path.EndsWith("/getversion", StringComparison.OrdinalIgnoreCase);
                var body = Encoding.UTF8.GetBytes(found ? File.ReadAllText(versionFile).Trim() : "Not found");
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
