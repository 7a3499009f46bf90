using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each Hint message for ShowTime seconds; a newer hint replaces the text and restarts the
/// time.
/// </summary>
public class HintPanel : MonoBehaviour {
    public GameObject mHintPanel;
    public Text text_Hint;
    public float ShowTime = 1.5f;
    private float lastShowTime;
    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener<string>(EventDefine.Hint, Show);
        mHintPanel.SetActive(false);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener<string>(EventDefine.Hint, Show);
    }
    void Show(string text)
    {
        text_Hint.text = text;
        mHintPanel.SetActive(true);
        lastShowTime = Time.time;
    }
    void Update()
    {
        if (mHintPanel.activeSelf && Time.time - lastShowTime >= ShowTime)
        {
            mHintPanel.SetActive(false);
        }
    }
}
