// The score card as the page joins it (Plugin.Open, the game server on loopback) and its service client.
extern alias server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ScoreList;
using ScoreList.GameServer;
using Silverlight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plugin and PageScript are static, so the assembly attribute above runs the tests one at a time.
/// </summary>
public class ScoreCardTests : IDisposable
{
    /// <summary>
    /// Poll and Call both fail a test after this long.
    /// </summary>
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    const string Pic = "http://img.example/";
    /// <summary>
    /// A user whose picture field is "-" gets a null picture from the Facebook stub, and the card
    /// then shows this image.
    /// </summary>
    const string Ittigator = "/ScoreList;Component/ittigator.png";
    readonly server::GameServer.Server server;
    readonly GameContentClient client;
    readonly int port;
    readonly List<string> script = new List<string>();

    // Each test: its own server, seeded Bob 500, Carol 300, Alice 200, Dave 100; no lastScore; the page's script recorded.
    public ScoreCardTests()
    {
        port = FreePort();
        server = new server::GameServer.Server("127.0.0.1", port);
        server.Start();
        client = new GameContentClient(new BasicHttpBinding(), new EndpointAddress(server.Url));
        // Seeds four scores at level 1, with Call waiting for each completion. Each Call adds one
        // more handler to the same event, but the older handlers meet only finished
        // TaskCompletionSources, where TrySetResult does nothing.
        foreach (long[] s in new[] { new long[] { 1002, 500 }, new long[] { 1003, 300 }, new long[] { 1001, 200 }, new long[] { 1004, 100 } })
            Call<AsyncCompletedEventArgs>(h => client.PublishGameScoreCompleted += h, () => client.PublishGameScoreAsync(s[0], s[1], 1));
        // A lastScore left by an earlier test would be retried by the card and change the scores.
        Plugin.Run(() => IsolatedStorageSettings.ApplicationSettings.Remove("lastScore"));
        Plugin.PageScript = (name, args) => script.Add(name + "(" + string.Join(",", args) + ")");
    }

    public void Dispose()
    {
        Plugin.PageScript = null;
        server.Stop();
    }

    [Fact]
    public void CardShowsFriendsRankedWithPictures()
    {
        ScoreCardControl card = Open(true);
        // Ranks follow the seeded scores, and user 1003, whose picture is "-", shows the default
        // image.
        Expect(card, "1 Bob 500 " + Pic + "1002.jpg", "2 Carol 300 " + Ittigator, "3 Alice 200 " + Pic + "1001.jpg", "4 Dave 100 " + Pic + "1004.jpg");
    }

    [Fact]
    public void WithoutFacebookQueryNothingLoads()
    {
        // The static session fields are set by hand, but without the query string the card still
        // loads no rows.
        ScoreCardControl.FB_SESSIONKEY = "K";
        ScoreCardControl.FB_USERID = 1001;
        ScoreCardControl card = Open(false);
        Thread.Sleep(1000);
        Assert.Empty(Rows(card));
    }

    [Fact]
    public void PublishNewBestBeatingAFriendThenOwnBest()
    {
        ScoreCardControl card = Open(true);
        Expect(card, "1 Bob", "2 Carol", "3 Alice", "4 Dave");
        Assert.Equal("400", Plugin.Get(() =>
        {
            // Publishing and reading happen in one UI call, so the row of user 1001, third at 200,
            // already shows 400 before the server answers.
            card.PublishNewScore(400, 2);
            return ((ScoreHolder)card.ScoreCardPanel.Children[2]).UserScore.Text;
        }));
        Expect(card, "1 Bob 500", "2 Alice 400", "3 Carol 300", "4 Dave 100");
        // Passing a friend makes the page call publishBeatingScore with the score, the user's own
        // name, the beaten friend's name and the level.
        Assert.Equal(new[] { "publishBeatingScore(400,Alice,Carol,2)" }, Script());
        Assert.Equal(400, Best(1001));

        // Row 1 is kept so the test can tell when the card has rebuilt its rows after the next
        // publish.
        object row = Plugin.Get(() => card.ScoreCardPanel.Children[1]);
        Plugin.Run(() => card.PublishNewScore(450, 3));
        Poll(() => Plugin.Get(() => card.ScoreCardPanel.Children.Count == 4 && card.ScoreCardPanel.Children[1] != row));
        Expect(card, "1 Bob 500", "2 Alice 450", "3 Carol 300", "4 Dave 100");
        // The score of 450 passes no further friend, since the next one above has 500, so the page
        // gets only publishHighScore.
        Assert.Equal(new[] { "publishBeatingScore(400,Alice,Carol,2)", "publishHighScore(450,Alice)" }, Script());
        Assert.Equal(450, Best(1001));
    }

