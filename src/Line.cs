/*
 * Drives a rope or branch that the player jumps between while climbing. setUpEnds must be called
 * after placement: it stores the rest position and end points and scales the sprite to span them.
 * Update switches the object's layer depending on whether the player is above it, below it or
 * several ropes ahead. FixedUpdate stretches the sprite between its ends and lets the rope spring
 * back toward rest. While the player is on this rope and charging a jump, it bends one end down in
 * proportion to the jump force. The angle between the rest point and the moved end then drives the
 * rotation.
 */
using UnityEngine;

using UnityEngine.UI;

public class Line : MonoBehaviour
{
    
    private PlayerCtr player;
    public EnemyCtr enemy;
    public Line anotherLine;
    public Vector3 jumpPos;
    public EnemyCtr flyEnemy;
    private float power;

    private bool _isBranch;
    private float maxRot = 80;
    private float minRot = -80;
    private int _branchType;
    public int ropeType;
    public int LEFT = 0;
    public int RIGHT = 1;
    public bool isSafe;
    private SpriteRenderer _sr;
    private float _sprite_width;


    public Vector3 leftEndV3;
    public Vector3 rightEndV3;
    private Vector3 _startPos;
    private float _startY;
    private GameControll _gc;
    private PlayerCtr _player;
    private GameObject _bird;
    private Vector3 _jointPos;
    private float _angle;
    private float _stretchDown;
    private float _stretchVel;
    private bool _grabbed;
    public int id;


    void Awake()
    {
        _sr = GetComponent<Renderer>() as SpriteRenderer;
    }

    void Start()
    {
        _gc = GameObject.FindWithTag("GameController").GetComponent<GameControll>();
        _player = _gc.player;
        player = GameObject.FindWithTag("Player").GetComponent<PlayerCtr>();
    }

    void Update()
    {
        if (_gc.gameState != GameStateEnum.PLAY)
        {
            return;
        }
        // Once the player is 1.15 units above, the rope can move to layer 0 (Default). A branch
        // does so, unless the player is rushing, only when the player is on its side. In every
        // other case the object moves to layer 0 whenever it is on layer 2 (Ignore Raycast).
        if (player.transform.position.y > transform.position.y + 1.15f)
        {
            // 在绳子上方 且可以钩住绳子
            if (_isBranch && !player.isRush)
            {
                if (ropeType == RIGHT)
                {
                    if (player.transform.position.x > 0)
                    {
                        gameObject.layer = 0;
                    }
                }
                else if (ropeType == LEFT)
                {
                    if (player.transform.position.x < 0)
                    {
                        gameObject.layer = 0;
                    }
                }
            }
            else if (gameObject.layer == 2)
            {
                gameObject.layer = 0;
            }

            // A rope that ends up 25 units below the player is destroyed.
            if (player.transform.position.y > transform.position.y + 25.0f)
            {
                Destroy(gameObject);
            }
        }
        else if (player.transform.position.y < transform.position.y)
        {
            if (gameObject.layer == 0)
            {
                gameObject.layer = 2;
            }
        }

        // Ropes more than two ids behind the player's current rope move to layer 2, whatever their
        // height.
        if (player.currentLineID > id + 2)
        {
            if (gameObject.layer == 0)
            {
                gameObject.layer = 2;

            }
        }
    }


    /// <summary>
    /// This resets the rope for reuse: it clears the enemy, starts on layer 2 and takes the new id.
    /// </summary>
    public void ResetLine(int index)
    {
        enemy = null;
        gameObject.layer = 2;
        id = index;
    }
    void stretchSprite()
    {
        // The x scale is the end-to-end length divided by the width measured at setup, plus 0.02,
        // with y set to 2. setUpEnds must have run first, or _sprite_width is still 0.
        float spritePixelWidth = distance(new Vector2(leftEndV3.x, leftEndV3.y), new Vector2(rightEndV3.x, rightEndV3.y)) / _sprite_width;
        _sr.transform.localScale = new Vector3(spritePixelWidth + 0.02f, 2, 1);
    }
    void initFullWidth()
    {
        // The width is measured at the current scale, before setBaseScaleX changes it, so all
        // later ratios use the sprite's width at setup.
        _sprite_width = GetComponent<Renderer>().bounds.size.x;
        float _screenWidth = rightEndV3.x - leftEndV3.x;
        setBaseScaleX(_screenWidth);

        // The side of the screen picks which end moves: a left-side rope moves its right end, and
        // a right-side rope moves its left end.
        if (transform.localPosition.x < 0)
        {
            ropeType = LEFT;
        }
        else ropeType = RIGHT;
    }


    public void setUpEnds(Vector3 endLeft, Vector3 endRight, int ropeAlign, int ropeID, bool isBranch)
    {
        _startPos = transform.localPosition;
        id = ropeID;
        
        leftEndV3 = endLeft;
        rightEndV3 = endRight;
        _startY = endLeft.y;
        _isBranch = isBranch;
        initFullWidth();
    }
    void setBaseScaleX(float screenWidth)
    {
        float _spriteScaleRatio = screenWidth / _sprite_width;
        _sr.transform.localScale = new Vector3(_spriteScaleRatio, 1, 1);
    }

