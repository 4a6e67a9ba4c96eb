// The game as the host starts it (Plugin.Open with TruckLoad.App, the game server on loopback), played
// with mouse input at page pixels on the physics replacement. Holders at x 620, y 60 + 70k; truck x 100..400.
extern alias server;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PopUpControl;
using Silverlight;
using Spritehand.FarseerHelper;
using TruckLoad;
using Xunit;

public class GameTests : IDisposable
{
    /// <summary>
    /// Each test gets its own game server on a free loopback port, and the page address in the
    /// constructor points at it.
    /// </summary>
    readonly server::GameServer.Server server;
    readonly List<string> script = new List<string>();

    public GameTests()
    {
        int port = ScoreCardTests.FreePort();
        server = new server::GameServer.Server("127.0.0.1", port);
        server.Start();
        Plugin.PageScript = (name, args) => { lock (script) script.Add(name + "(" + string.Join(",", args) + ")"); };
        // The saved mute choice is cleared first so every test starts with sound on.
        Plugin.Run(() => IsolatedStorageSettings.ApplicationSettings.Remove("mute"));
        // The query carries a Facebook session for user 1001, so the score card loads that user's
        // friends from the server started above.
        Plugin.Open(new Uri("http://127.0.0.1:" + port + "/TruckLoad.html?fb_sig_ss=S&fb_sig_session_key=K&fb_sig_api_key=A&fb_sig_user=1001"), () => new App());
        // Setup finishes only once all five holders, k 0 to 4, have a shape waiting and the score
        // card shows four rows.
        Poll((c, i) => Enumerable.Range(0, 5).All(k => Waiting(c, k) != null) && c.GameScoreList.ScoreCardPanel.Children.Count == 4);
    }

    public void Dispose()
    {
        Plugin.PageScript = null;
        server.Stop();
    }

    [Fact]
    public void StartShowsFiveShapesScoreZeroThreeChancesTimerAndCard()
    {
        Ui((c, i) =>
        {
            Assert.Equal("0", c.txt_points.Text);
            Assert.Equal(60, c.timer_progbar.Value);
            // No chance is red at the start; each lost shape turns one of them red, chance3 first.
            Assert.All(new[] { c.chance1, c.chance2, c.chance3 }, e => Assert.NotEqual(Colors.Red, ((SolidColorBrush)e.Fill).Color));
            Assert.Equal(5, c.LayoutRoot.Children.OfType<ShapesBase>().Count());
            return 0;
        });
    }

    [Fact]
    public void DragFollowsInsideAllowedAreaHoverShowsPointsNewShapeFillsHolder()
    {
        // Holder 0 sits at 620,60, so page point 640,80 lies 20 pixels inside its shape: the test
        // first hovers there, then presses.
        ShapesBase s = Ui((c, i) => Waiting(c, 0));
        Plugin.Mouse("move", 640, 80);
        Assert.Equal(s.point.ToString(), Ui((c, i) => c.txt_objPnt.Visibility == Visibility.Visible ? c.txt_objPnt.Text : null));
        Plugin.Mouse("down", 640, 80);
        // The shape keeps the 20-pixel grab offset, so a move to 250,100 puts its corner at
        // 230,80.
        Assert.Equal("230,80", Move(s, 250, 100));
        // Moves to points outside the allowed area leave the shape at its last allowed place, so
        // these three moves still read 230,80.
        Assert.Equal("230,80", Move(s, 0, 100));
        Assert.Equal("230,80", Move(s, 0, 0));
        Assert.Equal("230,80", Move(s, 0, 400));
        Assert.Equal("330,60", Move(s, 100, 380));
        Assert.Equal("330,60", Move(s, 300, 380));
        Plugin.Mouse("up", 300, 380);
        // After release the held shape leaves holder 0, and a different shape fills it.
        Poll((c, i) => Waiting(c, 0) != null && Waiting(c, 0) != s);
    }

