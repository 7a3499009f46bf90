using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shown when the meteor leaves the field. GameManager.SetEndScore has already settled the score,
/// so the total and this round's change are read from it.
/// </summary>
public class GameOverPanel : MonoBehaviour {
    public GameObject mGameOverPanel;
    public Text text_EndScore;
    public Text text_ChangeScore;
    public Button btn_Again;
    public Button btn_Home;
    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EventDefine.ShowGameOverPanel, Show);
        btn_Again.onClick.AddListener(OnAgainButtonClick);
        btn_Home.onClick.AddListener(OnHomeButtonClick);
        mGameOverPanel.SetActive(false);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowGameOverPanel, Show);
    }
    void Show()
    {
        mGameOverPanel.SetActive(true);
        text_EndScore.text = GameManager.Instance.GetEndScore().ToString();
        int changeNum = GameManager.Instance.changeNum;
        text_ChangeScore.text = (changeNum >= 0 ? "+" : "") + changeNum;
        //上传分数
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
        {
            NetworkController.RequestUpdatePlayer();
        }
    }
    /// <summary>
    /// Reloads the scene; MainPanel.Start sees IsAgainGame and opens the game panel at once.
    /// </summary>
    void OnAgainButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        GameManager.Instance.IsAgainGame = true;
        GameManager.Instance.IsGameOver = false;
        SceneManager.LoadScene("mainScene");
    }
    void OnHomeButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        GameManager.Instance.IsGameStarted = false;
        GameManager.Instance.IsGameOver = false;
        GameManager.Instance.IsAgainGame = false;
        EventCenter.Broadcast(EventDefine.HideGamePanel);
        mGameOverPanel.SetActive(false);
        EventCenter.Broadcast(EventDefine.ShowMainPanel);
    }
}