    // With the server stopped, anything sent would fail and be kept as lastScore.
    [Fact]
    public void NoPublishAtOrBelowBest()
    {
        ScoreCardControl card = Open(true);
        Expect(card, "1 Bob", "2 Carol", "3 Alice 200", "4 Dave");
        // With the server stopped, any publish would fail and be saved as lastScore.
        server.Stop();
        // 200 equals the best score and 150 is below it, so neither may be sent.
        Plugin.Run(() => card.PublishNewScore(200, 1));
        Plugin.Run(() => card.PublishNewScore(150, 1));
        Thread.Sleep(1000);
        Assert.Null(LastScore());
        Assert.Empty(Script());
        Expect(card, "1 Bob", "2 Carol", "3 Alice 200", "4 Dave");
    }

    [Fact]
    public void FailedPublishIsKeptAndRetriedByTimer()
    {
        ScoreCardControl card = Open(true);
        Expect(card, "1 Bob", "2 Carol", "3 Alice 200", "4 Dave");
        server.Stop();
        KeptAndRetriedByTimer(card);
    }

    // Server down while the card opens: no list and no own best yet, yet the score is kept and sent once the server is back.
    [Fact]
    public void ScorePublishedBeforeTheCardLoadedIsKeptAndRetried()
    {
        server.Stop();
        ScoreCardControl card = Open(true);
        KeptAndRetriedByTimer(card);
    }

