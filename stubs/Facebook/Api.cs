// Stand-in for the Facebook Developer Toolkit's REST calls: users and friends from users.txt, answered on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Rest;
using Facebook.Schema;
using Facebook.Session;
using Facebook.Utility;

namespace Facebook
{
    internal static class Data
    {
        internal static readonly Dictionary<long, string[]> Users = new StreamReader(typeof(Data).Assembly
            .GetManifestResourceStream("users.txt")).ReadToEnd().Split('\n').Select(l => l.Trim())
            .Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('|')).ToDictionary(f => long.Parse(f[0]));

        /// <summary>
        /// In this stub, answers come from the embedded users.txt table on a pool thread, with no
        /// request sent to Facebook's REST service, which the toolkit calls. A session with an
        /// empty key, or a user missing from that table, gets a FacebookException here.
        /// </summary>
        internal static void Answer<T>(FacebookSession s, Func<string[], T> answer, Action<T, FacebookException> callback)
        {
            Task.Run(() =>
            {
                if (string.IsNullOrEmpty(s.SessionKey) || !Users.ContainsKey(s.UserId))
                    callback(default(T), new FacebookException("Invalid session for user " + s.UserId));
                else
                    callback(answer(Users[s.UserId]), null);
            });
        }
    }
}

namespace Facebook.Rest
{
    public delegate void GetAppUsersCallback(IList<long> friends, object state, FacebookException e);
    public delegate void GetInfoCallback(IList<user> users, object state, FacebookException e);

    public class Api
    {
        public Api(FacebookSession session)
        {
            Friends = new Friends { Session = session };
            Users = new Users { Session = session };
        }

        public Friends Friends { get; private set; }
        public Users Users { get; private set; }
    }

    public class Friends
    {
        internal FacebookSession Session;

        public void GetAppUsersAsync(GetAppUsersCallback callback, object state)
        {
            Data.Answer<IList<long>>(Session, me => me[4].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse)
                .Where(f => Data.Users.ContainsKey(f) && Data.Users[f][3] == "y").ToList(), (r, e) => callback(r, state, e));
        }
    }

    public class Users
    {
        internal FacebookSession Session;

        public void GetInfoAsync(List<long> uids, GetInfoCallback callback, object state)
        {
            Data.Answer<IList<user>>(Session, me => uids.Where(Data.Users.ContainsKey).Select(u => Data.Users[u])
                .Select(f => new user { uid = long.Parse(f[0]), first_name = f[1], pic_square = f[2] == "-" ? null : f[2] })
                .ToList(), (r, e) => callback(r, state, e));
        }
    }
}
