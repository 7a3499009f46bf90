/*
 * Turns a single swipe, by touch or mouse, into a bar lying between the swipe's start and end
 * points. SwipeScreen records the screen positions and raises IsOperateOver when the swipe ends.
 * On that frame Update centres the bar between the two points in world space, stretches it to the
 * swipe length and rotates it to follow the swipe. The bar goes back to the static hidePos once
 * ShowTime seconds pass with no new swipe. LIuXingMgn also sends the bar to hidePos after a
 * bounce. None of this runs unless GameManager reports the game started and not over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FanSheBan : MonoBehaviour
{ 
    /// <summary>
    /// Screen-space pixel positions of the latest swipe, set by SwipeScreen and turned into world
    /// space only in Update.
    /// </summary>
    Vector2 StartPos;
    Vector2 EndPos;
    bool IsOperateStart;
    private bool IsOperateOver;
    public int OpTimes;
    /// <summary>
    /// Rotation in degrees applied by the previous swipe, kept so the next swipe can undo it before
    /// applying its own.
    /// </summary>
    private float angle;
    /// <summary>
    /// Static so other components can park the bar off-screen without a reference to this instance;
    /// it is set again in every Start.
    /// </summary>
    public static Vector2 hidePos;
    private float lastShowTime;
    private float curTime;
    public float ShowTime = 1.0f;
    public float InitScale = 0.34f;
    /// <summary>
    /// Converts world-space swipe length to the bar's x scale, so a swipe 3 world units long gives
    /// a scale of about 0.85.
    /// </summary>
    public float ratioForScale = 0.283333332f;
    // Start is called before the first frame update
    void Start()
    {
        lastShowTime = Time.time;
        hidePos = new Vector2(7, 0);
        transform.position = hidePos;
        transform.localScale = new Vector2(InitScale, 0.08f);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.IsGameStarted && !GameManager.Instance.IsGameOver)
        {
            curTime = Time.time;
            SwipeScreen();
            if (IsOperateOver)
            {
                // The midpoint is taken in screen space and then converted, which puts the bar's
                // centre halfway along the swipe.
                Vector2 centerPoint = Camera.main.ScreenToWorldPoint(new Vector2((StartPos.x + EndPos.x) / 2, (StartPos.y + EndPos.y) / 2));
                Vector2 startPoint = Camera.main.ScreenToWorldPoint(StartPos);
                Vector2 endPoint = Camera.main.ScreenToWorldPoint(EndPos);
                float distance = Vector2.Distance(startPoint, endPoint);
                transform.localScale = new Vector2(distance * ratioForScale, 0.08f);
                transform.position = centerPoint;
                lastShowTime = curTime;
                // Rotating by 360 minus the stored angle cancels the previous swipe's rotation. If
                // the last swipe left the bar at 30°, this turns it 330° back to 0°, and the next
                // step then applies only the new angle.
                transform.RotateAround(transform.position, new Vector3(0, 0, 1), 360 - angle);//保证法线方向垂直与散射平面
                // Atan2 of start minus end gives the swipe direction in degrees, in the range -180
                // to 180, and the value is stored for the next undo.
                angle = Mathf.Atan2(StartPos.y - EndPos.y, StartPos.x - EndPos.x) * Mathf.Rad2Deg;
                transform.RotateAround(transform.position, new Vector3(0, 0, 1), angle);
                // Cleared here so that one finished swipe places the bar only once.
                IsOperateOver = false;
            }
            // The time counts from the last placement, so the bar stays visible ShowTime seconds
            // after each swipe and then moves away.
            if (curTime - lastShowTime >= ShowTime) {
                transform.position = hidePos;
            }
            
        }
    }
    /// <summary>
    /// Touch input is read only when exactly one finger is down. Mouse input is checked separately
    /// on every call, so either source can set the same StartPos, EndPos and flags.
    /// </summary>
    public void SwipeScreen()
    {
        //  Down/Up/Move手指按下/离开屏幕/在屏幕上滑动


        if (Input.touchCount == 1)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                IsOperateStart = true;
                StartPos = Input.GetTouch(0).position;

            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                EndPos = Input.GetTouch(0).position;
                IsOperateOver = true;

            }

        }

        // The IsOperateStart check keeps a press from overwriting a start point that is already
        // recorded until the matching release clears it.
        if (Input.GetMouseButtonDown(0) && !IsOperateStart)
        {
            StartPos = Input.mousePosition;
            IsOperateStart = true;
            IsOperateOver = false;

        };
        // A release is taken only when no finished swipe is waiting, so the end point Update is
        // about to use cannot be replaced.
        if (Input.GetMouseButtonUp(0) && !IsOperateOver)
        {
            EndPos = Input.mousePosition;
            IsOperateOver = true;
            IsOperateStart = false;
        };
    }
    /// <summary>
    /// Casts a UI ray through the EventSystem at the mouse position and returns true when any UI
    /// element is hit; it also logs the hit count.
    /// </summary>
    private bool IsPointerOverUIObject()
    {

        //射线通过物体的判定关闭

        //使用EventSystem判断，事件系统类存储着上次触发的Down事件句柄是哪个组件
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        //将当前鼠标位置存储到PointerEventData类里
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        //声明一个UI射线投射结果的数组
        List<RaycastResult> results = new List<RaycastResult>();
        //以鼠标坐标为参数，通过事件系统类EventSystem来记录画布上投射射线碰到了哪些组件
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        Debug.Log(results.Count);

        //如果存储着的数量大于0，那么说明本次鼠标按下是作用在UI上的
        return results.Count > 0;
    }

}
