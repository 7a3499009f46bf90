using UnityEngine;

/// <summary>
/// Covers the screen while the next scene loads.
/// </summary>
public class WaitPanel : MonoBehaviour {
    public GameObject mWaitPanel;
    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EventDefine.ShowWaitPanel, Show);
        mWaitPanel.SetActive(false);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowWaitPanel, Show);
    }
    void Show()
    {
        mWaitPanel.SetActive(true);
        EventCenter.Broadcast(EventDefine.NextScene);
    }
}
