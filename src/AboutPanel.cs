/*
 * Keeps the About page hidden until the ShowAboutPanel event. btn_Back plays the click sound
 * through PlayClickAudio and hides the page again. OnDestroy unsubscribes, so a destroyed panel is
 * not called after a scene reload.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// About page.
/// </summary>
public class AboutPanel : MonoBehaviour {
    public GameObject mAboutPanel;
    public Button btn_Back;
    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EventDefine.ShowAboutPanel, Show);
        btn_Back.onClick.AddListener(OnBackButtonClick);
        mAboutPanel.SetActive(false);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowAboutPanel, Show);
    }
    void Show()
    {
        mAboutPanel.SetActive(true);
    }
    private void OnBackButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        mAboutPanel.SetActive(false);
    }
}
