// Stand-in for the Facebook Developer Toolkit's sessions, error and user record: no real sign-in.
namespace Facebook.Session
{
    public class FacebookSession
    {
        public string SessionKey { get; protected set; }
        public long UserId { get; set; }
    }

    public abstract class BrowserSession : FacebookSession
    {
    }

    public class CachedSession : BrowserSession
    {
        /// <summary>
        /// Stores only the session key; the toolkit also keeps application key and secret.
        /// </summary>
        public CachedSession(string appKey, string sessionKey, string sessionSecret)
        {
            SessionKey = sessionKey;
        }
    }
}

namespace Facebook.Utility
{
    public class FacebookException : System.Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }
}

namespace Facebook.Schema
{
    public class user
    {
        public long? uid;
        public string first_name;
        public string pic_square;
    }
}
