/*
 * Runs a startup screen. It fades a mask image out, checks the socket connection and asks the
 * server for its version. It then compares that version with the app's own and either shows an
 * update prompt or tries an automatic login, fades the mask back in and broadcasts a wait-panel
 * event. A later NextScene event picks the next scene from GameManager's login flag. The download
 * button hands off to another Android app by package name through Unity's Android bridge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class Launch : MonoBehaviour
{
   

    private GameData data;
    public Image Mask;
    public Text text_checkUpdate;
    public Text text_needUpdate;
    public Text DontUpdateText;
    public Button btn_DownLoad;
    public Image ErWeiMa;
    Version _serverVersion;
    Version _clientVersion;

    private void Awake()
    {
        // The mask starts visible so ToBlack has something to fade from. Only the checking text
        // shows until the version result is known.
        Mask.gameObject.SetActive(true);
        text_checkUpdate.gameObject.SetActive(true);
        text_needUpdate.gameObject.SetActive(false);
        DontUpdateText.gameObject.SetActive(false);

        btn_DownLoad.onClick.AddListener(OnDownLoadBtnClick);

        EventCenter.AddListener(EventDefine.NextScene, NextScene);
        
    }

    void OnDestroy()
    {
        // Pairs with the AddListener in Awake so the event center stops calling NextScene once
        // this object is destroyed.
        EventCenter.RemoveListener(EventDefine.NextScene, NextScene);
    }

    private void Start()
    {
        StartCoroutine(ToBlack());
        
    }

    IEnumerator ToBlack()
    {
        // Tweens only the alpha to 0 over 2 seconds and keeps the RGB. The 2-second wait below
        // matches the tween, so network work starts after the fade ends.
        Mask.DOColor(new Color(Mask.color.r, Mask.color.g, Mask.color.b, 0), 2);

        yield return new WaitForSeconds(2);



        // If any of these references is missing, the package error hint is broadcast and the
        // coroutine ends on this screen.
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null )
        {
            if (SocketManager.Instance.mSocket.IsConnected)
            {
                NetworkController.RequestVersion();

                // No reply is awaited directly. CheckUpdate reads GameManager's server version
                // string after a fixed 3 seconds.
                yield return new WaitForSeconds(3.0f);

                if (CheckUpdate())
                {
                    text_checkUpdate.gameObject.SetActive(false);
                    text_needUpdate.gameObject.SetActive(true);
                }
                else
                {
                    // The login request is sent without waiting for its result. The text change
                    // and fade-in that follow run on fixed timers.
                    Login();

                    yield return new WaitForSeconds(1.0f);

                    text_checkUpdate.gameObject.SetActive(false);
                    DontUpdateText.gameObject.SetActive(true);

                    yield return new WaitForSeconds(2);

                    Mask.DOColor(new Color(Mask.color.r, Mask.color.g, Mask.color.b, 1), 2);

                    yield return new WaitForSeconds(2);

                    

                    // The scene is not changed here. That happens only when NextScene is
                    // broadcast.
                    EventCenter.Broadcast(EventDefine.ShowWaitPanel);
                }
            }
            else
            {
                EventCenter.Broadcast<string>(EventDefine.Hint, "连接服务器失败，请检查网络！");
                
            }
                
        }
        else
        {
            EventCenter.Broadcast<string>(EventDefine.Hint, "包体异常，请重新启动游戏！");
           
        }
    }

    public void NextScene()
    {
        if (GameManager.Instance.IsLogin)
        {
            SceneManager.LoadScene("mainScene");
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
            
    }

    bool CheckUpdate()
    {
        // An empty server version string counts as needing an update, so the screen stops at the
        // update prompt.
        if(GameManager.Instance.serverVersionStr=="")
        {
            return true;
        }

        _serverVersion = new Version(GameManager.Instance.serverVersionStr);
        _clientVersion = new Version(Application.version);

        Debug.Log("_clientVersion:" + _clientVersion);
        Debug.Log("_serverVersion:" + GameManager.Instance.serverVersionStr);


        // System.Version compares component by component, and a missing component ranks lower. So
        // "1.0" and "1.0.0" are unequal and prompt an update, and any difference, older or newer,
        // returns true.
        if (_serverVersion != _clientVersion)
            return true;

        return false;
            
    }

    public void OnDownLoadBtnClick()
    {
        EventCenter.Broadcast(EventDefine.PlayClickAudio);

        runTAPTAP();
    }

    public void Login()
    {
        // The else branch logs whenever any condition fails, including when already logged in. An
        // empty account or password skips the request silently.
        if (SocketManager.Instance != null && SocketManager.Instance.mSocket != null && SocketManager.Instance.mSocket.IsConnected && GameManager.Instance.IsLogin == false )
        {
            if( !string.IsNullOrEmpty(GameManager.Instance.account) && !string.IsNullOrEmpty(GameManager.Instance.password) )
            {
                NetworkController.RequestLogin(GameManager.Instance.account, GameManager.Instance.password);

            }

        }
        else
        {
            Debug.Log("服务器没有连接成功");
        }
    }

    //跳转taptap
    public void runTAPTAP()
    {
        if (IsInstallTAPTAP())
        {
            openOtherApp("com.taptap");
        }
        else
        {
            EventCenter.Broadcast<string>(EventDefine.Hint, "尚未安装TAPTAP，无法跳转！");
        }
    }

    /// <summary>
    /// 判断应用是否安装
    /// </summary>
    /// <returns></returns>
    public bool IsInstallTAPTAP()
    {
        bool installed = false;
        // The using blocks release each Java reference once the check is done.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager"))
        try
        {
            // The Android getPackageInfo call throws when the package is absent, and the catch
            // turns that into false.
            using (AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", "com.taptap", 0))
            if (packageInfo != null)
            {
                installed = true;
            }
        }
        catch (Exception)
        {
            installed = false;
        }
        return installed;
    }

    /// <summary>
    /// 打开其他应用
    /// </summary>
    /// <param name="pkgName"></param>
    public void openOtherApp(string pkgName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager"))
        using (AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
  
        if (intent != null)
        {
            jo.Call("startActivity", intent);
        }
    }

}
