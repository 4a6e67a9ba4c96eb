// Stand-in for the game's WCF service gamecontent.svc: IGameContent's SOAP 1.1 calls on loopback, scores kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using ScoreList.GameServer;

namespace GameServer
{
    public class Server
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        readonly Dictionary<long, UserScore> players = new Dictionary<long, UserScore>();
        readonly string prefix;
        HttpListener listener;

        public Server(string address, int port)
        {
            prefix = "http://" + address + ":" + port + "/";
        }

        public string Url
        {
            get { return prefix + "gamecontent.svc"; }
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 8080);
            server.Start();
            Console.WriteLine("GameServer listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            HttpListener l = listener = new HttpListener();
            l.Prefixes.Add(prefix);
            l.Start();
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    try
                    {
                        Answer(await l.GetContextAsync());
                    }
                    catch (Exception)
                    {
                        // stopped, or the caller went away
                    }
                }
            });
        }

        public void Stop()
        {
            listener?.Close();
        }

        void Answer(HttpListenerContext c)
        {
            HttpListenerResponse res = c.Response;
            if (c.Request.HttpMethod != "POST" || !c.Request.Url.AbsolutePath.EndsWith("/gamecontent.svc", StringComparison.OrdinalIgnoreCase))
            {
                res.StatusCode = 404;
                res.Close();
                return;
            }
            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("s", "Envelope", Soap);
                w.WriteStartElement("s", "Body", Soap);
                string op = (c.Request.Headers["SOAPAction"] ?? "").Trim('"').Replace("urn:IGameContent/", "");
                try
                {
                    object result = Call(op, XDocument.Load(c.Request.InputStream).Root.Element(XName.Get("Body", Soap)).Elements().First());
                    w.WriteStartElement(op + "Response", "");
                    if (result != null)
                        new DataContractSerializer(result.GetType(), op + "Result", "").WriteObject(w, result);
                }
                catch (Exception e)
                {
                    res.StatusCode = 500;
                    w.WriteStartElement("s", "Fault", Soap);
                    w.WriteElementString("faultcode", "", "s:Client");
                    w.WriteElementString("faultstring", "", e.Message);
                }
            }
            res.ContentType = "text/xml; charset=utf-8";
            res.Close(ms.ToArray(), false);
        }

        object Call(string op, XElement args)
        {
            lock (players)
            {
                switch (op)
                {
                    case "AddAppUser":
                        Player(Arg<long>(args, "userId"));
                        return null;
                    case "PublishGameScore":
                        UserScore p = Player(Arg<long>(args, "userId"));
                        long score = Arg<long>(args, "score");
                        if (p.Score == null || score > p.Score)
                        {
                            p.Score = score;
                            p.UserLevel = (short)Arg<int>(args, "level");
                        }
                        return null;
                    case "GetTopScores":
                        return players.Values.Where(s => s.Score != null).OrderByDescending(s => s.Score).ThenBy(s => s.UId)
                            .Take(Arg<int>(args, "count")).Select(s => new UserScore { GameId = 1, UId = s.UId, Score = s.Score, UserLevel = s.UserLevel }).ToList();
                    case "GetFriendTopScores":
                        int rank = 1;
                        return (Arg<List<long>>(args, "Users") ?? new List<long>()).Append(Arg<long>(args, "myUserId")).Distinct()
                            .Select(u => players.ContainsKey(u) ? players[u] : new UserScore { UId = u })
                            .OrderByDescending(s => s.Score ?? 0).ThenBy(s => s.UId)
                            .Select(s => new UserScoreDetails { GameId = 1, UId = s.UId, Score = s.Score ?? 0, UserLevel = s.UserLevel, Rank = rank++ }).ToList();
                    default:
                        throw new InvalidOperationException("The action 'urn:IGameContent/" + op + "' is not supported by gamecontent.svc.");
                }
            }
        }

        UserScore Player(long id)
        {
            if (!players.ContainsKey(id))
                players[id] = new UserScore { GameId = 1, UId = id };
            return players[id];
        }

        static T Arg<T>(XElement args, string name)
        {
            return (T)new DataContractSerializer(typeof(T), name, "").ReadObject(args.Element(name).CreateReader());
        }
    }
}