    // With the server stopped: 350 is published, kept as lastScore, and sent by the timer once the server is back.
    void KeptAndRetriedByTimer(ScoreCardControl card)
    {
        Plugin.Run(() => card.PublishNewScore(350, 1));
        Poll(() => LastScore() == "350");
        // Starting the same Server object again brings back the seeded scores, since they stay in
        // its dictionary.
        server.Start();
        // The card's private retry timer dt is shortened to 200 ms, so the retry comes soon.
        DispatcherTimer dt = (DispatcherTimer)typeof(ScoreCardControl).GetField("dt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(card);
        Plugin.Run(() => dt.Interval = TimeSpan.FromMilliseconds(200));
        // The retry has succeeded once the server holds 350 for user 1001 and lastScore is gone.
        Poll(() => Best(1001) == 350 && LastScore() == null);
        Expect(card, "1 Bob 500", "2 Alice 350", "3 Carol 300", "4 Dave 100");
    }

    [Fact]
    public void ClientCallsWorkAgainstServer()
    {
        GameContentClient c = new GameContentClient(new BasicHttpBinding(), new EndpointAddress(server.Url));
        Call<AsyncCompletedEventArgs>(h => c.OpenCompleted += h, () => c.OpenAsync());
        Call<AsyncCompletedEventArgs>(h => c.AddAppUserCompleted += h, () => c.AddAppUserAsync(1005));
        Call<AsyncCompletedEventArgs>(h => c.PublishGameScoreCompleted += h, () => c.PublishGameScoreAsync(1004, 600, 3));
        // The top two by score are 1004 with its new 600 at level 3, then 1002 with the seeded
        // 500.
        List<UserScore> top = Call<GetTopScoresCompletedEventArgs>(h => c.GetTopScoresCompleted += h, () => c.GetTopScoresAsync(2)).Result;
        Assert.Equal(new[] { "1004 600 3", "1002 500 1" }, top.Select(s => s.UId + " " + s.Score + " " + s.UserLevel));
        GetFriendTopScoresCompletedEventArgs f = Call<GetFriendTopScoresCompletedEventArgs>(h => c.GetFriendTopScoresCompleted += h, () => c.GetFriendTopScoresAsync(new List<long> { 1005, 1003 }, 1001, "state"));
        Assert.Equal("state", f.UserState);
        // The friends 1005 and 1003, plus the caller 1001, sorted by score give 300, then 200,
        // then 1005, whose missing score counts as 0; ranks number the sorted rows from 1.
        Assert.Equal(new[] { "1 1003 300", "2 1001 200", "3 1005 0" }, f.Result.Select(s => s.Rank + " " + s.UId + " " + s.Score));
        Call<AsyncCompletedEventArgs>(h => c.CloseCompleted += h, () => c.CloseAsync());
        Assert.Equal(CommunicationState.Closed, c.State);
    }

    // Starts the call off the test's synchronization context; waits for its completion event, which must hold no error.
    static T Call<T>(Action<EventHandler<T>> subscribe, Action start) where T : AsyncCompletedEventArgs
    {
        TaskCompletionSource<T> done = new TaskCompletionSource<T>();
        // TrySetResult keeps only the first completion.
        subscribe((s, e) => done.TrySetResult(e));
        Task.Run(start);
        // The call fails first if no completion arrives within Timeout, then if the completion
        // carries an error.
        Assert.True(done.Task.Wait(Timeout), "no completion");
        Assert.Null(done.Task.Result.Error);
        return done.Task.Result;
    }

    long Best(long uid)
    {
        // An empty friend list returns only the user's own row, at index 0; its score is 0 if none
        // was published.
        return Call<GetFriendTopScoresCompletedEventArgs>(h => client.GetFriendTopScoresCompleted += h, () => client.GetFriendTopScoresAsync(new List<long>(), uid)).Result[0].Score.Value;
    }

    ScoreCardControl Open(bool facebook)
    {
        ScoreCardControl card = null;
        // The query supplies session key K and user 1001; an empty query means no Facebook
        // session.
        string query = facebook ? "?fb_sig_ss=S&fb_sig_session_key=K&fb_sig_api_key=A&fb_sig_user=1001" : "";
        Plugin.Open(new Uri("http://127.0.0.1:" + port + "/TruckLoad.html" + query), () =>
        {
            card = new ScoreCardControl();
            Application app = new Application();
            app.Startup += (s, e) => app.RootVisual = card;
            return app;
        });
        return card;
    }

    static string[] Rows(ScoreCardControl card)
    {
        // Each row is returned as "rank name score picture-URI".
        return Plugin.Get(() => card.ScoreCardPanel.Children.Cast<ScoreHolder>().Select(h => h.txtRank.Text + " " + h.UserName.Text + " "
            + h.UserScore.Text + " " + ((BitmapImage)h.UserImage.Source).UriSource.OriginalString).ToArray());
    }

    // Waits until each row is, or starts with, the expected "rank name score picture".
    static void Expect(ScoreCardControl card, params string[] rows)
    {
        // Appending a space makes the prefix match whole words: "2 X" matches "2 X 300 ..." but
        // not "2 XY ...". The second lambda lists the current rows when the wait times out.
        Poll(() => { string[] r = Rows(card); return r.Length == rows.Length && r.Zip(rows).All(p => (p.First + " ").StartsWith(p.Second + " ")); },
            () => string.Join(" | ", Rows(card)));
    }

    internal static int FreePort()
    {
        // Port 0 makes the system pick a free loopback port; it is read back and released for the
        // caller to bind.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int free = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return free;
    }

    internal static void Poll(Func<bool> ok, Func<string> state = null)
    {
        DateTime end = DateTime.UtcNow + Timeout;
        while (!ok() && DateTime.UtcNow < end)
            Thread.Sleep(20);
        // One final check decides the result, so a condition that is met right at the deadline
        // still passes.
        Assert.True(ok(), state == null ? "timed out" : state());
    }

    string[] Script()
    {
        return Plugin.Get(() => script.ToArray());
    }

    static string LastScore()
    {
        // A missing key throws KeyNotFoundException, which is returned as null.
        return Plugin.Get(() => { try { return IsolatedStorageSettings.ApplicationSettings["lastScore"].ToString(); } catch (KeyNotFoundException) { return null; } });
    }
}
