// Stand-in for the game's server: players in memory, keyed by account, on 127.0.0.1. It speaks the
// frames of src/ProtoMessage.cs. Run it with `dotnet run --project stubs/GameServer -- PORT VERSION`,
// or start it in-process (port 0 takes a free port).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;

public class GameServer
{
    readonly TcpListener listener;
    readonly string version;
    readonly Dictionary<string, PlayerInfo> players = new Dictionary<string, PlayerInfo>();
    readonly HashSet<string> codes = new HashSet<string>();

    public GameServer(int port, string version)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.version = version;
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public static void Main(string[] args)
    {
        GameServer server = new GameServer(int.Parse(args[0]), args.Length > 1 ? args[1] : "");
        server.Start();
        Console.WriteLine($"game server on 127.0.0.1:{server.Port}, version {server.version}");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            try { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    /// <summary>A redeem code that is valid once.</summary>
    public void AddCode(string code) { lock (players) codes.Add(code); }

    /// <summary>Registers an unknown account; refuses (null) a known one with another password.</summary>
    public PlayerInfo Login(string account, string password)
    {
        lock (players)
        {
            if (!players.TryGetValue(account, out PlayerInfo p))
            {
                string id = (players.Count + 1).ToString();
                players[account] = p = new PlayerInfo { id = id, account = account, password = password, username = "玩家" + id, selfyaoqingma = "YQ" + id + Guid.NewGuid().ToString("N").Substring(0, 4) };
            }
            return p.password == password ? p : null;
        }
    }

    void Serve(TcpClient client)
    {
        PlayerInfo me = null;
        int id = 0;
        try
        {
            using (client)
            {
                Stream stream = client.GetStream();
                while (Serializer.NonGeneric.TryDeserializeWithLengthPrefix(stream, PrefixStyle.Base128, n => MsgID.RequestType(id = n), out object msg))
                {
                    object reply;
                    lock (players) reply = Handle(id, msg, ref me);
                    Serializer.NonGeneric.SerializeWithLengthPrefix(stream, reply, PrefixStyle.Base128, id);
                }
            }
        }
        catch (IOException) { }
    }

    object Handle(int id, object msg, ref PlayerInfo me)
    {
        Request request = msg as Request;
        switch (id)
        {
            case MsgID.Version:
                return new Response { result = true, version = version };
            case MsgID.Login:
                me = Login(request.account, request.password);
                return new Response { result = me != null, player = me };
            case MsgID.LeaderBoard:
                ResponseLeaderBoard board = new ResponseLeaderBoard();
                board.ArrListLB.AddRange(players.Values.OrderByDescending(p => p.score).Select(p => new ItemForLeaderBoard { username = p.username, score = p.score }));
                return board;
        }
        if (me == null) return new Response();
        switch (id)
        {
            case MsgID.DuiHuanMa:
                if (!codes.Remove(request.code)) return new Response { player = me };
                me.haveitems += "2|";
                return new Response { result = true, player = me };
            case MsgID.YaoQingMa:
                PlayerInfo self = me;
                if (request.code == "" || !players.Values.Any(p => p != self && p.usedyaoqingma == request.code)) return new Response { player = me };
                if (!me.haveitems.Contains("1|")) me.haveitems += "1|";
                return new Response { result = true, player = me };
            case MsgID.UpdatePlayer:
                PlayerInfo info = (PlayerInfo)msg;
                me.score = info.score;
                me.usedyaoqingma = info.usedyaoqingma;
                me.currentUseItemID = info.currentUseItemID;
                return new Response { result = true, player = me };
        }
        return new Response();
    }
}
