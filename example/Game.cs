// The example: it plays the engine's part for the game's scripts, and no more. It registers the
// ManagerVarsContainer asset and builds the scenes as the engine would load them (blank placeholder
// art), runs frames at about 60 a second and carries out the typed commands of README.md.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// The constructor resets Engine, sets an 800 by 1440 screen, registers the vars asset and the two
/// scene builders, loads Launch and runs one frame before any command is read. Do splits a command
/// line and sets Input, selects in the EventSystem or calls into a UI component found by name. Time
/// then moves on through Frame, whose one Stopwatch holds each frame to about a sixtieth of a
/// second. Show walks the hierarchy from its roots and prints what is active. The static builders
/// create named objects and fill the panel scripts' public fields.
/// </summary>
public class Game
{
    readonly string host;
    readonly int port;
    /// <summary>
    /// Measures the time since the last frame ended, so Frame sleeps only what is left of the 1/60
    /// s budget.
    /// </summary>
    readonly Stopwatch clock = Stopwatch.StartNew();

    public Game(string host, int port)
    {
        this.host = host;
        this.port = port;
        Engine.Reset();
        // With the camera's orthographicSize of 7.2, the 1440-pixel height spans 14.4 world units,
        // so one unit is 100 pixels and the 800-pixel width is 8 units.
        Screen.width = 800;
        Screen.height = 1440;
        Engine.Assets["ManagerVarsContainer"] = Vars();
        Engine.Scenes["Launch"] = BuildLaunch;
        Engine.Scenes["mainScene"] = BuildMain;
        SceneManager.LoadScene("Launch");
        // One frame runs right after the load, so the first typed command meets a scene that has
        // already stepped once.
        Frame();
    }

    /// <summary>Carries out one command and returns what it prints.</summary>
    public string Do(string line)
    {
        // RemoveEmptyEntries keeps repeated spaces from making empty arguments; a blank line gives
        // an empty array, FirstOrDefault gives null, and the help text is returned.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault())
        {
            case "click":
                // The optional third word is a 1-based index among the active matches, e.g. "click
                // btn_Back 2" picks the second active btn_Back, since several panels have one.
                Button button = Find<Button>(a[1], a.Length > 2 ? int.Parse(a[2]) : 1);
                if (button == null) return "no active button " + a[1] + "\n";
                // Selects the button first, so handlers that read EventSystem.current's selected
                // object see the clicked one.
                EventSystem.current.SetSelectedGameObject(button.gameObject);
                // Through Try, an exception in a click handler is logged and the command still
                // gets its closing frame.
                Try(button.onClick.Invoke);
                break;
            case "type":
                InputField field = Find<InputField>(a[1], 1);
                if (field == null) return "no active input field " + a[1] + "\n";
                // The text is cut from the raw line just after the name and one space, so inner
                // spaces survive ("type duihuanmaInput AB C" appends "AB C"). Characters go in one
                // Append at a time, so a per-character rule on the field sees each one.
                foreach (char c in line.Substring(line.IndexOf(a[1]) + a[1].Length + 1)) Try(() => field.Append(c));
                break;
            case "swipe":
                // A press at the first point gets a frame of its own, so scripts see the press and
                // the release as separate frames. The release at the second point is seen in the
                // frame run after the switch.
                Input.mousePosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
                Input.mouseDown = true;
                Frame();
                Input.mousePosition = new Vector3(float.Parse(a[3]), float.Parse(a[4]), 0);
                Input.mouseUp = true;
                break;
            case "key":
                // Needs the exact KeyCode name, e.g. Escape; scripts see the key in the frame run
                // after the switch.
                Input.key = Enum.Parse<KeyCode>(a[1]);
                break;
            case "wait":
                // Starts at 1 because one more frame runs after the switch. For "wait 0.5", the
                // rounded 30 gives 29 frames here plus that one, 30 in all. The loop stops early
                // once a script sets Engine.Quit.
                for (int i = 1; i < Math.Round(float.Parse(a[1]) * 60) && !Engine.Quit; i++) Frame();
                break;
            case "show":
                // Runs a frame first, so the printout includes the last command's effects; it
                // returns before the trailing frame.
                Frame();
                return Show();
            case "quit":
                // Program's read loop checks Engine.Quit and stops; no frame is run.
                Engine.Quit = true;
                return "";
            default:
                return "commands: click NAME [N], type NAME TEXT, swipe X1 Y1 X2 Y2, key Escape, wait SECONDS, show, quit\n";
        }
        // Each command that breaks out of the switch gets exactly one frame here, and that is when
        // the input set above is read.
        Frame();
        return "";
    }

