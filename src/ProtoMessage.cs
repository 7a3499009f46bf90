using System;
using System.Collections.Generic;

namespace ProtoBuf
{
    /// <summary>
    /// A frame is one message with protobuf-net's Base128 length prefix; its field number is one of
    /// these and names the request, and the reply comes back under the same number.
    /// </summary>
    public static class MsgID
    {
        public const int Version = 1;
        public const int Login = 2;
        public const int LeaderBoard = 3;
        public const int DuiHuanMa = 4;
        public const int YaoQingMa = 5;
        public const int UpdatePlayer = 6;

        public static Type RequestType(int id)
        {
            return id == UpdatePlayer ? typeof(PlayerInfo) : typeof(Request);
        }
        public static Type ReplyType(int id)
        {
            return id == LeaderBoard ? typeof(ResponseLeaderBoard) : typeof(Response);
        }
    }

    [ProtoContract]
    public class PlayerInfo
    {
        [ProtoMember(1)] public string id = "";
        [ProtoMember(2)] public string account = "";
        [ProtoMember(3)] public string username = "";
        [ProtoMember(4)] public string password = "";
        [ProtoMember(5)] public int score;
        [ProtoMember(6)] public string selfyaoqingma = "";//自己的邀请码
        [ProtoMember(7)] public string usedyaoqingma = "";//用过的别人的邀请码
        [ProtoMember(8)] public string haveitems = "";//拥有的道具 "id|"
        [ProtoMember(9)] public int dimaonds;
        [ProtoMember(10)] public int currentUseItemID;
    }

    [ProtoContract]
    public class ItemForLeaderBoard
    {
        [ProtoMember(1)] public string username = "";
        [ProtoMember(2)] public int score;
    }

    [ProtoContract]
    public class ResponseLeaderBoard
    {
        [ProtoMember(1)] public List<ItemForLeaderBoard> ArrListLB = new List<ItemForLeaderBoard>();
    }

    /// <summary>
    /// Login sends account and password, redeem and invitation send code; version and leaderboard
    /// send nothing.
    /// </summary>
    [ProtoContract]
    public class Request
    {
        [ProtoMember(1)] public string account = "";
        [ProtoMember(2)] public string password = "";
        [ProtoMember(3)] public string code = "";
    }

    /// <summary>
    /// The version reply carries version; the others say whether it was accepted and the player as
    /// the server now holds it.
    /// </summary>
    [ProtoContract]
    public class Response
    {
        [ProtoMember(1)] public bool result;
        [ProtoMember(2)] public string version = "";
        [ProtoMember(3)] public PlayerInfo player;
    }
}
