/*
 * The main menu panel. Awake shows it, registers its show and hide handlers with EventCenter,
 * wires the five buttons, and fills the username and yaoqingma texts from GameData. Every button
 * broadcasts PlayClickAudio and then the event that opens another panel. The rank button also
 * requests leaderboard data, but only when a socket is connected and the player is logged in.
 * Start skips the menu when GameManager.IsAgainGame is set. Starting a game shifts the panel 100
 * units right, waits 0.2 s, sets the game flags, moves the panel back and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using ProtoBuf;

public class MainPanel : MonoBehaviour {
    public GameObject mMainPanel;
    private ManagerVars vars;
    public Button btnStart;
    public Button btnRank;
    public Button btnShop;
    public Button btnRule;
    public Button btnAbout;
    public Text text_username;
    public Text text_yaoqingma;
    /// <summary>
    /// 绑定监听方法
    /// </summary>
    private void Awake()
    {
        // The panel starts active so the menu shows on first load. Start may hide it again for a
        // replay.
        mMainPanel.SetActive(true);
        vars = ManagerVars.GetManagerVars();
        //绑定监听器
        EventCenter.AddListener(EventDefine.ShowMainPanel, ShowMainPanel);
        EventCenter.AddListener(EventDefine.HideMainPanel, HideMainPanel);

       
        btnStart.onClick.AddListener(OnStartButtonClick);
        btnRank.onClick.AddListener(OnRankButtonClick);
        btnShop.onClick.AddListener(OnShopButtonClick);
        btnRule.onClick.AddListener(OnRuleButtonClick);
        btnAbout.onClick.AddListener(OnAboutButtonClick);

        // These texts are read only once, in Awake. Later changes in GameData do not show here.
        text_username.text = GameData.Instance.Getusername();
        text_yaoqingma.text = GameData.Instance.GetselfYaoQingMa();

    }

    /// <summary>
    /// 解绑监听方法
    /// </summary>
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowMainPanel, ShowMainPanel);
        EventCenter.RemoveListener(EventDefine.HideMainPanel, HideMainPanel);
    }
    void ShowMainPanel()
    {
        mMainPanel.SetActive(true);
    }
    void HideMainPanel()
    {
        mMainPanel.SetActive(false);
    }
    void Start() {
        //开始本轮游戏
        if (GameManager.Instance.IsAgainGame)
        {
            // A replay goes straight to the game panel and hides the menu, so the player never
            // sees it.
            EventCenter.Broadcast(EventDefine.ShowGamePanel);
            mMainPanel.SetActive(false);
        }
    }
    void OnStartButtonClick() {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        EventCenter.Broadcast(EventDefine.ShowGamePanel);
        // This +100 offset on x is undone by the -100 in delayForStart, so the two numbers must
        // match. For example, x goes 0, then 100, then back to 0 after 0.2 s.
        transform.position = new Vector2(transform.position.x + 100, transform.position.y);

        //延迟开始游戏
        StartCoroutine(delayForStart());
	}

    void OnRankButtonClick() {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        EventCenter.Broadcast(EventDefine.ShowRankPanel);
        // The null checks come first and short-circuit before IsConnected is read. If the check
        // fails, no request is sent. RankPanel then shows its error tip.
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null&&SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
        {
            NetworkController.RequestLeaderBoard();
        }
	}

    void OnShopButtonClick() {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        EventCenter.Broadcast(EventDefine.ShowShopPanel);
    }
    void OnRuleButtonClick() {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        EventCenter.Broadcast(EventDefine.ShowRulePanel);
    }
    void OnAboutButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        EventCenter.Broadcast(EventDefine.ShowAboutPanel);
    }

	//延迟开始游戏
	IEnumerator delayForStart(){
        yield return new WaitForSeconds(0.2f);
        // The flags are set before the panel is hidden, and only after the 0.2 s wait.
        GameManager.Instance.IsGameStarted = true;
        GameManager.Instance.IsGameOver = false;
        transform.position = new Vector2(transform.position.x - 100, transform.position.y);
        mMainPanel.SetActive(false);
    }
}
