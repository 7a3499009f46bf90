/*
 * Sets the target's sprite from the player's current item and places the target at a random point.
 * Whenever LIuXingMgn reports a score, the target moves to a new random point.
 */
using UnityEngine;

public class TargetMgn : MonoBehaviour
{
    private ManagerVars vars;
    public SpriteRenderer TargetPiFu;
    void Awake()
    {
        vars = ManagerVars.GetManagerVars();
        // Calling it straight after subscribing applies the item already chosen when the object
        // loads.
        EventCenter.AddListener(EventDefine.changeTargetPiFu, changeTargetPiFu);
        changeTargetPiFu();
    }

    /// <summary>
    /// Only item IDs 1 and 2 change the sprite; any other ID leaves the current sprite and colour
    /// as they are.
    /// </summary>
    public void changeTargetPiFu(){
        if(GameData.Instance.GetcurrentUseItemID()==1){
            TargetPiFu.sprite = vars.diqiuImage;
            TargetPiFu.color = Color.white;
        }else if(GameData.Instance.GetcurrentUseItemID()==2){
            TargetPiFu.sprite = vars.taiyangImage;
            TargetPiFu.color = Color.white;
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventDefine.changeTargetPiFu, changeTargetPiFu);
    }

    void Start()
    {
        transform.position = GenBornPoint();
    }

    // Update is called once per frame
    void Update()
    {
        // Clearing IsScore after the move ensures each score moves the target only once.
        if (GameManager.Instance.IsGameStarted && !GameManager.Instance.IsGameOver && LIuXingMgn.IsScore)
        {
            transform.position = GenBornPoint();
            LIuXingMgn.IsScore = false;
        }
    }
    /// <summary>
    /// 随机出生点
    /// </summary>
    Vector2 GenBornPoint()
    {
        // Float Random.Range includes both ends, so x falls in -2..2 and y in -2.8..4.
        return new Vector2(Random.Range(-2f, 2f), Random.Range(-2.8f, 4f));
    }
}
