using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Keeps the one connection to the game server across scenes. Replies are read on a background
/// thread and handed to NetworkController in Update, on the main thread.
/// </summary>
public class SocketManager : MonoBehaviour
{
    public static SocketManager Instance;
    public string host = "127.0.0.1";
    public int port = 8888;
    public ClientSocket mSocket;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        mSocket = new ClientSocket();
        mSocket.Connect(host, port);
    }

    void Update()
    {
        KeyValuePair<int, object> reply;
        while (mSocket.TryReceive(out reply))
        {
            NetworkController.OnReceive(reply.Key, reply.Value);
        }
    }

    private void OnDestroy()
    {
        mSocket.Close();
    }
}

/// <summary>
/// TCP client that writes and reads length-prefixed protobuf frames (see MsgID).
/// </summary>
public class ClientSocket
{
    private TcpClient client;
    private NetworkStream stream;
    private ConcurrentQueue<KeyValuePair<int, object>> replies = new ConcurrentQueue<KeyValuePair<int, object>>();

    public bool IsConnected
    {
        get { return client != null && client.Connected; }
    }

    public void Connect(string host, int port)
    {
        try
        {
            client = new TcpClient();
            client.Connect(host, port);
            stream = client.GetStream();
            new Thread(Receive) { IsBackground = true }.Start();
        }
        catch (Exception ex)
        {
            Debug.Log("连接服务器失败：" + ex.Message);
        }
    }

    public void Send(int id, object msg)
    {
        try
        {
            // Written in one piece so that a frame is never split by another write.
            MemoryStream buffer = new MemoryStream();
            Serializer.NonGeneric.SerializeWithLengthPrefix(buffer, msg, PrefixStyle.Base128, id);
            stream.Write(buffer.ToArray(), 0, (int)buffer.Length);
        }
        catch (Exception ex)
        {
            Debug.Log("发送失败：" + ex.Message);
            Close();
        }
    }

    public bool TryReceive(out KeyValuePair<int, object> reply)
    {
        return replies.TryDequeue(out reply);
    }

    private void Receive()
    {
        int id = 0;
        object msg;
        try
        {
            while (Serializer.NonGeneric.TryDeserializeWithLengthPrefix(stream, PrefixStyle.Base128, n => MsgID.ReplyType(id = n), out msg))
            {
                replies.Enqueue(new KeyValuePair<int, object>(id, msg));
            }
        }
        catch (Exception ex)
        {
            Debug.Log("接收失败：" + ex.Message);
        }
        Close();
    }

    public void Close()
    {
        if (client != null)
        {
            client.Close();
        }
    }
}
