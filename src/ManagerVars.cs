/*
 * Holds shared audio clips, prefabs and sprites in one ScriptableObject asset. GameManager,
 * LIuXingMgn and TargetMgn load it through GetManagerVars.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "CreateManagerVarsContainer")]
public class ManagerVars : ScriptableObject
{
    [Tooltip("弹射音效")]
    public AudioClip bounceClip;
    [Tooltip("得分音效")]
    public AudioClip scoreClip;
    [Tooltip("失败音效")]
    public AudioClip failClip;
    [Tooltip("按钮音效")]
    public AudioClip buttonClip;
    [Tooltip("背景音乐")]
    public AudioClip backMusicClip;
    [Tooltip("所有数据管理容器Prefabs")]
    public GameObject aRankPre;//排行榜
    public GameObject ShopItemPre;//商店道具

    public Sprite diqiuImage;
    public Sprite taiyangImage;

    public static ManagerVars GetManagerVars()
        {
            // Resources.Load looks the asset up by name under a Resources folder and returns null
            // if none is found.
            return Resources.Load<ManagerVars>("ManagerVarsContainer");
        }
}