    void watchPlayerInput()
    {
        if (_player.isCtrForce)
        {
            _grabbed = true;
            // Jump force divided by 350, clamped to 0.5–4.5, sets the dip. A magnitude of 700
            // gives power 2 and a dip of 0.4, halved to 0.2 for a branch.
            power = player.jumpForce.magnitude / 350f;
            if (power > 4.5f) power = 4.5f;
            else if (power < 0.5f) power = 0.5f;
            _stretchDown = power * -0.2f;
            if (_isBranch)
            {
                _stretchDown *= 0.5f;
            }
            if (_stretchDown > 0) _stretchDown = 0;
            _jointPos = _startPos;
            // A rope bends under the player's x position, while a branch always bends at x 0.
            if (!_isBranch)
            {
                _jointPos.x = player.transform.position.x;
            }
            else
            {
                _jointPos.x = 0;
            }
            _jointPos.y += _stretchDown;
            positionObject();
            // Only the free end's y follows the dipped joint; updateEnds then recomputes the angle
            // from the rest point to that end.
            if (ropeType == LEFT)
            {
                updateEnds(leftEndV3, new Vector3(rightEndV3.x, _jointPos.y, rightEndV3.z));
            }
            else if (ropeType == RIGHT)
            {
                updateEnds(new Vector3(leftEndV3.x, _jointPos.y, leftEndV3.z), rightEndV3);
            }
        }
        else
        {
            _grabbed = false;
        }
    }
    void updateEnds(Vector3 l, Vector3 r)
    {
        leftEndV3 = l;
        rightEndV3 = r;
        if (ropeType == LEFT)
        {
            _angle = degrees(new Vector2(_startPos.x, _startPos.y), new Vector2(rightEndV3.x, rightEndV3.y));
        }
        else
        {
            _angle = degrees(new Vector2(leftEndV3.x, leftEndV3.y), new Vector2(_startPos.x, _startPos.y));
        }

        rotateObject();
    }
    void FixedUpdate()
    {
        if (!_isBranch) // branches don't need to stretch b/c they don't move
        {
            stretchSprite();
        }
        ropeNormalize();

        if (_gc.gameState == GameStateEnum.PLAY)
        {
            // Input is read only while this is the player's current rope and the player's local y
            // is within 1.5 of the rope's rest height.
            if ((id == _player.currentLineID) && (Mathf.Abs(_startY - _player.transform.localPosition.y) < 1.5f))
            {
                watchPlayerInput();
            }
        }
        else
        {
            _grabbed = false;
        }
    }

    void ropeNormalize()
    {
        Vector3 curPos = transform.localPosition;

        // Each fixed step moves x 5% of the way back toward its rest position.
        if (curPos.x != _startPos.x)
        {
            curPos.x = curPos.x * 0.95f + _startPos.x * 0.05f;
            transform.localPosition = curPos;
        }
        // A zero angle means nothing has bent the rope yet, or RestRot cleared it, so the spring
        // step is skipped.
        if (_angle == 0)
        {
            return;
        }
        if (!_grabbed)
        {
            // This is a damped spring on the dip. With a dip of -0.4, zero velocity and a 0.02
            // step, velocity becomes 6 and the dip becomes -0.4 + 0.12 = -0.28, then × 0.94 =
            // -0.263, which is added to the joint's y.
            _stretchVel += _stretchDown * (-15);
            _stretchDown += _stretchVel * Time.deltaTime;
            _stretchDown *= 0.94f;

            _jointPos.y += _stretchDown;
            if (ropeType == LEFT)
            {
                updateEnds(leftEndV3, new Vector3(rightEndV3.x, _jointPos.y, rightEndV3.z));
            }
            else if (ropeType == RIGHT)
            {
                updateEnds(new Vector3(leftEndV3.x, _jointPos.y, leftEndV3.z), rightEndV3);
            }
        }
        else
        {
            // While the rope is held, velocity stays at 0, so the spring starts from rest when it
            // is released.
            _stretchVel = 0;
        }

    }

    /// <summary>
    /// 转弧度
    /// </summary>
    public float rads(Vector2 va, Vector2 vb)
    {
        return Mathf.Atan2(vb.y - va.y, vb.x - va.x);
    }

    /// <summary>
    /// 转角度
    /// </summary>
    public float degrees(Vector2 va, Vector2 vb)
    {
        return radsToDegrees(rads(va, vb));
    }

    public float degreesToRads(float degrees)
    {
        return (degrees / 180.0f) * Mathf.PI;
    }

    public float radsToDegrees(float radians)
    {
        return radians * 180.0f / Mathf.PI;
    }

    void positionObject()
    {
        Vector3 temp = transform.localPosition;
        float oldX = temp.x;
        // The new x is 90% of the sum of the rest x and joint x, plus 10% of the current x.
        temp.x = (_startPos.x + _jointPos.x) * 0.9f + oldX * 0.1f;
        transform.localPosition = temp;
    }
    void rotateObject()
    {
        // The angle is limited to ±80°, and half of it in radians is written straight into the
        // quaternion's z, leaving the other components unchanged; 40° gives z ≈ 0.349.
        _angle = clampRot(_angle);
        Quaternion rot = transform.rotation;
        rot.z = degreesToRads(_angle / 2);
        transform.rotation = rot;
    }
    float clampRot(float cur)
    {
        if (cur < minRot)
        {
            cur = minRot;
        }
        if (cur > maxRot)
        {
            cur = maxRot;
        }
        return cur;
    }
    public float distance(Vector3 va, Vector3 vb)
    {
        // Distance is measured in the x-y plane only; z is ignored.
        float dx = vb.x - va.x;
        float dy = vb.y - va.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public void RestRot()
    {
        // Clearing _angle also stops ropeNormalize's spring.
        transform.eulerAngles = Vector3.zero;
        _angle = 0;
    }

}
