/*
 * Shows the running score while a round is played, driven only by EventCenter: Awake subscribes
 * Show, Hide and the int-typed UpdateScoreText and starts hidden. Show fills the text from
 * GameManager's current score, so it is right before any update arrives. OnDestroy removes all
 * three with the same delegate types they were added with.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game panel. It shows the running total while a round is played.
/// </summary>
public class GamePanel : MonoBehaviour {
    public GameObject mGamePanel;
    public Text text_Score;
    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EventDefine.ShowGamePanel, Show);
        EventCenter.AddListener(EventDefine.HideGamePanel, Hide);
        EventCenter.AddListener<int>(EventDefine.UpdateScoreText, UpdateScoreText);
        mGamePanel.SetActive(false);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowGamePanel, Show);
        EventCenter.RemoveListener(EventDefine.HideGamePanel, Hide);
        EventCenter.RemoveListener<int>(EventDefine.UpdateScoreText, UpdateScoreText);
    }
    void Show()
    {
        mGamePanel.SetActive(true);
        text_Score.text = GameManager.Instance.GetScore().ToString();
    }
    void Hide()
    {
        mGamePanel.SetActive(false);
    }
    void UpdateScoreText(int score)
    {
        text_Score.text = score.ToString();
    }
}
