/*
 * The shop panel. Awake subscribes twelve EventCenter handlers that show or hide the panel, its
 * four action buttons and the duihuanma panel. It builds two item rows from ShopItemPre and wires
 * every button. Clicking a row reads that row's itemID text and stores it in
 * currentSelectShopItemID. It then picks which action buttons to show from GameData's haveItems
 * string and currentUseItemID. Use saves the selection to GameData, broadcasts changeTargetPiFu
 * and, when online, calls RequestUpdatePlayer. Each action button ends by hiding all four action
 * buttons, so another row click is needed to bring them back. Network requests need a connected
 * socket and a login; otherwise a Hint is broadcast.
 */
using ProtoBuf;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ShopPanel : MonoBehaviour {

    public GameObject mShopPanel;
    public Button btn_Back;
    public Button btn_Buy;
    public Button btn_Use;
    public Button btn_yaoqing;
    public Button btn_duihuanma;
    public Button btn_duihuanmaBack;
    public Button btn_sendDuihuanma;
    public Button btn_shopitem1;
    public Button btn_shopitem2;
    public GameObject ItemContent;
    public GameObject TypeContent;
    public GameObject Diamond;
    public GameObject duihuanmaPanel;
    public InputField duihuanmaInput;
    /// <summary>
    /// 0 means no row has been picked yet. btn_UseClick does not change the item in use while it is
    /// 0. A row click sets it to 1 or 2.
    /// </summary>
    private int currentSelectShopItemID = 0;

    private ManagerVars vars;
    void Awake () {

        vars = ManagerVars.GetManagerVars();
        EventCenter.AddListener(EventDefine.ShowShopPanel, ShowShopPanel);
        EventCenter.AddListener(EventDefine.ShowShopBtn_Buy, ShowShopBtn_Buy);
        EventCenter.AddListener(EventDefine.ShowShopBtn_Use, ShowShopBtn_Use);
        EventCenter.AddListener(EventDefine.ShowShopBtn_yaoqing, ShowShopBtn_yaoqing);
        EventCenter.AddListener(EventDefine.ShowShopBtn_duihuanma, ShowShopBtn_duihuanma);
        EventCenter.AddListener(EventDefine.HideShopPanel, HideShopPanel);
        EventCenter.AddListener(EventDefine.HideShopBtn_Buy, HideShopBtn_Buy);
        EventCenter.AddListener(EventDefine.HideShopBtn_Use, HideShopBtn_Use);
        EventCenter.AddListener(EventDefine.HideShopBtn_yaoqing, HideShopBtn_yaoqing);
        EventCenter.AddListener(EventDefine.HideShopBtn_duihuanma, HideShopBtn_duihuanma);
        EventCenter.AddListener(EventDefine.refreshShopPanelUI, refreshShopPanelUI);
        // HideDuiHuanMaPanel reuses the back-button handler, so closing the panel through this
        // event also plays the click audio.
        EventCenter.AddListener(EventDefine.HideDuiHuanMaPanel, btn_duihuanmaBackClick);

        // Both rows are created anew on each Awake under ItemContent. Their fields are filled by
        // finding children by name.
        GameObject shopitem1 = Instantiate(vars.ShopItemPre,ItemContent.transform);
        GameObject shopitem2= Instantiate(vars.ShopItemPre,ItemContent.transform);
        shopitem1.transform.Find("typeID").GetComponent<Text>().text = (1).ToString();
        shopitem1.transform.Find("itemID").GetComponent<Text>().text = (1).ToString();
        shopitem1.transform.Find("item").GetComponent<Image>().sprite = vars.diqiuImage;
        shopitem1.transform.Find("Image/Text").GetComponent<Text>().text = (-1).ToString();
        // Item 1 shows the yaoqingma marker and hides duihuanma, and item 2 does the reverse. This
        // matches the button btn_shopitemClick offers when the item is not owned.
        shopitem1.transform.Find("duihuanma").gameObject.SetActive(false);
        shopitem1.transform.Find("yaoqingma").gameObject.SetActive(true);
        shopitem1.transform.Find("itemName").GetComponent<Text>().text = ("地球");
        // This replaces whatever Button was assigned in the Inspector with the Button on the new
        // row.
        btn_shopitem1 = shopitem1.transform.GetComponent<Button>();



        shopitem2.transform.Find("typeID").GetComponent<Text>().text = (2).ToString();
        shopitem2.transform.Find("itemID").GetComponent<Text>().text = (2).ToString();
        shopitem2.transform.Find("item").GetComponent<Image>().sprite = vars.taiyangImage;
        shopitem2.transform.Find("Image/Text").GetComponent<Text>().text = (-1).ToString();
        shopitem2.transform.Find("duihuanma").gameObject.SetActive(true);
        shopitem2.transform.Find("yaoqingma").gameObject.SetActive(false);
        shopitem2.transform.Find("itemName").GetComponent<Text>().text = ("太阳");
        btn_shopitem2 = shopitem2.transform.GetComponent<Button>();



        btn_Back.onClick.AddListener(btn_BackClick);
        btn_Buy.onClick.AddListener(btn_BuyClick);
        btn_Use.onClick.AddListener(btn_UseClick);
        btn_yaoqing.onClick.AddListener(btn_yaoqingClick);
        btn_duihuanma.onClick.AddListener(btn_duihuanmaClick);
        btn_duihuanmaBack.onClick.AddListener(btn_duihuanmaBackClick);
        btn_sendDuihuanma.onClick.AddListener(btn_sendDuihuanmaClick);

        // Both rows share one handler. It tells them apart by the itemID text, not by which Button
        // fired.
        btn_shopitem1.onClick.AddListener(btn_shopitemClick);
        btn_shopitem2.onClick.AddListener(btn_shopitemClick);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.ShowShopPanel, ShowShopPanel);
        EventCenter.RemoveListener(EventDefine.ShowShopBtn_Buy, ShowShopBtn_Buy);
        EventCenter.RemoveListener(EventDefine.ShowShopBtn_Use, ShowShopBtn_Use);
        EventCenter.RemoveListener(EventDefine.ShowShopBtn_yaoqing, ShowShopBtn_yaoqing);
        EventCenter.RemoveListener(EventDefine.ShowShopBtn_duihuanma, ShowShopBtn_duihuanma);
        EventCenter.RemoveListener(EventDefine.HideShopPanel, HideShopPanel);
        EventCenter.RemoveListener(EventDefine.HideShopBtn_Buy, HideShopBtn_Buy);
        EventCenter.RemoveListener(EventDefine.HideShopBtn_Use, HideShopBtn_Use);
        EventCenter.RemoveListener(EventDefine.HideShopBtn_yaoqing, HideShopBtn_yaoqing);
        EventCenter.RemoveListener(EventDefine.HideShopBtn_duihuanma, HideShopBtn_duihuanma);
        EventCenter.RemoveListener(EventDefine.refreshShopPanelUI, refreshShopPanelUI);
        EventCenter.RemoveListener(EventDefine.HideDuiHuanMaPanel, btn_duihuanmaBackClick);
    }
    void btn_shopitemClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        // The clicked row is taken from the EventSystem's current selection. Its itemID child must
        // hold "1" or "2"; any other text leaves the buttons unchanged.
        GameObject clickGameObject = EventSystem.current.currentSelectedGameObject;
        if (clickGameObject.transform.Find("itemID").GetComponent<Text>().text == (1).ToString())
        {
          
            currentSelectShopItemID = 1;
            // Ownership is a substring test on the haveItems string. For example, "1|2|" counts as
            // owning both items.
            if (GameData.Instance.GethaveItems().Contains("1|"))
            {
                HideShopBtn_Buy();
                HideShopBtn_duihuanma();
                HideShopBtn_yaoqing();
                // Buy is hidden in every branch. If the item is owned and in use, no buttons show.
                // If it is owned but not in use, only Use shows. If item 1 is not owned, only
                // yaoqing shows.
                if (GameData.Instance.GetcurrentUseItemID() == 1)
                {
                    HideShopBtn_Use();
                }
                else
                {
                    ShowShopBtn_Use();
                }
            }
            else
            {
                HideShopBtn_Buy();
                HideShopBtn_duihuanma();
                HideShopBtn_Use();
                ShowShopBtn_yaoqing();
            }
        }else if(clickGameObject.transform.Find("itemID").GetComponent<Text>().text == (2).ToString())
        {

            currentSelectShopItemID = 2;
            if (GameData.Instance.GethaveItems().Contains("2|"))
            {
                HideShopBtn_Buy();
                HideShopBtn_duihuanma();
                HideShopBtn_yaoqing();
                if (GameData.Instance.GetcurrentUseItemID() == 2)
                {
                    HideShopBtn_Use();
                }
                else
                {
                    ShowShopBtn_Use();
                }
            }
            else
            {
                HideShopBtn_Buy();
                // If item 2 is not owned, only the duihuanma button shows, matching the marker set
                // on that row in Awake.
                ShowShopBtn_duihuanma();
                HideShopBtn_Use();
                HideShopBtn_yaoqing();
            }
        }
    }
    public void InitShopItem(GameObject _shopitem)
    {


    }
    void btn_sendDuihuanmaClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
        {
            // The input text is sent as typed. Nothing is checked on this side.
            NetworkController.RequestUseDuiHuanMa(duihuanmaInput.text);
        }
        else
        {
            EventCenter.Broadcast<string>(EventDefine.Hint, "当前没有连接服务器");
        }
    }
    void btn_duihuanmaBackClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        duihuanmaPanel.SetActive(false);
    }
    void btn_duihuanmaClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        // Opening the duihuanma panel hides all four action buttons.
        duihuanmaPanel.SetActive(true);
        HideShopBtn_Buy();
        HideShopBtn_duihuanma();
        HideShopBtn_Use();
        HideShopBtn_yaoqing();
    }
    void btn_yaoqingClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
        {
            // The player's own yaoqingma from GameData is sent, not any typed value.
            NetworkController.RequestIsBeiYaoQing(GameData.Instance.GetselfYaoQingMa());
        }
        else
        {
            EventCenter.Broadcast<string>(EventDefine.Hint, "当前没有连接服务器");
        }
        HideShopBtn_Buy();
        HideShopBtn_duihuanma();
        HideShopBtn_Use();
        HideShopBtn_yaoqing();
    }
    void btn_UseClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
       
         
        if (currentSelectShopItemID != 0)
        {
            // GameData is updated before the broadcast, so a listener that reads GameData sees the
            // new id. The local change happens even when offline. Only the server update and the
            // Hint depend on the connection.
            GameData.Instance.SetcurrentUseItemID(currentSelectShopItemID);
            EventCenter.Broadcast(EventDefine.changeTargetPiFu);
            

        }
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
        {
            NetworkController.RequestUpdatePlayer();
        }
        else
        {
            EventCenter.Broadcast<string>(EventDefine.Hint, "当前没有连接服务器");

        }
        // Hiding all four buttons after the action means the row must be clicked again to see
        // them.
        HideShopBtn_Buy();
        HideShopBtn_duihuanma();
        HideShopBtn_Use();
        HideShopBtn_yaoqing();
    }
    void btn_BuyClick()
    {
        // Buy only plays the click sound and hides the action buttons. No purchase request is made
        // here.
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        HideShopBtn_Buy();
        HideShopBtn_duihuanma();
        HideShopBtn_Use();
        HideShopBtn_yaoqing();
        
        
    }

    void btn_BackClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);
        mShopPanel.SetActive(false);
    }
    void Start () {
		
	}

    void refreshShopPanelUI()
    {
        

    }
    /// <summary>
    /// These Hide and Show helpers toggle each button's GameObject. They also act as EventCenter
    /// handlers, so other code can drive the same buttons by event.
    /// </summary>
    void HideShopBtn_duihuanma()
    {
        btn_duihuanma.gameObject.SetActive(false);

    }
    void HideShopBtn_yaoqing()
    {
        btn_yaoqing.gameObject.SetActive(false);
    }
    void HideShopBtn_Use()
    {
        btn_Use.gameObject.SetActive(false);
    }
    void HideShopBtn_Buy()
    {
        btn_Buy.gameObject.SetActive(false);
    }
    void HideShopPanel()
    {
        mShopPanel.SetActive(false);
    }
    void ShowShopBtn_duihuanma()
    {
        btn_duihuanma.gameObject.SetActive(true);
    }
    void ShowShopBtn_yaoqing()
    {
        btn_yaoqing.gameObject.SetActive(true);
    }
    void ShowShopBtn_Use()
    {
        btn_Use.gameObject.SetActive(true);
    }
    void ShowShopBtn_Buy()
    {
        btn_Buy.gameObject.SetActive(true);
    }
    void ShowShopPanel()
    {
        mShopPanel.SetActive(true);
    }
}
