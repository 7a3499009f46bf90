/*
 * Runs the example's game end to end against a GameServer. Each test builds a Play, sends text
 * commands such as wait, click, swipe, type and key through Game.Do, and checks the text that show
 * returns. It also checks the GameManager and GameData singletons and the server's PlayerInfo
 * records. Engine, Input and those singletons are static, so the tests run one at a time and
 * Play.Dispose resets the engine after each one. Lay and Clear aim a swipe that puts the reflector
 * in the meteor's path, Px turns world units into swipe pixels, and PlayRound waits out a round.
 */
using System;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of DESIGN.md through the example's scenes and the server stand-in, at the example's
/// pace of about 60 frames a second.
/// </summary>
public class GameTests
{
    [Fact]
    public void Launch_logs_in_and_the_menu_opens_each_panel()
    {
        using Play p = new Play();
        p.Do("wait 1");
        Assert.Equal(0, Find("Mask").GetComponent<UnityEngine.UI.Image>().color.a);
        p.Do("wait 5.2");
        Assert.Contains("DontUpdateText", p.Screen);
        Assert.True(GameManager.Instance.IsLogin);
        // The server's record for the device identifier and the saved password must hold the same
        // id and selfyaoqingma that GameData keeps.
        PlayerInfo stored = p.Server.Login(SystemInfo.deviceUniqueIdentifier, GameData.Instance.GetPassword());
        Assert.Equal(stored.id, GameData.Instance.GetID());
        Assert.Equal(stored.selfyaoqingma, GameData.Instance.GetselfYaoQingMa());

        // The waits now total 1 + 5.2 + 4.2 = 10.4 s, which is past the 10.3 s that Play.Menu
        // allows for the menu to appear.
        p.Do("wait 4.2");
        Assert.Contains("text_username: " + stored.username + "\ntext_yaoqingma: " + stored.selfyaoqingma, p.Screen);
        // Each entry is a button and a text seen only while its panel is open, split at the space.
        // btn_Back must hide that text again.
        foreach (string panel in new[] { "btnRule text_Rule", "btnAbout text_About", "btnShop 太阳" })
        {
            string[] a = panel.Split(' ');
            p.Do("click " + a[0]);
            Assert.Contains(a[1], p.Screen);
            p.Do("click btn_Back");
            Assert.DoesNotContain(a[1], p.Screen);
        }
        p.Do("key Escape");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void An_empty_or_other_server_version_asks_for_the_update_and_download()
    {
        // Neither an empty version nor 1.1 matches the client's 1.0 set in Play. Only the 1.1 run
        // goes on to the download button.
        foreach (string version in new[] { "", "1.1" })
        {
            using Play p = new Play(version);
            p.Do("wait 5.2");
            Assert.Contains("text_needUpdate", p.Screen);
            Assert.DoesNotContain("text_checkUpdate", p.Screen);
            Assert.False(GameManager.Instance.IsLogin);
            if (version == "") continue;

            AndroidJavaObject.Installed.Clear();
            p.Do("click btn_DownLoad");
            Assert.Contains("尚未安装TAPTAP，无法跳转！", p.Screen);
            AndroidJavaObject.Installed.Add("com.taptap");
            p.Do("click btn_DownLoad");
            Assert.Equal("com.taptap", AndroidJavaObject.Started.Last());
        }
    }

    [Fact]
    public void Launch_without_server_or_socket_manager_hints_for_a_while()
    {
        // The server is stopped before the client starts, so connecting fails. The hint is up by
        // 2.1 s and gone 1.5 s later.
        using (Play p = new Play(serverUp: false))
        {
            p.Do("wait 2.1");
            Assert.Contains("连接服务器失败，请检查网络！", p.Screen);
            p.Do("wait 1.5");
            Assert.DoesNotContain("text_Hint", p.Screen);
        }
        using (Play p = new Play())
        {
            UnityEngine.Object.Destroy(SocketManager.Instance.gameObject);
            p.Do("wait 2.1");
            Assert.Contains("包体异常，请重新启动游戏！", p.Screen);
        }
    }

    [Fact]
    public void A_swipe_lays_the_reflector_and_bounces_the_meteor_into_the_target()
    {
        using Play p = new Play().Menu();
        p.Do("click btnStart");
        Assert.Contains("text_Score: 0", p.Screen);
        p.Do("wait 0.2");
        Assert.True(GameManager.Instance.IsGameStarted);

        // Place, width and angle: the midpoint, the swipe's length, turned along it; hidden 1 s later.
        Transform board = Find("FanSheBan").transform;
        // Read through Px's mapping (100 pixels a unit, pixel 400, 720 at the origin), the swipe
        // runs from (-1, 6.3) to (1, 6.9). That gives a midpoint of (0, 6.6), a length of √(2² +
        // 0.6²) ≈ 2.088, and a slope of atan2(0.6, 2) ≈ 16.7°, which the board reports as 196.7°.
        p.Do("swipe 300 1350 500 1410");
        Assert.Equal(new Vector2(0, 6.6f), (Vector2)board.position);
        Assert.Equal(2.088f * 0.28333f, board.localScale.x, 3);
        Assert.Equal(196.7f, board.eulerAngles.z, 1);
        // 1.05 s is just past the 1 s hide, and (7, 0) is where the hidden board is parked.
        p.Do("wait 1.05");
        Assert.Equal(new Vector2(7, 0), (Vector2)board.position);

        // A reflector just ahead of the meteor, turned so that it bounces toward the target, which
        // is set 2 off the meteor's way on the centre's side, so that no direct hit comes first.
        Vector2 target = default;
        int before = GameManager.Instance.GetScore();
        Lay(p, (at, d) =>
        {
            Vector2 side = new Vector2(-d.y, d.x);
            if (Vector2.Dot(side, at) > 0) side = -side;
            Find("Target").transform.position = target = at + side * 2;
            return side;
        });
        Assert.Equal(new Vector2(7, 0), (Vector2)board.position);
        // This allows up to 80 waits of 0.1 s, 8 s in all, for the score to rise.
        for (int i = 0; i < 80 && GameManager.Instance.GetScore() == before; i++) p.Do("wait 0.1");
        Assert.Contains("text_Score: " + (before + 1), p.Screen);
        Assert.NotEqual(target, (Vector2)Find("Target").transform.position);

        // A touch lays it too, and the turn does not add to the last one.
        Input.touch = new Touch { phase = TouchPhase.Began, position = new Vector2(100, 1400) };
        // Each touch phase needs its own frame, since Input is cleared at the end of every frame.
        p.Game.Frame();
        Input.touch = new Touch { phase = TouchPhase.Ended, position = new Vector2(300, 1400) };
        p.Game.Frame();
        // Pixels (100, 1400) and (300, 1400) are world (-3, 6.8) and (-1, 6.8). That gives a
        // midpoint of (-2, 6.8) and a level line, which the board reports as 180°.
        Assert.Equal(new Vector2(-2, 6.8f), (Vector2)board.position);
        Assert.Equal(180, board.eulerAngles.z, 1);
    }

    [Fact]
    public void The_round_ends_settled_and_uploaded_then_home_or_again()
    {
        using Play p = new Play().Menu();
        string account = GameData.Instance.GetAccount(), password = GameData.Instance.GetPassword();
        EventCenter.Broadcast(EventDefine.InitPlayerData, new PlayerInfo { score = 50 });
        p.Do("click btnStart");
        p.Do("wait 0.2");

        // Turned aside, off the centre and clear of the target, the meteor keeps to the reflected
        // line.
        Vector2 heading = Lay(p, (at, d) =>
        {
            Vector2 target = Find("Target").transform.position, side = new Vector2(-d.y, d.x);
            // A laying point is taken only when it lies 2 to 5 from the centre. The meteor's path,
            // from its current place to 0.8 past the point, must also keep 0.7 off the target.
            if (at.magnitude < 2 || at.magnitude > 5 || !Clear(at - d * 0.8f, d, 1.6f, target, 0.7f)) return null;
            foreach (Vector2 way in new[] { side, -side })
                if (Clear(at, way, 9, target, 0.7f) && Clear(at, way, 9, FanSheBan.hidePos, 1)) return way;
            return null;
        });
        // (-sin, cos) of the board's angle is its normal. 0.2 s later the meteor must move along
        // the old heading reflected about that normal, within 0.005.
        float turn = Find("FanSheBan").transform.eulerAngles.z * MathF.PI / 180;
        Vector2 m1 = Find("LIuXing").transform.position;
        p.Do("wait 0.2");
        Vector2 moved = ((Vector2)Find("LIuXing").transform.position - m1).normalized;
        Assert.True((moved - Vector2.Reflect(heading, new Vector2(-MathF.Sin(turn), MathF.Cos(turn)))).magnitude < 0.005f);
        PlayRound(p);
        int change = GameManager.Instance.changeNum;
        Assert.InRange(change, -5, 9);
        Assert.Contains("text_EndScore: " + (50 + change) + "\ntext_ChangeScore: " + (change >= 0 ? "+" : "") + change, p.Screen);
        Assert.Equal(50 + change, p.Server.Login(account, password).score);

        p.Do("click btn_Home");
        Assert.Contains("<btnStart>", p.Screen);
        Assert.DoesNotContain("text_Score", p.Screen);
        Assert.False(GameManager.Instance.IsGameStarted);
        p.Do("click btnStart");
        PlayRound(p);
        p.Do("click btn_Again");
        Assert.Contains("text_Score", p.Screen);
        Assert.DoesNotContain("<btnStart>", p.Screen);
        Vector2 meteor = Find("LIuXing").transform.position;
        p.Do("wait 0.2");
        Assert.NotEqual(meteor, (Vector2)Find("LIuXing").transform.position);

        // At 30 the round's hits count in full; above 30 the change is drawn from -5 up to, not
        // including, the hits.
        foreach (int score in new[] { 30, 31, 31, 31, 31, 31, 31, 31, 31 })
        {
            EventCenter.Broadcast(EventDefine.InitPlayerData, new PlayerInfo { score = score });
            // With four hits, the change at 30 must be exactly 4, and at 31 anything from -5 to 3.
            // The eight runs at 31 sample that draw.
            GameManager.Instance.increaseScore = 4;
            GameManager.Instance.SetEndScore();
            Assert.InRange(GameManager.Instance.changeNum, score == 30 ? 4 : -5, score == 30 ? 4 : 3);
            Assert.Equal(score + GameManager.Instance.changeNum, GameManager.Instance.GetEndScore());
        }
    }

    [Fact]
    public void The_leaderboard_lists_the_servers_order_or_the_error_tip()
    {
        using Play p = new Play();
        // Both accounts exist before the menu's login. The board then lists b's 20 above a's 5,
        // followed by a third account at 0.
        p.Server.Login("a", "x").score = 5;
        p.Server.Login("b", "x").score = 20;
        p.Menu();
        for (int open = 0; open < 2; open++)
        {
            p.Do("click btnRank");
            p.Do("wait 0.2");
            Assert.Contains("rankText: 1\nname: 玩家2\nText: 20\nrankText: 2\nname: 玩家1\nText: 5\nrankText: 3\nname: 玩家3\nText: 0\n", p.Screen);
            Assert.DoesNotContain("errorTip", p.Screen);
            // An empty load shows the tip; the next open hides it again.
            EventCenter.Broadcast(EventDefine.updateLeaderBoard, new ResponseLeaderBoard());
            Assert.Contains("errorTip", p.Screen);
            p.Do("click btn_Back");
        }
        p.Do("click btnRank");
        p.Do("click DayRankBtn");
        Assert.DoesNotContain("rankText", p.Screen);
        p.Do("click AllRankBtn");
        Assert.Contains("rankText: 3", p.Screen);
    }

    [Fact]
    public void The_shop_offers_by_ownership_and_an_invitation_unlocks_the_earth()
    {
        using Play p = new Play().Menu();
        p.Do("click btnShop");
        Assert.Contains("itemName: 地球", p.Screen);
        p.Do("click ShopItem 2");
        // Actions picks the shop's action buttons from the dump: item 2 offers btn_duihuanma and
        // item 1 offers btn_yaoqing.
        Assert.Equal("<btn_duihuanma>", Actions(p));
        p.Do("click ShopItem 1");
        Assert.Equal("<btn_yaoqing>", Actions(p));
        p.Do("click btn_yaoqing");
        p.Do("wait 0.2");
        Assert.Contains("还没有玩家使用你的邀请码！", p.Screen);
        Assert.Equal("", Actions(p));

        // A player whose usedyaoqingma equals this client's selfyaoqingma makes the next
        // btn_yaoqing succeed.
        p.Server.Login("friend", "x").usedyaoqingma = GameData.Instance.GetselfYaoQingMa();
        p.Do("click ShopItem 1");
        p.Do("click btn_yaoqing");
        p.Do("wait 0.2");
        Assert.Contains("邀请成功，获得地球！", p.Screen);
        Assert.Equal("1|", GameData.Instance.GethaveItems());
        p.Do("click ShopItem 1");
        Assert.Equal("<btn_Use>", Actions(p));
        p.Do("click btn_Use");
        p.Do("wait 0.2");
        Assert.Contains("Target 地球", p.Screen);
        Assert.Equal(1, p.Server.Login(GameData.Instance.GetAccount(), GameData.Instance.GetPassword()).currentUseItemID);
        p.Do("click ShopItem 1");
        Assert.Equal("", Actions(p));
    }

    [Fact]
    public void A_redeem_code_is_filtered_refused_then_accepted_once()
    {
        using Play p = new Play().Menu();
        p.Do("click btnShop");
        p.Do("click ShopItem 2");
        p.Do("click btn_duihuanma");
        // Only X, Y, Z and the first five CJK characters are kept. The spaces, the escaped
        // characters and the sixth CJK character are dropped.
        p.Do("type duihuanmaInput X Y\u2702\uE000\U0001F600\u0378Z一二三四五六");
        Assert.Contains("duihuanmaInput: [XYZ一二三四五]", p.Screen);
        p.Do("click btn_sendDuihuanma");
        p.Do("wait 0.2");
        Assert.Contains("兑换码无效！", p.Screen);

        p.Server.AddCode("XYZ一二三四五");
        p.Do("click btn_sendDuihuanma");
        p.Do("wait 0.2");
        Assert.Contains("兑换成功，获得太阳！", p.Screen);
        Assert.DoesNotContain("duihuanmaInput", p.Screen);
        Assert.Equal("2|", GameData.Instance.GethaveItems());
        p.Do("click ShopItem 2");
        Assert.Equal("<btn_Use>", Actions(p));
    }

    [Fact]
    public void Offline_the_rank_shows_its_tip_and_the_shop_hints()
    {
        using Play p = new Play().Menu();
        // Closing the client's socket takes the game offline while the server keeps running.
        SocketManager.Instance.mSocket.Close();
        p.Do("click btnRank");
        Assert.Contains("errorTip", p.Screen);
        p.Do("click btn_Back");
        p.Do("click btnShop");
        p.Do("click ShopItem 1");
        p.Do("click btn_yaoqing");
        Assert.Contains("当前没有连接服务器", p.Screen);
        p.Do("wait 1.5");
        p.Do("click ShopItem 2");
        p.Do("click btn_duihuanma");
        p.Do("click btn_sendDuihuanma");
        Assert.Contains("当前没有连接服务器", p.Screen);

        SocketManager.Instance = null;
        p.Do("click btnRank");
        Assert.Contains("errorTip", p.Screen);
    }

    /// <summary>
    /// Once <paramref name="aim"/> gives a way out for the meteor at a point 0.8 ahead of it, lays a
    /// reflector there that turns it that way and runs until the bounce; returns its heading before.
    /// </summary>
    static Vector2 Lay(Play p, Func<Vector2, Vector2, Vector2?> aim)
    {
        for (int tries = 0; ; tries++)
        {
            Vector2 m1 = Find("LIuXing").transform.position;
            p.Do("wait 0.05");
            Vector2 m2 = Find("LIuXing").transform.position;
            // Two samples 0.05 s apart give the heading d, and the board goes 0.8 ahead of the
            // later sample.
            Vector2 d = (m2 - m1).normalized, at = m2 + d * 0.8f;
            // A jump is a respawn after a hit, which gives no heading.
            Vector2? way = (m2 - m1).magnitude < 1 ? aim(at, d) : null;
            if (way != null)
            {
                // Normalizing way - d gives a normal n whose board reflects d into way. For d =
                // (1, 0) and way = (0, 1), n = (-1, 1)/√2, and d - 2(d·n)n = (0, 1). u runs along
                // the board.
                Vector2 n = (way.Value - d).normalized, u = new Vector2(-n.y, n.x);
                p.Do("swipe " + Px(at - u * 0.75f) + " " + Px(at + u * 0.75f));
                Transform board = Find("FanSheBan").transform;
                // This runs up to 50 frames, about 0.83 s, until the board is parked at hidePos
                // again.
                for (int i = 0; i < 50 && board.position != FanSheBan.hidePos; i++) p.Game.Frame();
                return d;
            }
            Assert.True(tries < 20);
            p.Do("wait 0.3");
        }
    }

    /// <summary>Whether the point stays off the way from <paramref name="from"/> along <paramref name="dir"/>.</summary>
    static bool Clear(Vector2 from, Vector2 dir, float length, Vector2 point, float radius)
    {
        // ahead is how far along dir the point lies. The point blocks when it lies between 0.5
        // behind from and length ahead, and nearer than radius to the line. For from (0, 0), dir
        // (1, 0), length 9 and radius 0.7, point (4, 0.5) blocks and (4, 1) does not.
        float ahead = Vector2.Dot(point - from, dir);
        return !(ahead > -0.5f && ahead < length && (point - from - dir * ahead).magnitude < radius);
    }

    static void PlayRound(Play p)
    {
        // Each hit on the way respawns the meteor, so a round may run long.
        for (int i = 0; i < 120 && !p.Screen.Contains("text_EndScore"); i++) p.Do("wait 0.5");
        Assert.True(GameManager.Instance.IsGameOver);
        p.Do("wait 0.2");
    }

    /// <summary>
    /// Gives the matching action lines of the dump, in order and joined with nothing between, or an
    /// empty string when none shows.
    /// </summary>
    static string Actions(Play p) => string.Concat(p.Screen.Split('\n').Where(l => l == "<btn_Buy>" || l == "<btn_Use>" || l == "<btn_yaoqing>" || l == "<btn_duihuanma>"));

    static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    /// <summary>
    /// Converts world units to pixels at 100 a unit, with the origin at pixel (400, 720): (0, 6.6)
    /// gives 400 1380.
    /// </summary>
    static string Px(Vector2 world) => $"{world.x * 100 + 400:F0} {world.y * 100 + 720:F0}";
}

/// <summary>A server stand-in on a free port and the example's game against it.</summary>
sealed class Play : IDisposable
{
    public readonly GameServer Server;
    public readonly Game Game;

    public Play(string serverVersion = "1.0", bool serverUp = true)
    {
        // Port 0 lets the server take a free port, which the client then reads back as
        // Server.Port.
        Server = new GameServer(0, serverVersion);
        Server.Start();
        if (!serverUp) Server.Stop();
        Application.version = "1.0";
        Game = new Game("127.0.0.1", Server.Port);
    }

    public string Screen => Game.Do("show");
    public string Do(string command) => Game.Do(command);
    public Play Menu() { Do("wait 10.3"); Assert.Contains("<btnStart>", Screen); return this; }
    /// <summary>
    /// Resets the static engine for the next test, then stops the server.
    /// </summary>
    public void Dispose() { Engine.Reset(); Server.Stop(); }
}