    [Fact]
    public void LandingScoresOnceMovesNeedleAndRaisesDragLimit()
    {
        // Left 200 lies over the truck (x 100 to 400), so the shape lands on it.
        ShapesBase a = Drop(0, 200);
        Poll((c, i) => c.txt_points.Text == a.point.ToString());
        // The needle starts at 83 degrees for 0 points and turns down 166 degrees per 1000 points.
        // For example, a 250-point shape gives 83 - 41.5 = 41.5. The angles are compared to 3
        // decimal places.
        Assert.Equal(83 - a.point / 1000f * 166, Ui((c, i) => c.scoreMeter.NeedleAngleProjection.RotationZ), 3);
        ShapesBase b = Drop(1, 200);
        Poll((c, i) => i.Score == a.point + b.point && i.Draglimit_y == 350);
        // The pause gives a second scoring of the same landing time to show up; the score must
        // stay the sum of both shapes.
        Thread.Sleep(300);
        Assert.Equal(a.point + b.point, Ui((c, i) => i.Score));
    }

    [Fact]
    public void WaterCostsPointsNotBelowZeroAndAChanceThirdLossEndsGame()
    {
        // Left 440 is past the truck's right edge, so the shape falls into the water.
        ShapesBase a = Drop(0, 440);
        Poll((c, i) => i.Life == 2 && Red(c.chance3) && a.Visibility == Visibility.Visible);
        Ui((c, i) =>
        {
            // Water costs points, but the score started at 0 and must not go below it.
            Assert.Equal(0, i.Score);
            Assert.Equal(Visibility.Collapsed, ((Canvas)a.Content).Children[0].Visibility);
            Assert.Equal("/TruckLoad;Component/sounds/dropinwater.mp3", c.media.Source.OriginalString);
            // Setting the score to 300 makes the next two losses measurable: the game-over score
            // must be 300 minus both shapes' points.
            return i.Score = 300;
        });
        ShapesBase b = Drop(1, 440);
        Poll((c, i) => i.Life == 1 && Red(c.chance2));
        Assert.Equal(Visibility.Collapsed, Ui((c, i) => Dial(c).Visibility));
        ShapesBase d = Drop(2, 440);
        // The third loss ends the game: the dial opens, the last chance turns red and the physics
        // is paused.
        Poll((c, i) => Dial(c).Visibility == Visibility.Visible && Red(c.chance1) && Physics(c).PauseSimulation);
        Assert.Equal(Visibility.Visible, Ui((c, i) => Dial(c).PlayImage.Visibility));
        string score = (300 - b.point - d.point).ToString();
        // The final score reaches the page together with user 1001's first name.
        Poll((c, i) => script.Contains("publishHighScore(" + score + ",Alice)"));
    }

    [Fact]
    public void TimerCountsDownBonusFor500PointsWithinLevelTime()
    {
        Drop(0, 200);
        Poll((c, i) => c.timer_progbar.Value <= 58 && c.bonusTicker.Visibility == Visibility.Visible);
        // A score of 501 passes the 500 points that the bonus needs within the level time.
        Ui((c, i) => i.Score = i.lastClrScore = 501);
        Poll((c, i) => i.Time == 0 && BonusText(c) != null);
        // BonusText drops the leading "+", so a popup reading "+50" means the score must end at
        // 551.
        Assert.Equal(501 + int.Parse(Ui((c, i) => BonusText(c))), Ui((c, i) => i.Score));
    }

    [Fact]
    public void NoBonusOnceTheLevelTimeIsOut()
    {
        Drop(0, 200);
        Poll((c, i) => c.bonusTicker.Visibility == Visibility.Visible);
        // With one unit left, the level time runs out on the next tick, before the score reaches
        // 500.
        Ui((c, i) => i.Time = 1);
        Poll((c, i) => i.Time == 0);
        // The score passes 500 only after time is out; the 1.2-second wait gives the game time to
        // award a bonus if it would.
        int score = Ui((c, i) => i.Score += 501);
        Thread.Sleep(1200);
        Assert.Equal(score, Ui((c, i) => i.Score));
        Assert.Null(Ui((c, i) => BonusText(c)));
    }

