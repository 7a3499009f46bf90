/*
 * The leaderboard panel. Awake finds its child objects by hierarchy path, wires the back and tab
 * buttons, hides the day scroll, the panel and the error tip, and subscribes to ShowRankPanel and
 * to updateLeaderBoard, which carries a ResponseLeaderBoard. ShowRankPanel opens the panel and
 * clears any old rows under content. It shows the error tip when no connected socket exists. When
 * a response arrives, updateLeaderBoard copies its entries into GameManager.ArrLB as username and
 * score pairs. updateLeaderBoardUI then makes one row per pair. The two tab buttons switch which
 * scroll rect is visible.
 */
using ProtoBuf;
using System;
using System.Collections;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class RankPanel : MonoBehaviour {
    public GameObject mRankPanel;
    private ManagerVars vars;
    private Button btn_Back;
  
    private GameObject AllRankScroll;
    private GameObject DayRankScroll;
    public GameObject content;
    private GameObject AllRankContent;
    private GameObject DayRankContent;
    private Button btn_AllRank;
    private Button btn_DayRank;
    public GameObject errorTip;

    private Button btn_Rule;
    private GameObject RulePanel;
    private Button btn_RuleBack;
    /// <summary>
    /// 绑定监听事件
    /// </summary>

    private void Awake()
    {
        // These paths are relative to this transform. If a child is renamed, Find returns null and
        // the GetComponent call throws.
        btn_Back = this.transform.Find("RankPanel/btn_Back").GetComponent<Button>();
        btn_Back.onClick.AddListener(OnBackButtonClick);

        AllRankScroll = this.transform.Find("RankPanel/RankContent/AllRankScrollRect").gameObject;
        DayRankScroll = this.transform.Find("RankPanel/RankContent/DayRankScrollRect").gameObject;
        AllRankContent = this.transform.Find("RankPanel/RankContent/AllRankScrollRect/ViewPoint/Content").gameObject;
        DayRankContent = this.transform.Find("RankPanel/RankContent/DayRankScrollRect/ViewPoint/Content").gameObject;

        btn_AllRank = this.transform.Find("RankPanel/AllRankBtn").GetComponent<Button>();
        btn_AllRank.onClick.AddListener(OnAllRankBtnClick);
        btn_DayRank = this.transform.Find("RankPanel/DayRankBtn").GetComponent<Button>();
        btn_DayRank.onClick.AddListener(OnDayRankBtnClick);

   
        // The starting state shows the all-rank tab with the day tab hidden. The panel and the tip
        // stay hidden until ShowRankPanel runs.
        DayRankScroll.SetActive(false);
        mRankPanel.SetActive(false);
        errorTip.SetActive(false);
        vars = ManagerVars.GetManagerVars();
        EventCenter.AddListener(EventDefine.ShowRankPanel, ShowRankPanel);
        // This is the generic listener keyed on ResponseLeaderBoard. The removal in OnDestroy uses
        // the same type argument.
        EventCenter.AddListener<ResponseLeaderBoard>(EventDefine.updateLeaderBoard, updateLeaderBoard);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowRankPanel, ShowRankPanel);
        EventCenter.RemoveListener<ResponseLeaderBoard>(EventDefine.updateLeaderBoard, updateLeaderBoard);
    }

    void ShowRankPanel()
    {
        mRankPanel.SetActive(true);
        errorTip.SetActive(false);
        foreach (Transform item in content.transform)
        {
            // Destroy is deferred to the end of the frame, so removing children here does not
            // break the loop over content.transform.
            Destroy(item.transform.gameObject);
        }
        // When offline, the panel stays open with the rows already cleared and the tip shown.
        if (SocketManager.Instance == null || SocketManager.Instance.mSocket == null || !SocketManager.Instance.mSocket.IsConnected)
        {
            Debug.Log("当前处于单机状态！排行榜数据请求失败！");
            errorTip.SetActive(true);
            return;
        }

    }
    private void OnAllRankBtnClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        AllRankScroll.SetActive(true);
        DayRankScroll.SetActive(false);
    }
    private void OnDayRankBtnClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        AllRankScroll.SetActive(false);
        DayRankScroll.SetActive(true);
    }
    
    private void OnBackButtonClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        mRankPanel.SetActive(false);
    }

    public void updateLeaderBoard(ResponseLeaderBoard response)
    {
        // ArrLB is cleared before the empty check, so an empty response leaves it empty. Rows on
        // screen are only removed by ShowRankPanel, not here.
        GameManager.Instance.ArrLB.Clear();
    
        if (response.ArrListLB.Count == 0)
        {
            Debug.Log("排行榜下发数据为空！");
            errorTip.SetActive(true);
            
            return;
        }

   
        foreach (ItemForLeaderBoard singleItem in response.ArrListLB)
        {
            // Each entry is a two-element ArrayList: index 0 is the username and index 1 is the
            // score. updateLeaderBoardUI reads those indexes, so the order of these Adds matters.
            ArrayList arritem = new ArrayList();
            arritem.Add(singleItem.username);
            arritem.Add(singleItem.score);
            GameManager.Instance.ArrLB.Add(arritem);
        }
      
        updateLeaderBoardUI();

    }
    //展示排行榜
    public void updateLeaderBoardUI()
    {
      
      

        // Rows follow the response order, with no sorting here, and the rank shown is i+1. Three
        // entries give rows ranked 1, 2 and 3.
        for (int i = 0; i < GameManager.Instance.ArrLB.Count; i++)
        {
            GameObject item =  Object.Instantiate(vars.aRankPre,content.transform);
            item.transform.Find("rankText").GetComponent<Text>().text = (i+1).ToString();   
            item.transform.Find("name").GetComponent<Text>().text = ((ArrayList)GameManager.Instance.ArrLB[i])[0].ToString();
            // The child named "Text" gets the score, which is element 1 of the pair.
            item.transform.Find("Text").GetComponent<Text>().text = ((ArrayList)GameManager.Instance.ArrLB[i])[1].ToString();

        }
    
    }
}