    /// <summary>One frame of the engine, paced to about 60 a second of real time.</summary>
    public void Frame()
    {
        Engine.Frame();
        // Budget minus elapsed time: after 5 ms of work, left is about 11.67 ms of sleep. Over
        // budget, left is negative and there is no sleep and no catch-up.
        double left = 1000.0 / 60 - clock.Elapsed.TotalMilliseconds;
        if (left > 0) Thread.Sleep(TimeSpan.FromMilliseconds(left));
        // Restarted after sleeping, so time spent waiting for the next typed line also counts. The
        // first frame after a pause therefore does not sleep.
        clock.Restart();
    }

    /// <summary>The screen: active texts, buttons and input fields, and where the sprites stand.</summary>
    public string Show()
    {
        StringBuilder s = new StringBuilder();
        // Only roots start a walk; children are reached by the recursion, so each object prints
        // once, in Engine.Objects order.
        foreach (GameObject o in Engine.Objects.Where(o => o.transform.parent == null)) Show(o, s);
        return s.ToString();
    }

    static void Show(GameObject o, StringBuilder s)
    {
        // Returning here also skips the children, so an inactive parent hides its whole subtree,
        // as activeInHierarchy would.
        if (!o.activeSelf) return;
        Text text = o.GetComponent<Text>();
        InputField field = o.GetComponent<InputField>();
        SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
        // Empty labels are left out. Input fields always print, in brackets, even when empty.
        if (text != null && text.text != "") s.AppendLine(o.name + ": " + text.text);
        if (field != null) s.AppendLine(o.name + ": [" + field.text + "]");
        if (o.GetComponent<Button>() != null) s.AppendLine("<" + o.name + ">");
        // The cast to Vector2 drops z from the printed position.
        if (sprite != null) s.AppendLine(o.name + " " + sprite.sprite.name + " " + (Vector2)o.transform.position);
        foreach (Transform child in o.transform) Show(child.gameObject, s);
    }

    static T Find<T>(string name, int n) where T : Component
    {
        // Objects without a T are dropped before counting, so n counts only matches that have the
        // component. Skip with n of 0 or less skips nothing and returns the first match.
        return Engine.Objects.Where(o => o.activeInHierarchy && o.name == name).Select(o => o.GetComponent<T>()).Where(c => c != null).Skip(n - 1).FirstOrDefault();
    }