    [Fact]
    public void ShapesOfTwoDigitKindsScoreThePointsTheyShow()
    {
        Ui((c, i) => i.Level = 5);
        for (int n = 0; n < 30; n++)
        {
            int before = Ui((c, i) => i.Score);
            // Cycles through holders 0 to 4 and through lefts 100 to 340 in steps of 40, all of
            // them over the truck.
            ShapesBase s = Drop(n % 5, 100 + 40 * (n % 7));
            Poll((c, i) => i.Score != before);
            // A "Shape_10" name is 8 characters long, so 44 characters marks a kind from 10 to 14,
            // one more than a single-digit kind.
            if (s.Name.Length == "Shape_10".Length + 36)
            {
                Assert.Equal(before + s.point, Ui((c, i) => i.Score));
                return;
            }
        }
        Assert.Fail("no shape of kinds 10 to 14 came");
    }

    [Fact]
    public void FlushAt1000LevelsUpClearsShapesAndResumes()
    {
        ShapesBase a = Drop(0, 200);
        Poll((c, i) => i.Score == a.point);
        // Reaching 1000 points triggers the flush: the game moves to level 2 and the landed
        // shape's content is hidden.
        Ui((c, i) => i.Score = 1000);
        Poll((c, i) => i.Level == 2 && ((Canvas)a.Content).Children[0].Visibility == Visibility.Collapsed);
        Ui((c, i) =>
        {
            // After the flush, 83 degrees puts the needle back at zero points and the timer is
            // full again.
            Assert.Equal(83, c.scoreMeter.NeedleAngleProjection.RotationZ);
            Assert.Equal(Visibility.Collapsed, c.bonusTicker.Visibility);
            Assert.Equal(60, c.timer_progbar.Value);
            return i.Draglimit_y;
        });
        ShapesBase b = Drop(1, 200);
        int score = Ui((c, i) => i.Score);
        Poll((c, i) => i.Score == score + b.point);
    }

    [Fact]
    public void PauseOpensDialStopsPlayAndClickResumes()
    {
        Drop(0, 200);
        Poll((c, i) => i.Time < 60);
        // Page point 590,630 is the pause button.
        Plugin.Mouse("down", 590, 630);
        int time = Ui((c, i) => i.Time);
        Assert.True(Ui((c, i) => Dial(c).Visibility == Visibility.Visible && Dial(c).PauseImage.Visibility == Visibility.Visible && Physics(c).PauseSimulation));
        Thread.Sleep(1500);
        // The level time must not move while the game is paused.
        Assert.Equal(time, Ui((c, i) => i.Time));
        // Any click on the dial dismisses it, since the dial covers the game, and the timer then
        // runs again.
        Plugin.Mouse("down", 100, 100);
        Poll((c, i) => Dial(c).Visibility == Visibility.Collapsed && !Physics(c).PauseSimulation && i.Time < time);
    }

    [Fact]
    public void RestartButtonAndPlayDialAfterGameOverStartFreshGame()
    {
        MainCanvas first = Ui((c, i) => c);
        Ui((c, i) => i.Score = 100);
        // Page point 540,630 is the restart button; it replaces the MainCanvas with a fresh one at
        // score 0.
        Plugin.Mouse("down", 540, 630);
        Poll((c, i) => c != first && c.txt_points.Text == "0" && Waiting(c, 4) != null);
        MainCanvas second = Ui((c, i) => c);
        // With one life left, the next water drop ends the game, and clicking that dial also
        // starts a new game.
        Ui((c, i) => i.Life = 1);
        Drop(0, 440);
        Poll((c, i) => Dial(c).Visibility == Visibility.Visible);
        Plugin.Mouse("down", 100, 100);
        Poll((c, i) => c != second && Waiting(c, 4) != null);
    }

    [Fact]
    public void MuteIsKeptAcrossRestartAndUnmute()
    {
        // Page point 640,630 is the mute button. The choice is saved under "mute" in isolated
        // storage and is still in effect after the restart.
        Plugin.Mouse("down", 640, 630);
        Assert.True(Ui((c, i) => c.Mute.Visibility == Visibility.Visible && c.media.IsMuted && (bool)IsolatedStorageSettings.ApplicationSettings["mute"]));
        MainCanvas first = Ui((c, i) => c);
        Plugin.Mouse("down", 540, 630);
        Poll((c, i) => c != first && c.Mute.Visibility == Visibility.Visible && c.media.IsMuted);
        Plugin.Mouse("down", 640, 630);
        Assert.True(Ui((c, i) => c.Mute.Visibility == Visibility.Collapsed && !c.media.IsMuted && !(bool)IsolatedStorageSettings.ApplicationSettings["mute"]));
    }

