/*
 * Controls one enemy sprite in a 2D scene. Start caches components, finds the tagged player, picks
 * a random facing and stores the original scale. StateUpdate restarts the animation counters on
 * every state change, plays idle frames or moves, then destroys the enemy once it is far below the
 * player's line. CosOfPlayerChangeForward turns the enemy toward a player standing on the same
 * line and switches it to following. Collisions flip direction at walls or other enemies and
 * record the line the enemy lands on, where a patrol enemy away from the player's line stops
 * colliding with it and is held in Y.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCtr : MonoBehaviour
{
    public EnemyState state;
    protected Vector2 forward = new Vector2(1, 0);
    /// <summary>
    /// Holds 1 or -1; its sign sets the movement direction, and 1 shows the sprite with its X scale
    /// negated.
    /// </summary>
    public int leftOrRight;
    public float moveSpd;//敌人移动速度
    public Rigidbody2D rig;//刚体
    protected PlayerCtr player;//玩家
    public Line currentLine;
    public EnemyType enemyType;//敌人类型
    protected bool forwardToPlayer;//向玩家前进的flag
    protected bool needWait;//等待flag
    /// <summary>
    /// Captured once in Start so each flip uses the original size, not the already flipped current
    /// scale.
    /// </summary>
    public float scaleX, scaleY;//敌人图片大小
    public SpriteRenderer spr;//敌人的渲染器
    protected AudioSource enemySound;//敌人的音源
    private Collider2D enemyCol, currentLineCol;
    private float leftX, rightX;//墙均X坐标
    private bool needChangeForward;

    //动作列表
    public List<Sprite> idle = new List<Sprite>();
    public List<Sprite> moveList = new List<Sprite>();

    /// <summary>
    /// Moves through the current frame list and wraps back to 0 in ChangeAniSpr.
    /// </summary>
    protected int aniIndex;//帧列表位置
    protected float aniDelta;//动作时间

    //状态记录器
    EnemyState tempState;

    protected virtual void Start()
    {
        //获取组件
        enemyCol = GetComponent<Collider2D>();
        spr = GetComponent<SpriteRenderer>();
        enemySound = GetComponent<AudioSource>();
        // Needs an object tagged Player that has a PlayerCtr; if either is missing, this line
        // throws a NullReferenceException.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerCtr>();
        rig = GetComponent<Rigidbody2D>();

        //设置初始朝向
        scaleX = transform.localScale.x;
        scaleY = transform.localScale.y;
        // The integer overload excludes the upper bound, so the result is 0 or 1, each with equal
        // chance.
        if (Random.Range(0, 2) == 0)
        {
            leftOrRight = 1;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y);
        }
        else
        {
            // Both branches build the scale from two values, so the Z scale becomes 0.
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y);
            leftOrRight = -1;
        }

        leftX = player.ctr.wallLeftX;
        rightX = player.ctr.wallRightX;
    }

    protected virtual void StateUpdate()
    {
        //状态改变 动作初始化
        if (tempState != state)
        {
            tempState = state;
            aniIndex = 0;
            aniDelta = 0;
        }

        aniDelta += Time.deltaTime;

        // The jump and wait states do nothing here.
        switch (tempState)
        {
            case EnemyState.idle:
                ChangeAniSpr(idle, 0.2f);
                break;
            case EnemyState.fol:
                OnMove();
                break;
            case EnemyState.jump:

                break;
            case EnemyState.wait:
                break;
            default:
                break;
        }

        WhenToDestory();
    }

    public void OnMove()
    {
        //设置行走动作
        ChangeAniSpr(moveList, 0.2f);
        // When collisions between layers 10 and 2 are ignored, a patrol enemy moves along its
        // transform's right axis instead of through the rigidbody.
        if (enemyType == EnemyType.Partrol && Physics2D.GetIgnoreLayerCollision(10, 2))
        {
            transform.position += transform.right * leftOrRight * Time.deltaTime * moveSpd;
        }
        else
        {
            // For example, moveSpd 2, deltaTime 0.02 and leftOrRight -1 move the body 0.04 units
            // left this frame.
            rig.position += forward * leftOrRight * Time.deltaTime * moveSpd;
        }
    }

    /// <summary>
    /// 切换角色的动作
    /// </summary>
    /// <param name="sprL">动作的图片列表</param>
    public void ChangeAniSpr(List<Sprite> sprL, float delta = 0.2f)
    {
        // A frame is shown only after delta seconds, and the timer then resets to 0, so extra time
        // is dropped. An empty list throws as soon as a frame is due.
        if (aniDelta > delta)
        {
            spr.sprite = sprL[aniIndex];
            aniIndex++;
            // With 4 sprites, the index runs 0 to 3, reaches 4, and 4 % 4 == 0 sends it back to 0.
            if (aniIndex % sprL.Count == 0)
            {
                aniIndex = 0;
            }
            aniDelta = 0;
        }
    }

    /// <summary>
    /// 判断和玩家的位置
    /// </summary>
    protected virtual void CosOfPlayerChangeForward()
    {
        if (enemyType == EnemyType.FlyPartrol)
        {
            return;
        }
        // The enemy reacts only when both lines are known and have the same id, the player is not
        // jumping, and the vertical gap is under 1 unit.
        if (player.currentLine != null && currentLine != null && player.currentLineID == currentLine.id && !player.isJumping && Mathf.Abs(player.transform.position.y - transform.position.y) < 1)
        {
            // Undoes the patrol hold set in OnCollisionEnter2D. Setting constraints to 0 also
            // clears the rotation freeze, so freezeRotation is set again.
            if (enemyType == EnemyType.Partrol && Physics2D.GetIgnoreCollision(enemyCol, currentLineCol))
            {
                Physics2D.IgnoreCollision(enemyCol, currentLineCol, false);
                rig.constraints = 0;
                rig.freezeRotation = true;
            }

            // forwardToPlayer makes the turn happen once per landing; OnCollisionEnter2D clears it
            // when the enemy touches a line.
            if (!forwardToPlayer && player.rig.velocity.y < 15)
            {
                // If both X positions are equal, the current direction is kept.
                if (transform.position.x < player.transform.position.x)
                {
                    leftOrRight = 1;
                }
                else if (transform.position.x > player.transform.position.x)
                {
                    leftOrRight = -1;
                }

                forwardToPlayer = true;
                state = EnemyState.fol;
                ChangeForwardSprite();

                switch (enemyType)
                {
                    case EnemyType.Standup:
                        moveSpd = 1f;
                        break;
                    case EnemyType.BigStandUp:
                        moveSpd = 0.3f;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 根据速度方向变换角色朝向
    /// </summary>
    protected virtual void ChangeForwardSprite()
    {
        if (leftOrRight == 1)
        {
            transform.localScale = new Vector3(-scaleX, scaleY);
        }
        else
        {
            transform.localScale = new Vector3(scaleX, scaleY);
        }
    }

    /// <summary>
    /// 销毁此物体
    /// </summary>
    protected virtual void WhenToDestory()
    {
        if (player.currentLine == null)
        {
            return;
        }
        // For example, with the player's line at y 50, an enemy at y 29 gives 49 < 50 and is
        // destroyed.
        if (transform.position.y + 20 < player.currentLine.transform.position.y)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void HitWallOrEnemy()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Walls always flip the enemy. Other enemies flip it only while needWait is false.
        if (collision.gameObject.tag == "Wall" || (collision.gameObject.tag == "Enemy" && !needWait))
        {
            leftOrRight = -leftOrRight;
            ChangeForwardSprite();
            if (enemyType == EnemyType.RushOut && collision.gameObject.tag == "Wall")
            {
                // needWait is not cleared in this class, so after hitting a wall a RushOut enemy
                // no longer turns on enemy contact.
                needWait = true;
                state = EnemyState.idle;
            }
        }
        else if (collision.transform.GetComponent<Line>())
        {
            forwardToPlayer = false;
            currentLine = collision.transform.GetComponent<Line>();
            currentLine.enemy = this;
            // Refreshed when the enemy lands on another line, so the checks below act on this one.
            if (currentLineCol == null || currentLineCol.gameObject != currentLine.gameObject)
            {
                currentLineCol = currentLine.GetComponent<Collider2D>();
            }
            // A patrol enemy on a line other than the player's passes through that line and is
            // held in Y. It is raised 0.03 units so it no longer rests on the line.
            if (enemyType == EnemyType.Partrol && player.currentLineID != currentLine.id && !Physics2D.GetIgnoreCollision(enemyCol, currentLineCol))
            {
                Physics2D.IgnoreCollision(gameObject.GetComponent<BoxCollider2D>(), currentLineCol);
                rig.constraints = RigidbodyConstraints2D.FreezePositionY;
                rig.freezeRotation = true;
                transform.position += new Vector3(0, .03f);
            }
        }

    }
}
