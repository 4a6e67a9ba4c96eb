/*
 * Shows a Facebook user's score list of friends who use the app, and publishes the user's new high
 * scores. On load, it reads session values from the page query string and builds a service client
 * for the page's folder. PopulatScoreCard then fetches the friends who use the app, and GetFriends
 * asks the game service for their top scores. The completed handler requests their Facebook
 * profiles, which UpdateScoreCard turns into ScoreHolder rows on the UI thread. PublishNewScore
 * sends a higher score to the service and animates the user's row, whose end calls page script; a
 * failed publish is saved and resent by a two-minute timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Windows.Browser;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections;
using System.IO.IsolatedStorage;

using ScoreList.GameServer;
using Facebook;
using Facebook.Session;
using Facebook.Rest;
using Facebook.Utility;
using Facebook.Schema;
using System.ServiceModel;

namespace ScoreList
{
    public partial class ScoreCardControl : UserControl
    {
        /// <summary>
        /// Session values copied from the page query string in ScoreCard_Loaded; they stay null
        /// when the page has no session.
        /// </summary>
        public static string FB_SESSIONSECRET = null;
        public static string FB_SESSIONKEY = null;
        public static string FB_APIKEY = null;
        public static long FB_USERID;
        /// <summary>
        /// Service results in service order; UpdateScoreCard and PublishNewScore match entries to
        /// panel rows by this same index.
        /// </summary>
        public List<UserScoreDetails> currentScoreCard;
        /// <summary>
        /// Starts as an empty entry with a null Score, which PublishNewScore treats as 0 until the
        /// user's own entry is found.
        /// </summary>
        private UserScoreDetails myHighScore;
        /// <summary>
        /// The panel row for the current user, set by UpdateScoreCard and used by PublishNewScore
        /// to show and animate the new score.
        /// </summary>
        ScoreHolder myScoreCard;
        /// <summary>
        /// Set once a publish fails; from then on, each timer tick tries to resend the saved score.
        /// </summary>
        bool bErrorRecorded;
        DispatcherTimer dt;
        /// <summary>
        /// Holds the displayed first name of the friend who was passed, not a score.
        /// </summary>
        string friendScoreToBeat; //In case we want to push data to facebook
        int newRank;

        /// <summary>
        /// Matches UpdateScoreCard so the profile callback can hand its results to the Dispatcher.
        /// </summary>
        public delegate void UpdateScore(IList<user> users, object state);

        /// <summary>
        /// Picks which page script function HighScoreAnim_Completed calls.
        /// </summary>
        private enum RecordType
        {
            MyNewHighScore,
            BeatAFriend
        }
        RecordType myRecord;
        GameContentClient gs;

        public ScoreCardControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ScoreCard_Loaded);
            bErrorRecorded = false;
            myHighScore = new UserScoreDetails();

            dt = new DispatcherTimer();
            // Days, hours, minutes, seconds, milliseconds: a two-minute retry interval.
            dt.Interval = new TimeSpan(0, 0, 2, 0, 0);
            dt.Tick += new EventHandler(dt_Tick);
            dt.Start();
        }

        void dt_Tick(object sender, EventArgs e)
        {
            if (bErrorRecorded)
            {
                try
                {
                    IsolatedStorageSettings isoSettings = IsolatedStorageSettings.ApplicationSettings;
                    // If the key is absent, the indexer throws and the catch below ends the tick
                    // quietly.
                    string lastScore = isoSettings["lastScore"].ToString();
                    if (!String.IsNullOrEmpty(lastScore))
                    {
                        // Level 0 is sent because only the score is saved.
                        PublishNewScore(Convert.ToInt64(lastScore), 0);
                        isoSettings.Remove("lastScore");
                    }
                }
                catch (Exception) { }
            }
        }

        void ScoreCard_Loaded(object sender, RoutedEventArgs e)
        {
            string url = HtmlPage.Document.DocumentUri.ToString();
            // Drops the last path segment, so ".../app/Default.aspx" gives ".../app" and the
            // service is looked up beside the page.
            url = url.Remove(url.LastIndexOf('/'));
            BasicHttpBinding bindingForAllAPI = new BasicHttpBinding();
            EndpointAddress CoreAPIEndpoint = new EndpointAddress(url + "/gamecontent.svc");
            gs = new GameContentClient(bindingForAllAPI, CoreAPIEndpoint);
            // Without a session in the query string, the client is still built but no score list
            // is loaded.
            if (HtmlPage.Document.QueryString.ContainsKey("fb_sig_ss"))
            {
                FB_SESSIONSECRET = HtmlPage.Document.QueryString["fb_sig_ss"];
                FB_SESSIONKEY = HtmlPage.Document.QueryString["fb_sig_session_key"];
                FB_APIKEY = HtmlPage.Document.QueryString["fb_sig_api_key"];
                FB_USERID = Convert.ToInt64( HtmlPage.Document.QueryString["fb_sig_user"]);
                PopulatScoreCard();
            }
        }

        protected void PopulatScoreCard()
        {
            BrowserSession session = new CachedSession(FB_APIKEY, FB_SESSIONKEY, FB_SESSIONSECRET);
            session.UserId = FB_USERID;
            
                Api api = new Api(session);
                // Passes this as state so the service and profile callbacks can reach the control
                // that started the chain.
                api.Friends.GetAppUsersAsync(GetFriends, this);
        }

        private void GetFriends(IList<long> friends, object state, FacebookException e)
        {
            // A Facebook error ends the chain silently and leaves the list unchanged.
            if (e == null)
            {
                // Removing before adding keeps exactly one subscription when the list is reloaded
                // after each publish.
                gs.GetFriendTopScoresCompleted -= new EventHandler<GetFriendTopScoresCompletedEventArgs>(gs_GetFriendTopScoresCompleted);
                gs.GetFriendTopScoresCompleted += new EventHandler<GetFriendTopScoresCompletedEventArgs>(gs_GetFriendTopScoresCompleted);
                gs.GetFriendTopScoresAsync(new List<long>(friends), FB_USERID, state);
            }
        }



        public void gs_GetFriendTopScoresCompleted(object sender, GetFriendTopScoresCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                ((ScoreCardControl)e.UserState).currentScoreCard = e.Result;
                List<long> friends = new List<long>();
                // An empty result stops here, leaving myHighScore as it was and the panel
                // unchanged.
                if (e.Result.Count == 0)
                {
                    return;
                }
                
                foreach (UserScoreDetails upd in ((ScoreCardControl)e.UserState).currentScoreCard)
                {
                    friends.Add((long)upd.UId);
                    if ((long)upd.UId == FB_USERID)
                        myHighScore = upd;
                }
                BrowserSession session = new CachedSession(FB_APIKEY, FB_SESSIONKEY, FB_SESSIONSECRET);
                session.UserId = FB_USERID;
                Facebook.Rest.Api api = new Facebook.Rest.Api(session);
                // Profiles are requested in score-list order, because UpdateScoreCard pairs
                // users[i] with currentScoreCard[i].
                api.Users.GetInfoAsync(friends, GetFriendDetails, (ScoreCardControl)e.UserState);
            }
        }

        private void PositionMyScore()
        {
        }


        public void PublishNewScore(long score, int level)
        {

            try
            {
                // Example: a stored best of 500 and a new score of 800 go on, while 400 is
                // ignored.
                if (score > (myHighScore.Score ?? 0))
                {
                    myRecord = RecordType.MyNewHighScore;
                    int i = 0;
                    // Finds the first entry, in list order, that the new score exceeds; an entry
                    // with a null Score never matches, since the lifted comparison is false.
                    foreach (UserScoreDetails uScoreDetails in currentScoreCard ?? new List<UserScoreDetails>())
                    {
                        if (score > uScoreDetails.Score)
                        {
                            // If the first passed entry is the user's own, no friend was beaten
                            // and the record stays MyNewHighScore.
                            if (uScoreDetails.UId == myHighScore.UId)
                                break;
                            myRecord = RecordType.BeatAFriend;
                            newRank = uScoreDetails.Rank;
                            // Index i is also the panel row index, because UpdateScoreCard inserts
                            // rows in list order.
                            friendScoreToBeat = ((ScoreHolder)ScoreCardPanel.Children[i]).UserName.Text;
                            break;
                        }
                        i++;
                    }

                    gs.PublishGameScoreCompleted -= new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(gs_PublishGameScoreCompleted);
                    gs.PublishGameScoreCompleted += new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(gs_PublishGameScoreCompleted);
                    // The score is also passed as user state, so a failed call can save it in
                    // gs_PublishGameScoreCompleted.
                    gs.PublishGameScoreAsync(FB_USERID, score, level, score);
                    // If no row exists for the user, this throws after the publish was already
                    // sent, and the catch swallows it.
                    myScoreCard.UserScore.Text = score.ToString();
                    myScoreCard.HighScoreAnim.Completed -= new EventHandler(HighScoreAnim_Completed);
                    myScoreCard.HighScoreAnim.Completed += new EventHandler(HighScoreAnim_Completed);
                    myScoreCard.HighScoreAnim.Begin();
                }
            }
            catch (Exception) { }
        }

        void HighScoreAnim_Completed(object sender, EventArgs e)
        {
            try
            {
                if (myRecord == RecordType.MyNewHighScore)
                {
                        // Calls page script functions with the row's displayed texts; any script
                        // failure is swallowed.
                        HtmlPage.Window.Invoke("publishHighScore",
                            myScoreCard.UserScore.Text,
                            myScoreCard.UserName.Text
                            );
                }
                else if (myRecord == RecordType.BeatAFriend)
                {
                    HtmlPage.Window.Invoke("publishBeatingScore",
                        myScoreCard.UserScore.Text,
                        myScoreCard.UserName.Text,
                        friendScoreToBeat,
                        newRank.ToString());
                }
            }
            catch (Exception) { }
        }

        void gs_PublishGameScoreCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // A successful publish reloads the whole list, so ranks and rows reflect the new
                // score.
                this.PopulatScoreCard();
            }
            else
            {
                bErrorRecorded = true;
                IsolatedStorageSettings isoSettings = IsolatedStorageSettings.ApplicationSettings;
                // Overwrites any earlier saved score; the timer resends it and then removes the
                // key.
                isoSettings["lastScore"] = e.UserState.ToString();
            }
        }

        private void GetFriendDetails(IList<user> users, object state, FacebookException e)
        {
            if (e == null)
            {
                // Marshals the rebuild onto the UI thread, where the panel may be changed.
                this.Dispatcher.BeginInvoke(new UpdateScore(UpdateScoreCard), users, state);
            }

        }

        public void SortItems(StackPanel pan)
        {
            UIElementCollection children = pan.Children;
            for (int c = children.Count - 1; c > 0; c--)
            {
                if (Convert.ToDecimal(((ScoreHolder)children[c]).UserScore.Text) >
                    Convert.ToDecimal(((ScoreHolder)children[c - 1]).UserScore.Text))
                {
                }
            }
        }

        public void UpdateScoreCard(IList<user> users, object state)
        {
            try
            {                
                List<UserScoreDetails> currentScoreCard = ((ScoreCardControl)state).currentScoreCard;
                int i = 0;
                // Rebuilds from scratch; rows are inserted at index i, so panel order follows the
                // users list.
                ScoreCardPanel.Children.Clear();

                foreach (user upd in users)
                {
                    ScoreHolder sh = new ScoreHolder();

                        sh.UserName.Text = upd.first_name;
                        // Assumes users and currentScoreCard have the same order and length; an
                        // index error is caught below and leaves a partial panel.
                        sh.UserScore.Text = currentScoreCard[i].Score.ToString();
                        if (upd.pic_square == null)
                        {
                            // A packaged image is used when the profile has no square picture.
                            sh.UserImage.Source =
                                new BitmapImage(new Uri("/ScoreList;Component/ittigator.png", UriKind.Relative));
                        }
                        else
                        {
                            sh.UserImage.Source =
                                new BitmapImage(new Uri(upd.pic_square));
                        }

                        // A fresh GUID gives each inserted holder a distinct Name within the
                        // panel.
                        sh.Name = Guid.NewGuid().ToString();
                        sh.txtRank.Text = currentScoreCard[i].Rank.ToString();
                        ScoreCardPanel.Children.Insert(i, sh);
                        i++;
                        if (FB_USERID == upd.uid)
                        {
                            myScoreCard = sh;
                        }
                }
            }
            catch (Exception) { }
        }
    }
}