    [Fact]
    public void PageCallsResetAndUpdateAndErrorsGoToThePage()
    {
        MainCanvas first = Ui((c, i) => c);
        // ResetGame from the page builds a new canvas, and UpdateCanvas makes the page's
        // LayoutRoot visible again.
        Plugin.CallScript("ResetGame");
        Poll((c, i) => c != first && Waiting(c, 4) != null);
        Plugin.Run(() => ((MainPage)Application.Current.RootVisual).LayoutRoot.Visibility = Visibility.Collapsed);
        Plugin.CallScript("UpdateCanvas");
        Assert.Equal(Visibility.Visible, Plugin.Get(() => ((MainPage)Application.Current.RootVisual).LayoutRoot.Visibility));
        // An exception on the UI thread reaches the page as an eval call that throws an Error
        // holding the message.
        Plugin.Run(() => { throw new InvalidOperationException("boom"); });
        Poll((c, i) => script.Any(s => s.StartsWith("eval(throw new Error(\"Unhandled Error in Silverlight Application boom")));
    }

    // A shape waiting at holder k.
    static ShapesBase Waiting(MainCanvas c, int k)
    {
        // Exact double comparison works here because holders place shapes at left 620 and top 60 +
        // 70k; for example, k 2 gives top 200.
        return c.LayoutRoot.Children.OfType<ShapesBase>().FirstOrDefault(s => (double)s.GetValue(Canvas.LeftProperty) == 620 && (double)s.GetValue(Canvas.TopProperty) == 60 + 70 * k);
    }

    // Drags the shape of holder k to (left, 60) and lets go, once the game takes a new press.
    static ShapesBase Drop(int k, double left)
    {
        Poll((c, i) => Waiting(c, k) != null);
        ShapesBase s = Ui((c, i) => Waiting(c, k));
        Thread.Sleep(250);
        // The press lands 20 pixels inside holder k's corner, so the move and release at left +
        // 20, 80 leave the shape's corner at (left, 60).
        Plugin.Mouse("down", 640, 80 + 70 * k);
        Plugin.Mouse("move", left + 20, 80);
        Plugin.Mouse("up", left + 20, 80);
        return s;
    }

    static string Move(ShapesBase s, double x, double y)
    {
        Plugin.Mouse("move", x, y);
        return Plugin.Get(() => s.GetValue(Canvas.LeftProperty) + "," + s.GetValue(Canvas.TopProperty));
    }

    static bool Red(Shape e)
    {
        return ((SolidColorBrush)e.Fill).Color.Equals(Colors.Red);
    }

    static PlayDial Dial(MainCanvas c)
    {
        return c.LayoutRoot.Children.OfType<PlayDial>().Single();
    }

    static PhysicsControllerMain Physics(MainCanvas c)
    {
        return (PhysicsControllerMain)c.LayoutRoot.GetValue(PhysicsControllerMain.PhysicsControllerProperty);
    }

    static string BonusText(MainCanvas c)
    {
        TextBlock text = c.LayoutRoot.Children.OfType<BonusPoints>().Single().txtBonus;
        // Gives null when no text has been set; otherwise the "+" is stripped, so a flush popup
        // would read "Flush!".
        return text.Text == null ? null : text.Text.TrimStart('+');
    }

    // Reads the game on the UI thread: the canvas shown and its game state.
    static T Ui<T>(Func<MainCanvas, CGameInfo, T> read)
    {
        return Plugin.Get(() =>
        {
            // The game canvas is the first child of MainPage's LayoutRoot. A restart swaps it, so
            // each call reads the current canvas.
            MainCanvas c = (MainCanvas)((MainPage)Application.Current.RootVisual).LayoutRoot.Children[0];
            // The game state is read by reflection from the canvas's private objInfo field.
            return read(c, (CGameInfo)typeof(MainCanvas).GetField("objInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c));
        });
    }

    static void Poll(Func<MainCanvas, CGameInfo, bool> ok)
    {
        ScoreCardTests.Poll(() => Ui(ok));
    }
}
