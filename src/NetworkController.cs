/*
 * Sends each request under its MsgID through SocketManager's single socket. Replies come back
 * through OnReceive, which SocketManager.Update calls on the main thread, and they update game
 * state or broadcast events. Requests are a Request, except UpdatePlayer, which sends GameData's
 * whole player record. Replies are a Response, except the leaderboard.
 */
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The game's requests to the server, and what each reply does once SocketManager hands it over.
/// </summary>
public static class NetworkController
{
    public static void RequestVersion()
    {
        // Sends an empty Request; the reply only sets serverVersionStr.
        Send(MsgID.Version, new Request());
    }

    public static void RequestLogin(string account, string password)
    {
        Send(MsgID.Login, new Request { account = account, password = password });
    }

    public static void RequestLeaderBoard()
    {
        Send(MsgID.LeaderBoard, new Request());
    }

    public static void RequestUseDuiHuanMa(string duihuanma)
    {
        Send(MsgID.DuiHuanMa, new Request { code = duihuanma });
    }

    /// <summary>
    /// Asks whether another player has used this invitation code.
    /// </summary>
    public static void RequestIsBeiYaoQing(string yaoqingma)
    {
        Send(MsgID.YaoQingMa, new Request { code = yaoqingma });
    }

    public static void RequestUpdatePlayer()
    {
        Send(MsgID.UpdatePlayer, GameData.Instance.GetAllData());
    }

    private static void Send(int id, object msg)
    {
        SocketManager.Instance.mSocket.Send(id, msg);
    }

    public static void OnReceive(int id, object msg)
    {
        // Handled before the cast, because this reply is a ResponseLeaderBoard and casting it to
        // Response would throw.
        if (id == MsgID.LeaderBoard)
        {
            EventCenter.Broadcast<ResponseLeaderBoard>(EventDefine.updateLeaderBoard, (ResponseLeaderBoard)msg);
            return;
        }
        Response response = (Response)msg;
        switch (id)
        {
            case MsgID.Version:
                // The version string is only stored here; nothing in this method compares it.
                GameManager.Instance.serverVersionStr = response.version;
                break;
            case MsgID.Login:
                if (response.result)
                {
                    // IsLogin is set before the InitPlayerData broadcast, so listeners already see
                    // the player as logged in.
                    GameManager.Instance.IsLogin = true;
                    EventCenter.Broadcast<PlayerInfo>(EventDefine.InitPlayerData, response.player);
                }
                else
                {
                    EventCenter.Broadcast<string>(EventDefine.Hint, "登录失败，账号或密码错误！");
                }
                break;
            case MsgID.DuiHuanMa:
                if (response.result)
                {
                    // The server's copy of the player replaces local data before the hint, so the
                    // new item is already owned when the redeem panel closes.
                    GameData.Instance.updateAllData(response.player);
                    EventCenter.Broadcast<string>(EventDefine.Hint, "兑换成功，获得太阳！");
                    EventCenter.Broadcast(EventDefine.HideDuiHuanMaPanel);
                }
                else
                {
                    EventCenter.Broadcast<string>(EventDefine.Hint, "兑换码无效！");
                }
                break;
            case MsgID.YaoQingMa:
                if (response.result)
                {
                    GameData.Instance.updateAllData(response.player);
                    EventCenter.Broadcast<string>(EventDefine.Hint, "邀请成功，获得地球！");
                }
                else
                {
                    EventCenter.Broadcast<string>(EventDefine.Hint, "还没有玩家使用你的邀请码！");
                }
                break;
            case MsgID.UpdatePlayer:
                if (response.result)
                {
                    // A refused update leaves local data as it was and shows no hint; ids not
                    // listed are ignored.
                    GameData.Instance.updateAllData(response.player);
                }
                break;
        }
    }
}
