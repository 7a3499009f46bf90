/*
 * Holds one player's profile as a lazily created singleton, with a plain setter and getter for
 * each field. updateAllData copies a ProtoBuf.PlayerInfo received from elsewhere into the fields.
 * GetAllData builds a new PlayerInfo from the singleton's getters, and that PlayerInfo includes id
 * and password. isFirstGame is never part of either exchange.
 */
using System;
using UnityEngine;

[Serializable]
public class GameData
{
    private static GameData m_self;
    /// <summary>
    /// Created on first access with no locking, so every caller that reaches it from the main
    /// thread gets the same instance.
    /// </summary>
    public static GameData Instance{
        get{
            if(m_self==null)
            {
                m_self = new GameData();
            }
            return m_self;
        }
    }
    /// <summary>
    /// Written only through SetID, because updateAllData does not copy it.
    /// </summary>
    private string ID;
    private bool isFirstGame;
    private int endScore;
    private string account;
    private string password;
    private string username;
    /// <summary>
    /// Holds this player's own invite code; usedYaoQingMa holds another player's code that this
    /// player has entered.
    /// </summary>
    private string selfYaoQingMa;//自己的邀请码
    private string usedYaoQingMa;//用过的别人的邀请码
    /// <summary>
    /// All owned items are kept as one string, stored and returned exactly as received.
    /// </summary>
    private string haveItems;//所有拥有的道具
    private int dimaonds;
    /// <summary>
    /// GameManager and TargetMgn set and read this value; TargetMgn picks the target's sprite from
    /// it.
    /// </summary>
    private int currentUseItemID;//当前使用的道具

    /// <summary>
    /// Copies every PlayerInfo field except id and password, so those two keep whatever an earlier
    /// SetID or SetPassword stored.
    /// </summary>
    public void updateAllData(ProtoBuf.PlayerInfo info){
        SetAccount(info.account);
        Setusername(info.username);
        SetselfYaoQingMa(info.selfyaoqingma);
        SetEndScore(info.score);
        SetusedYaoQingMa(info.usedyaoqingma);
        SethaveItems(info.haveitems);
        Setdimaonds(info.dimaonds);
        SetcurrentUseItemID(info.currentUseItemID);
        
    }

    /// <summary>
    /// Reads through GameData.Instance instead of this, so the result always reflects the singleton
    /// even if called on another instance.
    /// </summary>
    public ProtoBuf.PlayerInfo GetAllData(){
        return new ProtoBuf.PlayerInfo{
                            id = GameData.Instance.GetID(),
                            account = GameData.Instance.GetAccount(),
                            username = GameData.Instance.Getusername(),
                            password = GameData.Instance.GetPassword(),
                            score = GameData.Instance.GetEndScore(),
                            selfyaoqingma = GameData.Instance.GetselfYaoQingMa(),
                            usedyaoqingma = GameData.Instance.GetusedYaoQingMa(),
                            haveitems = GameData.Instance.GethaveItems(),
                            dimaonds = GameData.Instance.Getdimaonds(),
                            currentUseItemID = GameData.Instance.GetcurrentUseItemID()
        };
    }


    /// <summary>
    /// Each setter and getter below only stores or returns its field, with no checks, so null
    /// strings and negative numbers pass through unchanged.
    /// </summary>
    public void SetID(string ID)
    {
        this.ID = ID;
    }

    /// <summary>
    /// isFirstGame travels in neither direction of the PlayerInfo exchange, so only these two
    /// methods touch it.
    /// </summary>
    public void SetIsFirstGame(bool isFirstGame)
    {
        this.isFirstGame = isFirstGame;
    }

    /// <summary>
    /// GameManager calls this after folding a round's points into the total, and updateAllData
    /// calls it with the score from PlayerInfo.
    /// </summary>
    public void SetEndScore(int endScore)
    {
        this.endScore = endScore;
    }

    public void SetAccount(string account)
    {
        this.account = account;
    }
    public void SetPassword(string password)
    {
        this.password = password;
    }
    public void Setusername(string username)
    {
        this.username = username;
    }
    public void SetselfYaoQingMa(string selfYaoQingMa)
    {
        this.selfYaoQingMa = selfYaoQingMa;
    }
    public void SetusedYaoQingMa(string usedYaoQingMa)
    {
        this.usedYaoQingMa = usedYaoQingMa;
    }
    public void SethaveItems(string haveItems)
    {
        this.haveItems = haveItems;
    }
    public void Setdimaonds(int dimaonds)
    {
        this.dimaonds = dimaonds;
    }
    public void SetcurrentUseItemID(int currentUseItemID)
    {
        this.currentUseItemID = currentUseItemID;
    }

    

    

    public string GetID()
    {
        return ID;
    }

    public bool GetIsFirstGame()
    {
        return isFirstGame;
    }

    public int GetEndScore()
    {
        return endScore;
    }
    public string GetAccount()
    {
        return account;
    }
    public string GetPassword()
    {
        return password;
    }
    public string Getusername()
    {
        return username;
    }
    public string GetselfYaoQingMa()
    {
        return selfYaoQingMa;
    }
    public string GetusedYaoQingMa()
    {
        return usedYaoQingMa;
    }
    public string GethaveItems()
    {
        return haveItems;
    }
    public int Getdimaonds()
    {
        return dimaonds;
    }
    public int GetcurrentUseItemID()
    {
        return currentUseItemID;
    }
}
