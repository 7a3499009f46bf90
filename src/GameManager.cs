/*
 * Acts as the persistent game controller. Awake publishes the instance and keeps it across scene
 * loads, builds device-based credentials and subscribes to the AddScore and InitPlayerData events.
 * During play, each AddScore raises increaseScore and broadcasts the running total. SetEndScore
 * then folds the round into endScore and copies the new total to GameData. InitPlayerData loads
 * the player's profile into GameData and seeds the score, but only when the socket is connected
 * and IsLogin is true.
 */
#define Online

using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static GameManager Instance;
	/// <summary>
	/// Appended to the device identifier in Init to form the password.
	/// </summary>
	private string privatekey = "YOUR_PRIVATE_KEY";
	private ManagerVars vars;
	public bool IsGameStarted { get; set; }//游戏开始
	public bool IsGameOver { get; set; }//游戏结束
	public bool IsPause { get; set; }//游戏暂停

	public bool IsAgainGame;
	/// <summary>
	/// Total score before the latest fold, kept so an animation can count up from it.
	/// </summary>
	public int lastScore;//本局的积分 用于激动显示动画
	public int increaseScore = 0;//增加的积分
	private int endScore;
	public int MaxMinusScore = -10;//初始化 存储数据
	private bool isFirstGame;//Json
	public int changeNum = 0;//用于一局分数变化

	public string serverVersionStr = "";//更新用

	public string account;
	public string password;
	public bool IsLogin = false;

	/// <summary>
	/// Created empty in Awake and not filled anywhere in this class.
	/// </summary>
	public ArrayList ArrLB;

	void Awake()
	{
		// Init runs before Instance is assigned, so it must not go through GameManager.Instance.
		Init();
		ArrLB = new ArrayList();
		Instance = this;
		DontDestroyOnLoad(Instance);
		vars = ManagerVars.GetManagerVars();
		EventCenter.AddListener(EventDefine.AddScore, AddGameScore);
		EventCenter.AddListener<ProtoBuf.PlayerInfo>(EventDefine.InitPlayerData, InitPlayerData);
		// IsAgainGame is read here in Awake, so only a value set in the Inspector can start the
		// game at once.
		if (IsAgainGame)
		{
			IsGameStarted = true;
		}
		InitGameData();

	}

	/// <summary>
	/// Removes the same two listeners Awake added, with matching signatures, so events are not sent
	/// to a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		EventCenter.RemoveListener<ProtoBuf.PlayerInfo>(EventDefine.InitPlayerData, InitPlayerData);
		EventCenter.RemoveListener(EventDefine.AddScore, AddGameScore);
	}

	// Update is called once per frame
	void Update()
	{
		// On Android the back button also arrives as Escape, so it quits the app.
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
		
	}
	
	void InitPlayerData(ProtoBuf.PlayerInfo _info)
	{
			// The profile is dropped without notice unless the socket exists and is connected and
			// the player is logged in.
			if (SocketManager.Instance != null && SocketManager.Instance.mSocket!=null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin)
			{
				GameData.Instance.SetID(_info.id);
				GameData.Instance.SetAccount(_info.account);
				GameData.Instance.SetPassword(_info.password);
				GameData.Instance.Setusername(_info.username);
				GameData.Instance.SetEndScore(_info.score);
				GameData.Instance.SetselfYaoQingMa(_info.selfyaoqingma);
				GameData.Instance.SetusedYaoQingMa(_info.usedyaoqingma);
				GameData.Instance.SethaveItems(_info.haveitems);
				GameData.Instance.Setdimaonds(_info.dimaonds);
				GameData.Instance.SetcurrentUseItemID(_info.currentUseItemID);

				// Seeds the local total from the loaded score and clears any points from an
				// earlier round.
				endScore = GameData.Instance.GetEndScore();
				lastScore = endScore;
				increaseScore = 0;
			}
	}

	/// <summary>
	/// 初始化函数
	/// </summary>
	private void Init()
	{
		account = SystemInfo.deviceUniqueIdentifier;
		password = SystemInfo.deviceUniqueIdentifier + privatekey;
	}



	/// <summary>
	/// 初始化解开锁方块状态以及游戏数据
	/// </summary>
	void InitGameData()
	{
		

	}





	/// <summary>
	/// 得分
	/// </summary>
	void AddGameScore()
	{
		// Points that arrive before the start, after game over or while paused are ignored.
		if (!IsGameStarted || IsGameOver || IsPause)
		{
			return;
		}
		increaseScore++;
		EventCenter.Broadcast(EventDefine.UpdateScoreText, endScore + increaseScore);
	}

	public int GetScore()
	{
		return endScore + increaseScore;
	}

	public void SetEndScore()
	{
		lastScore = endScore + increaseScore;
		// Scores of 30 or less keep all of the round's points. Higher scores add a random integer
		// from -(min(endScore, max(increaseScore, 10)) / 2) up to increaseScore - 1, because
		// Random.Range with integers excludes its maximum. With endScore 50 and 4 new points the
		// range is -5 to 3. With 0 new points it is -5 to -1, which is always a loss.
		if (endScore <= 30)
		{
			changeNum = increaseScore;
			endScore += changeNum;
			GameData.Instance.SetEndScore(endScore);
		}
		else
		{
			changeNum = UnityEngine.Random.Range(-(Mathf.Min(endScore, Mathf.Max(increaseScore, 10)) / 2), increaseScore);
			endScore += changeNum;
			GameData.Instance.SetEndScore(endScore);
		}
		// Cleared so the same round's points cannot be folded in twice.
		increaseScore = 0;
	}

	public int GetEndScore()
	{
		return endScore;
	}

	








	public void SaveGameData() { Save(); }
	/// <summary>
	/// Any file error is logged and not thrown again, so callers never see a failure.
	/// </summary>
	private void Save()
	{
		try
		{
			using (Stream stream = File.Open(Application.persistentDataPath + "/GameData.data", FileMode.Create))
			{
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}
	private void Read()
	{
		try
		{
			using (Stream stream = File.Open(Application.persistentDataPath + "/GameData.data", FileMode.Open))//不存在数据时会报错FileMode.OpenOrCreate
			{
			}

		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}


}