    static void Try(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        // Passing active false gives an object that starts hidden; it is used for panels and
        // buttons that the scripts reveal later.
        o.SetActive(active);
        return o;
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text t = Ui<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    /// <summary>A panel script on its own object, over a child of the same name that it shows and hides.</summary>
    static T Panel<T>(Transform canvas, out Transform panel, bool shown = true) where T : Component, new()
    {
        // Only the child takes the shown flag. The script's own object stays active, so the script
        // keeps running while its panel is hidden.
        T script = Ui<T>(typeof(T).Name, canvas);
        panel = Obj(typeof(T).Name, script.transform, shown).transform;
        return script;
    }

    /// <summary>
    /// These sprites carry only a name, which is what Show prints.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static ManagerVars Vars()
    {
        ManagerVars vars = ScriptableObject.CreateInstance<ManagerVars>();
        vars.bounceClip = new AudioClip { name = "弹射音效" };
        vars.scoreClip = new AudioClip { name = "得分音效" };
        vars.failClip = new AudioClip { name = "失败音效" };
        vars.buttonClip = new AudioClip { name = "按钮音效" };
        vars.backMusicClip = new AudioClip { name = "背景音乐" };
        vars.diqiuImage = Art("地球");
        vars.taiyangImage = Art("太阳");

        Transform rank = Obj("aRank").transform;
        Label("rankText", rank, "");
        Label("name", rank, "");
        Label("Text", rank, "");
        vars.aRankPre = Engine.Prefab(rank.gameObject);

        Transform item = Ui<Button>("ShopItem", null).transform;
        Label("typeID", item, "", false);
        Label("itemID", item, "", false);
        Ui<Image>("item", item);
        Label("Text", Ui<Image>("Image", item).transform, "");
        Label("duihuanma", item, "兑换码解锁");
        Label("yaoqingma", item, "邀请好友解锁");
        Label("itemName", item, "");
        vars.ShopItemPre = Engine.Prefab(item.gameObject);
        return vars;
    }

    static void Camera()
    {
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        // At z -10 the camera sits in front of the sprites, which stay at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 7.2f;
    }

    static void Hint(Transform canvas)
    {
        HintPanel hint = Panel<HintPanel>(canvas, out Transform panel);
        hint.mHintPanel = panel.gameObject;
        hint.text_Hint = Label("text_Hint", panel, "");
    }

    void BuildLaunch()
    {
        Camera();
        // GameManager and SocketManager are built only in Launch; SocketManager calls
        // DontDestroyOnLoad in Awake so the connection lasts into mainScene.
        Obj("GameManager").AddComponent<GameManager>();
        SocketManager socket = Obj("SocketManager").AddComponent<SocketManager>();
        // SocketManager.Awake connects with host and port, so these fields must be set before its
        // Awake runs.
        socket.host = host;
        socket.port = port;
        Transform canvas = Obj("Canvas").transform;
        Launch launch = Ui<Launch>("Launch", canvas);
        launch.Mask = Ui<Image>("Mask", canvas);
        launch.Mask.color = Color.black;
        launch.text_checkUpdate = Label("text_checkUpdate", canvas, "正在检查更新……");
        launch.text_needUpdate = Label("text_needUpdate", canvas, "发现新版本，请下载最新版本");
        // The button is a child of text_needUpdate, so hiding that text also hides the button.
        launch.btn_DownLoad = Ui<Button>("btn_DownLoad", launch.text_needUpdate.transform);
        launch.DontUpdateText = Label("DontUpdateText", canvas, "已是最新版本，正在进入游戏……");
        launch.ErWeiMa = Ui<Image>("ErWeiMa", canvas);
        // Each scene builds its own HintPanel, so Hint events have a listener in both scenes.
        Hint(canvas);
        WaitPanel wait = Panel<WaitPanel>(canvas, out Transform panel);
        wait.mWaitPanel = panel.gameObject;
        // text_Wait is not stored on WaitPanel; it only shows while mWaitPanel is active.
        Label("text_Wait", panel, "加载中……");
    }

    void BuildMain()
    {
        Camera();
        // p is reused: each Panel call sets it to that panel's child before its controls are hung
        // under it.
        Transform canvas = Obj("Canvas").transform, p;

        MainPanel main = Panel<MainPanel>(canvas, out p);
        main.mMainPanel = p.gameObject;
        main.btnStart = Ui<Button>("btnStart", p);
        main.btnRank = Ui<Button>("btnRank", p);
        main.btnShop = Ui<Button>("btnShop", p);
        main.btnRule = Ui<Button>("btnRule", p);
        main.btnAbout = Ui<Button>("btnAbout", p);
        main.text_username = Label("text_username", p, "");
        main.text_yaoqingma = Label("text_yaoqingma", p, "");

        GamePanel game = Panel<GamePanel>(canvas, out p);
        game.mGamePanel = p.gameObject;
        game.text_Score = Label("text_Score", p, "");

        GameOverPanel over = Panel<GameOverPanel>(canvas, out p);
        over.mGameOverPanel = p.gameObject;
        over.text_EndScore = Label("text_EndScore", p, "");
        over.text_ChangeScore = Label("text_ChangeScore", p, "");
        over.btn_Again = Ui<Button>("btn_Again", p);
        over.btn_Home = Ui<Button>("btn_Home", p);

        RankPanel rank = Panel<RankPanel>(canvas, out p);
        rank.mRankPanel = p.gameObject;
        // These three buttons are not assigned to any RankPanel field here.
        Ui<Button>("btn_Back", p);
        Ui<Button>("AllRankBtn", p);
        Ui<Button>("DayRankBtn", p);
        Transform content = Obj("RankContent", p).transform;
        // Only the Content under AllRankScrollRect goes to rank.content; the DayRankScrollRect
        // one, of the same name, is left unassigned.
        rank.content = Obj("Content", Obj("ViewPoint", Obj("AllRankScrollRect", content).transform).transform);
        Obj("Content", Obj("ViewPoint", Obj("DayRankScrollRect", content).transform).transform);
        rank.errorTip = Label("errorTip", p, "暂无排行榜数据").gameObject;

        // Unlike the other panels, the shop's child starts hidden here, and its action buttons
        // below start inactive too.
        ShopPanel shop = Panel<ShopPanel>(canvas, out p, false);
        shop.mShopPanel = p.gameObject;
        shop.btn_Back = Ui<Button>("btn_Back", p);
        shop.btn_Buy = Ui<Button>("btn_Buy", p, false);
        shop.btn_Use = Ui<Button>("btn_Use", p, false);
        shop.btn_yaoqing = Ui<Button>("btn_yaoqing", p, false);
        shop.btn_duihuanma = Ui<Button>("btn_duihuanma", p, false);
        shop.ItemContent = Obj("ItemContent", p);
        shop.TypeContent = Obj("TypeContent", p);
        shop.Diamond = Obj("Diamond", p);
        shop.duihuanmaPanel = Obj("duihuanmaPanel", p, false);
        shop.duihuanmaInput = Ui<InputField>("duihuanmaInput", shop.duihuanmaPanel.transform);
        // InputFieldRule sits on the same object as the redeem-code field.
        shop.duihuanmaInput.gameObject.AddComponent<InputFieldRule>();
        shop.btn_duihuanmaBack = Ui<Button>("btn_duihuanmaBack", shop.duihuanmaPanel.transform);
        shop.btn_sendDuihuanma = Ui<Button>("btn_sendDuihuanma", shop.duihuanmaPanel.transform);

        RulePanel rule = Panel<RulePanel>(canvas, out p);
        rule.mRulePanel = p.gameObject;
        rule.btn_Back = Ui<Button>("btn_Back", p);
        rule.text_Rule = Label("text_Rule", p, "滑动屏幕放置反射板，让流星弹进目标得分；流星飞出场地则本局结束。").gameObject;

        AboutPanel about = Panel<AboutPanel>(canvas, out p);
        about.mAboutPanel = p.gameObject;
        about.btn_Back = Ui<Button>("btn_Back", p);
        Label("text_About", p, "流星反弹 1.0");

        Hint(canvas);

        GameObject board = Obj("FanSheBan");
        board.tag = "FanSheBan";
        board.AddComponent<FanSheBan>();
        board.AddComponent<SpriteRenderer>().sprite = Art("反射板");
        // As long as the swipe: the width scale is the swipe's length times ratioForScale.
        board.AddComponent<BoxCollider2D>().size = new Vector2(1 / 0.283333332f, 1 / 0.283333332f);

        GameObject target = Obj("Target");
        target.tag = "Target";
        TargetMgn targetMgn = target.AddComponent<TargetMgn>();
        targetMgn.TargetPiFu = target.AddComponent<SpriteRenderer>();
        targetMgn.TargetPiFu.sprite = Art("目标");
        target.AddComponent<CircleCollider2D>();

        GameObject meteor = Obj("LIuXing");
        LIuXingMgn liuXing = meteor.AddComponent<LIuXingMgn>();
        liuXing.Trail = Obj("Trail", meteor.transform);
        liuXing.m_AudioSource = meteor.AddComponent<AudioSource>();
        // The meteor gets the board object directly, besides the board's FanSheBan tag.
        liuXing._FanSheBan = board;
        meteor.AddComponent<SpriteRenderer>().sprite = Art("流星");
    }
}
