// Stand-in for the game's high-score web server: it keeps in memory, per software, the scores
// sent to addscore.py and lists them from getscores.py in the format Game.ShowHighScores reads.
// The game reaches it through http_proxy, so requests come in absolute form
// ("GET http://scores.example/getscores.py?... HTTP/1.1") naming a foreign host, which Mono's
// HttpListener refuses on a 127.0.0.1 prefix ("Invalid host"); hence a plain TcpListener on the
// loopback address with a minimal HTTP/1.x parse. Any host is accepted; only the path's last
// segment counts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ScoreServer
{
    public static class Program
    {
        /// <summary>
        /// Scores per software, as (user, score) pairs in the order they arrived.
        /// </summary>
        private static Dictionary<string, List<KeyValuePair<string, long>>> _Scores = new Dictionary<string, List<KeyValuePair<string, long>>>();

        /// <summary>
        /// Listens on 127.0.0.1:PORT (PORT is args[0]; 0 picks a free port, printed in the first
        /// line) and answers one request per connection until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("ScoreServer listening on 127.0.0.1:{0}", ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    // A client that connects and sends nothing must not stall the server.
                    client.ReceiveTimeout = 5000;
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine("Connection failed: {0}", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the request line and headers (no body is expected) and writes the answer with
        /// "Connection: close".
        /// </summary>
        private static void Serve(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            string header;
            while ((header = reader.ReadLine()) != null && header.Length > 0)
            {
            }
            int status = 400;
            string body = "Bad request\n";
            string[] parts = (requestLine ?? "").Split(' ');
            Uri url;
            if (parts.Length == 3 && Uri.TryCreate(new Uri("http://127.0.0.1/"), parts[1], out url))
            {
                Console.WriteLine("{0} {1}", parts[0], parts[1]);
                Dictionary<string, string> query = new Dictionary<string, string>();
                foreach (string pair in url.Query.TrimStart('?').Split('&'))
                {
                    string[] kv = pair.Split(new char[] { '=' }, 2);
                    query[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
                body = Handle(url.Segments.Last(), query, out status);
            }
            byte[] data = Encoding.UTF8.GetBytes(body);
            string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n", status, status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request", data.Length);
            byte[] headData = Encoding.ASCII.GetBytes(head);
            stream.Write(headData, 0, headData.Length);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// "addscore.py" stores a user's score for a software; "getscores.py" lists a header line
        /// (which the game skips) and then "name:score" lines, highest score first.
        /// </summary>
        private static string Handle(string page, Dictionary<string, string> query, out int status)
        {
            string software, user, score;
            query.TryGetValue("software", out software);
            query.TryGetValue("user", out user);
            query.TryGetValue("score", out score);
            List<KeyValuePair<string, long>> list;
            if (!_Scores.TryGetValue(software ?? "", out list))
            {
                list = new List<KeyValuePair<string, long>>();
                _Scores[software ?? ""] = list;
            }
            status = 200;
            long value;
            if (page == "addscore.py" && !string.IsNullOrEmpty(user) && long.TryParse(score, out value))
            {
                // A ':' in the name would split the listed line in the wrong place.
                list.Add(new KeyValuePair<string, long>(user.Replace(':', ' '), value));
                return "OK\n";
            }
            if (page == "getscores.py")
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(software).Append(" high scores\n");
                foreach (var entry in list.OrderByDescending(e => e.Value))
                {
                    sb.Append(entry.Key).Append(':').Append(entry.Value).Append('\n');
                }
                return sb.ToString();
            }
            status = 404;
            return "Not found\n";
        }
    }
}
