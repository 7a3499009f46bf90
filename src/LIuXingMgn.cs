/*
 * Moves a projectile from a random edge point toward the origin and raycasts ahead along its
 * heading on every frame. When the ray meets the bar tagged FanSheBan, the projectile travels to
 * the hit point, reflects off the bar's normal and hides the bar. Reaching a collider tagged
 * Target adds a point, raises the static IsScore flag that TargetMgn uses to move the target, and
 * respawns the projectile. Going more than ResetDis from the origin respawns it, ends the game and
 * has GameManager fold the score.
 */
using UnityEngine;
using System.Collections;

public class LIuXingMgn : MonoBehaviour
{
    public float speed = 2.0f;

    public GameObject _FanSheBan;
    public GameObject Trail;
    private ManagerVars vars;
    /// <summary>
    /// The spawn point is also what sets the heading: the initial direction is its negation,
    /// pointing at the origin.
    /// </summary>
    private Vector2 bornPoint;//出生点,越界时回到出生点

    /// <summary>
    /// False until the first bounce. When the ray hits nothing, this flag decides whether to steer
    /// toward a fixed point or keep going straight from where the projectile is.
    /// </summary>
    private bool IsBounce = false;
    //往前触碰的点
    private Vector2 currentMoveDir;
    //弹射点
    private Vector2 BouncePoint;

    private Vector2 runDir;
    public static bool IsScore = false;
    /// <summary>
    /// Spawn points lie at most sqrt(4² + 6²) ≈ 7.21 from the origin, so a fresh spawn is always
    /// inside this limit.
    /// </summary>
    private float ResetDis = 8.0f;
    public AudioSource m_AudioSource;

    void Awake()
    {
        vars = ManagerVars.GetManagerVars();
    }
    // Start is called before the first frame update
    void Start()
    {
        Trail.gameObject.SetActive(false);
        bornPoint = GenBornPoint();
        // A spawn at (4, 2) gives the heading (-4, -2), straight at the origin.
        currentMoveDir = new Vector2(-bornPoint.x, -bornPoint.y);
        transform.position = bornPoint;

        StartCoroutine(ShowTrail());
    }

    Ray2D ray;
    RaycastHit2D hitInfo;
    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.IsGameStarted && !GameManager.Instance.IsGameOver)
        {
            //射线动态转向锁住

            ray = new Ray2D(transform.position, currentMoveDir);
            Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);
            // Cast with no distance limit, so anything ahead along the heading counts, however far
            // away.
            hitInfo = Physics2D.Raycast(ray.origin, ray.direction);
            if (hitInfo.collider != null)
            {

                if (hitInfo.collider.tag == "FanSheBan")
                {
                    BouncePoint = hitInfo.point;
                    Debug.DrawRay(hitInfo.point, Vector2.Reflect(currentMoveDir, hitInfo.normal) * 10, Color.blue);
                    // Moves speed units per second toward the contact point, and the bounce
                    // happens only once the projectile is within 0.01 of it.
                    transform.position = Vector2.MoveTowards(transform.position, BouncePoint, Time.deltaTime * speed);
                    if (Vector2.Distance(transform.position, BouncePoint) <= 0.01f)
                    {
                        m_AudioSource.PlayOneShot(vars.bounceClip);
                        //弹射
                        IsBounce = true;
                        currentMoveDir = Vector2.Reflect(currentMoveDir, hitInfo.normal);
                        Debug.DrawRay(hitInfo.point, currentMoveDir * 10, Color.yellow);
                        // Puts the projectile 0.011 along the new heading, just past the 0.01
                        // arrival distance, so that next frame's ray starts clear of the bar's
                        // surface.
                        transform.position = hitInfo.point + currentMoveDir.normalized * 0.011f;
                        // Hiding the bar stops a second bounce off it until a new swipe places it
                        // again.
                        _FanSheBan.transform.position = FanSheBan.hidePos;
                    }

                }
                if (hitInfo.collider.tag == "Target")
                {
                    transform.position = Vector2.MoveTowards(transform.position, hitInfo.point, Time.deltaTime * speed);
                    if (Vector2.Distance(transform.position, hitInfo.point) <= 0.01f)
                    {
                        m_AudioSource.PlayOneShot(vars.scoreClip);
                        Trail.gameObject.SetActive(false);
                        EventCenter.Broadcast(EventDefine.AddScore);
                        // TargetMgn reads this flag to move the target and clears it afterwards.
                        IsScore = true;
                        IsBounce = false;
                        bornPoint = GenBornPoint();
                        currentMoveDir = new Vector2(-bornPoint.x, -bornPoint.y);
                        transform.position = bornPoint;
                        StartCoroutine(ShowTrail());
                    }
                }
            }
            else
            {
                // Before any bounce it aims at currentMoveDir * 10 as an absolute point, so a
                // spawn at (4, 2) heads for (-40, -20), past the origin. After a bounce it aims at
                // a point relative to its own position, so it keeps the reflected heading.
                if (!IsBounce)
                {
                    //铺垫弹射
                    transform.position = Vector2.MoveTowards(transform.position, currentMoveDir * 10, Time.deltaTime * speed);
                }
                else
                {
                    //单纯延长该路线
                    transform.position = Vector2.MoveTowards(transform.position, (Vector2)transform.position + currentMoveDir * 10, Time.deltaTime * speed);
                }
            }

            // Respawning comes first, then game over is set, the round is scored and the game over
            // panel is requested.
            if (Vector2.Distance(transform.position, new Vector2(0, 0)) > ResetDis)
            {
                m_AudioSource.PlayOneShot(vars.failClip);
                Trail.gameObject.SetActive(false);
                IsBounce = false;
                bornPoint = GenBornPoint();
                currentMoveDir = new Vector2(-bornPoint.x, -bornPoint.y);
                transform.position = bornPoint;
                StartCoroutine(ShowTrail());

                GameManager.Instance.IsGameOver = true;
                GameManager.Instance.SetEndScore();//失败后保存分数
                EventCenter.Broadcast(EventDefine.ShowGameOverPanel);
            }
        }
    }

    /// <summary>
    /// 判断点是否在collider内
    /// </summary>
    bool IsInside(Collider2D c, Vector2 point)
    {
        // ClosestPoint returns the input point itself when that point lies inside the collider, so
        // equality means inside.
        var closest = c.ClosestPoint(point);

        //If the demo point is inside this collider, then ClosestPoint will return the 
        //same point as its input.
        if (closest == point)
            //Point is inside collider
            return true;
        else
            //Point is outside collider
            return false;
    }

    /// <summary>
    /// 随机出生点
    /// </summary>
    Vector2 GenBornPoint()
    {
        Vector2 v2 = new Vector2(0, 0);
        // Integer Random.Range excludes its maximum, so this gives 1 to 4, one for each side.
        // Every value is handled, so the (0, 0) default is never returned.
        int mRange = Random.Range(1, 5);
        if (mRange == 1)
        {
            v2 = new Vector2(4, Random.Range(-6f, 6f));
        }
        else if (mRange == 2)
        {
            v2 = new Vector2(-4, Random.Range(-6f, 6f));
        }
        else if (mRange == 3)
        {
            v2 = new Vector2(Random.Range(-4f, 4f), 6);
        }
        else if (mRange == 4)
        {
            v2 = new Vector2(Random.Range(-4f, 4f), -6);
        }

        return v2;
    }

    IEnumerator ShowTrail()
    {
        // The trail stays off for 0.4 seconds after each spawn or respawn before it is turned back
        // on.
        yield return new WaitForSeconds(0.4f);
        Trail.gameObject.SetActive(true);
    }


}
