/*
 * The rules panel. It opens on the ShowRulePanel event and grows the rule text from zero to full
 * scale over 0.3 s with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RulePanel : MonoBehaviour {

    public GameObject mRulePanel;
    public Button btn_Back;
    public GameObject text_Rule;

    /// <summary>
    /// 绑定监听事件
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EventDefine.ShowRulePanel, Show);
        mRulePanel.SetActive(false);
        // Starting at zero scale lets the first Show grow the text from nothing.
        text_Rule.transform.localScale = Vector3.zero;
        btn_Back.onClick.AddListener(OnBackButtonClick);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowRulePanel, Show);
    }
    public void Show()
    {
        mRulePanel.SetActive(true);
        text_Rule.transform.DOScale(Vector3.one, 0.3f);
    }
    private void OnBackButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        // The panel is turned off only when the shrink tween finishes, so the text visibly closes
        // first.
        text_Rule.transform.DOScale(Vector3.zero, 0.3f).OnComplete(()=> { mRulePanel.SetActive(false); });

    }
}
