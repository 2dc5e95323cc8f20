/*
 * Drives the player character: a mouse drag aims a slingshot-style jump, releasing applies a
 * physics force, and landing on a higher line raises the score, spawns more lines and moves the
 * best-score markers. Each frame Update runs the animation step in every game state, and in PLAY
 * it also handles rushing, the timer that raises the bottom kill zone, the camera, and input in
 * release, press, hold order. Aiming fills angel, jumpForce, downPos and upPos; CalculateAni reads
 * the same fields to pick sprites from state. InitPlayerAni must run before GetPlayerSprite, since
 * it fills the lookup tables that GetPlayerSprite reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using System;
public class PlayerCtr : MonoBehaviour
{
    /// <summary>
    /// Indexed by the skin id in use to set the first sprite in InitPlayerAni.
    /// </summary>
    public List<Sprite> animaSkin = new List<Sprite>();
    /// <summary>
    /// Upper limit on the force after the charge bonus is added in CauculateForce.
    /// </summary>
    public float maxPower;
    /// <summary>
    /// Limit on the force taken from the drag alone; holding at this limit for over one second
    /// starts the charge bonus.
    /// </summary>
    public float maxNormalPower;
    /// <summary>
    /// OnHold never toggles element 0; elements 1 through maxArrowSprite are enabled while aiming.
    /// </summary>
    public List<SpriteRenderer> arrowList = new List<SpriteRenderer>();
    public SpriteRenderer shake;
    public GameObject learn;
    public PlayerState state;
    /// <summary>
    /// Keys 0 to 3 map to the cat, dog, frog and mouse trail children.
    /// </summary>
    private Dictionary<int, GameObject> trailDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps skin ids 0 to 15 to the Resources folder that holds that skin's animation sprites.
    /// </summary>
    public Dictionary<int,string> spriteType = new Dictionary<int,string>(); 
    [Header("跳跃的灵敏度")]
    public float jumpSensitiviy;
    SpriteRenderer spr;
    public GameControll ctr;
    public Transform arrowSprite;
    public Line currentLine;
    public Collider2D playerCol;
    public Rigidbody2D rig;
    public bool isRush;
    /// <summary>
    /// Screen position where the press started; zeroed on release.
    /// </summary>
    Vector2 downPos;
    /// <summary>
    /// Latest screen position while the button is held; zeroed on release.
    /// </summary>
    Vector2 upPos;
    Vector2 arrow;
    Vector2 tempArrow;
    
    public Vector2 jumpForce;
    Vector3 cameraNeedPos;
    public bool isCtrForce;
    public bool isJumping;
    public EnemyCtr killMeEnemy;
    /// <summary>
    /// Seconds spent holding at the normal power limit, capped at 1.5.
    /// </summary>
    private float fillPowerDelta;
    /// <summary>
    /// Seconds spent on the line that was last scored.
    /// </summary>
    private float stayTimeDetla;
    /// <summary>
    /// Id of the line last scored on; the score rises by the difference when a higher line is
    /// reached.
    /// </summary>
    public int currentLineID;
    public Line touchLine;
    /// <summary>
    /// Score at the last revive; the stay timer in Update only runs once the score is above it.
    /// </summary>
    public int deadScore;
    #region 动画
    public Sprite[] jumpAni;
    public Sprite[] downAni;
    public Sprite[] rdyToJump;
    public Sprite[] idleAni1;
    public Sprite[] idleAni2;
    public Sprite[] idleAni3;
    public Sprite[] deadAni;
    public float aniDeltaTime;
    public float idleDeltaTime;
    private Vector2 tempV2;
    /// <summary>
    /// Angle in degrees between the drag vector and the player's up axis; above 100 counts as
    /// aiming, and ReleaseForce resets it to 0.
    /// </summary>
    private float angel;
    private int maxArrowSprite;
    /// <summary>
    /// Set the first time the best score is passed, so the firework plays only once while it stays
    /// set.
    /// </summary>
    private bool hasFireWork;
    private bool hasLastFire;
    private bool hasTodayFire;
    /// <summary>
    /// State seen on the previous animation step; a difference resets the frame counters.
    /// </summary>
    PlayerState tempState = PlayerState.jump;
    private int aniIndex;
    private float animaTime;
    private bool isfallDown;
    /// <summary>
    /// Which idle clip is playing: 0, 1 or 2.
    /// </summary>
    private int idleIndex;
    private float freeIdle;
    #endregion

    private void Awake()
    {
        //player和enemy碰撞忽略
        Physics2D.IgnoreLayerCollision(8, 2);
        // Cached for Revive, which makes the collider solid again, and for the jump code, which
        // clears and pushes the body.
        playerCol = GetComponent<Collider2D>();
        rig = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Must run only once: a second call would throw, because Dictionary.Add rejects duplicate
    /// keys. It also throws if any of the four trail children is missing, because Find returns
    /// null.
    /// </summary>
    public void InitPlayerAni()
    {
        trailDic.Add(0,transform.Find("TrailCat").gameObject);
        trailDic.Add(1,transform.Find("TrailDog").gameObject);
        trailDic.Add(2,transform.Find("TrailFrog").gameObject);
        trailDic.Add(3,transform.Find("TrailMouse").gameObject);
        spr = GetComponent<SpriteRenderer>();
        spriteType.Add(0,"Animal_Cat1Sprite");
        spriteType.Add(1,"Animal_Cat2Sprite");
        spriteType.Add(2,"Animal_Cat3Sprite");
        spriteType.Add(3,"Animal_Cat4Sprite");
        spriteType.Add(4,"Animal_Dog1Sprite");
        spriteType.Add(5,"Animal_Dog2Sprite");  
        spriteType.Add(6,"Animal_Dog3Sprite");
        spriteType.Add(7,"Animal_Dog4Sprite");
        spriteType.Add(8,"Animal_Frog1Sprite");
        spriteType.Add(9,"Animal_Frog2Sprite");
        spriteType.Add(10,"Animal_Frog3Sprite");
        spriteType.Add(11,"Animal_Frog4Sprite");
        spriteType.Add(12,"Animal_Mouse1Sprite");
        spriteType.Add(13,"Animal_Mouse2Sprite");
        spriteType.Add(14,"Animal_Mouse3Sprite");
        spriteType.Add(15,"Animal_Mouse4Sprite");
        spr.sprite = animaSkin[ctr.data.currentSkinIDOnUse];
    }

    /// <summary>
    /// The skin id picks both the trail and the sprite folder. For example, id 9 is below 12 but
    /// not below 8, so trail 2 is shown and sprites load from Animal_Frog2Sprite. Ids of 16 or more
    /// show no trail and make the spriteType lookup throw.
    /// </summary>
    public void GetPlayerSprite()
    {
        foreach (var key in trailDic.Keys)
        {
            trailDic[key].SetActive(false);
        }
        if (ctr.data.currentSkinIDOnUse < 4)
        {
            trailDic[0].SetActive(true);
        }
        else if (ctr.data.currentSkinIDOnUse < 8)
        {
            trailDic[1].SetActive(true);
        }
        else if (ctr.data.currentSkinIDOnUse < 12)
        {
            trailDic[2].SetActive(true);
        }
        else if (ctr.data.currentSkinIDOnUse < 16)
        {
            trailDic[3].SetActive(true);
        }

        idleAni1 = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Idle1");
        idleAni2 = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Idle2");
        idleAni3 = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Idle3");
        // Exchange sort that orders the second idle clip by the numeric value of each sprite name.
        // Every name in that folder must parse as an int, or int.Parse throws.
        for (int i = 0; i < idleAni2.Length; i++)
        {
            for (int j = i+1; j < idleAni2.Length; j++)
            {
                if(int.Parse(idleAni2[j].name) < int.Parse(idleAni2[i].name))
                {
                    Sprite temp = idleAni2[i];
                    idleAni2[i] = idleAni2[j];
                    idleAni2[j] = temp;
                }
            }
        }
        jumpAni = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Jump2");
        rdyToJump = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/RdyToJump");
        deadAni = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Dead");
        downAni = Resources.LoadAll<Sprite>("Sprites/"+spriteType[ctr.data.currentSkinIDOnUse]+"/Down");

    }

    void Update()
    {    
        // While the game is over this is called every frame, not just once.
        if (ctr.gameState == GameStateEnum.OVER)
        {
            ctr.PlayerEnable();
        }
        // Runs before the state check so the death animation keeps playing after the game ends.
        CalculateAni();
        if (ctr.gameState == GameStateEnum.PLAY)
        {
            if (isRush)
            {
                ctr.PlayerRush();
            }

            //时间触发
            if(currentLine != null && touchLine != null)
            {
                // After a revive the player must climb at least one line before standing still can
                // raise the bottom again.
                if(ctr.data.currentScore > deadScore){
                    if (touchLine.id == currentLineID && !ctr.bottomKill.needMoveUp)
                    {
                        //当触发了该地面，前进的话地板会先不动，停留一小会
                        stayTimeDetla += Time.deltaTime;
                        // Staying on the same line for more than 4 seconds, for example 5 seconds
                        // at 60 fps, starts the bottom kill zone moving up and restarts the count.
                        if (stayTimeDetla > 4)
                        {
                            stayTimeDetla = 0;
                            ctr.bottomKill.needMoveUp = true;
                        }
                    }
                    else
                    {
                        // Touching a different line, or the bottom already rising, restarts the
                        // count.
                        stayTimeDetla = 0;
                    }

                }
            }
            //正常运转
            ctr.CameraMove(cameraNeedPos);
            // Release is handled before press so that one frame can end one aim and start the
            // next. While jumping, release is skipped; OnHold ends the drag instead, and
            // ReleaseForce does not run.
            if (!isJumping)
            {
                OnClickUp();
            }
            OnClickDown();
            OnHold();
        }
        else
        {
            // Clears input flags outside PLAY so a drag does not carry into the next round.
            isCtrForce = false;
            isJumping = false;
        }

    }

    void OnClickDown()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isCtrForce = true;
            downPos = Input.mousePosition;
        }
    }

    /// <summary>
    /// Aiming only updates while the pointer is below the press point. Between 90 and 100 degrees
    /// the arrow and force keep their last values.
    /// </summary>
    void OnHold()
    {
        if (isCtrForce)
        {
            if (Input.GetMouseButton(0))
            {
                upPos = Input.mousePosition;
                if (upPos.y < downPos.y)
                {
                    arrowSprite.gameObject.SetActive(!isJumping);
                    tempArrow = upPos - downPos;
                    angel = Vector2.Angle(tempArrow, transform.up);
                    if (angel > 100)
                    {
                        arrow = tempArrow;
                        arrowSprite.transform.up = -arrow;
                        CauculateForce();
                    }
                   

                    // Below a force of 932, three arrows show; from there on, the count is the
                    // force divided by 186.4, rounded down. For example, a force of 1200 gives 6
                    // arrows, and exactly 932 gives 5.
                    if(jumpForce.magnitude < 932)
                    {
                        maxArrowSprite = 3;
                    }
                    else
                    {
                        maxArrowSprite = Mathf.FloorToInt(jumpForce.magnitude/186.4f);
                    }
                    //箭头手感优化
                    for (int i = 0; i < arrowList.Count; i++)
                    {
                        if (i > 0)
                        {
                            if (i < maxArrowSprite + 1 && angel > 100)
                            {
                                arrowList[i].enabled = true;    
                            }
                            else
                            {
                                arrowList[i].enabled = false;
                            }
                        }
                 
                    }

                }
            }
            else
            {
                // Releasing the button ends the drag here too, which is what happens while
                // OnClickUp is skipped during a jump.
                isCtrForce = false;
            }
        }
    }

    /// <summary>
    /// Force points opposite the drag, like a slingshot. The charge check reads tempV2 from the
    /// previous call, so charging starts only after a frame already hit the normal limit.
    /// </summary>
    private void CauculateForce()
    {
        jumpForce = -arrow * jumpSensitiviy;
        if (tempV2.magnitude >= maxNormalPower - 1)
        {
            if (fillPowerDelta > 1.5f)
            {
                fillPowerDelta = 1.5f;
            }
            else
            {
                fillPowerDelta += Time.deltaTime;
            }

        }
        else
        {
            fillPowerDelta = 0;
        }
        // tempV2 keeps the clamped drag force both for the bonus below and for the next call's
        // charge check.
        tempV2 = Vector2.ClampMagnitude(jumpForce, maxNormalPower);
        jumpForce = tempV2;


        if (!isJumping)
        {
            state = PlayerState.rdyToJump;
            // Bonus grows from 0 at one second to 0.3 times the clamped force at 1.5 seconds. For
            // example, a maxNormalPower of 1000 gives up to 1000 + 1000 × 0.5 × 0.6 = 1300 before
            // the maxPower clamp.
            if (fillPowerDelta >= 1)
            {
                jumpForce += tempV2 * (fillPowerDelta-1) * 0.6f;
            }
            // A strongly charged shot swaps the main renderer for the shake object; ReleaseForce
            // restores it.
            if(jumpForce.magnitude > maxNormalPower + 200){
                shake.sprite = spr.sprite;
                this.spr.enabled = false;
                shake.gameObject.SetActive(true);
            }
            if (jumpForce.magnitude > maxPower)
            {
                jumpForce = Vector2.ClampMagnitude(jumpForce, maxPower);
            }
        }

    }


    void OnClickUp()
    {
        // The screen test uses strict bounds, so a pointer on the edge pixel also counts as a
        // release.
        if (Input.GetMouseButtonUp(0)||!isMouseInScreen())
        {
            if (isCtrForce)
            {
                if (angel > 100)
                {
                    // The sign of the x scale faces the sprite toward the jump, and CalculateAni
                    // reads that sign to pick aiming poses.
                    if (jumpForce.x >= 0)
                    {
                        this.transform.localScale = new Vector2(1, 1);
                    }
                    else
                    {
                        this.transform.localScale = new Vector2(-1, 1);
                    }
                    // Above 178 degrees the jump goes straight up; below 130 degrees, a shallow
                    // aim, the vertical part drops by 30%.
                    if (angel > 178)
                    {
                        jumpForce.x = 0;
                    }
                    else if (angel < 130)
                    {
                        jumpForce.y *= 0.7f;
                    }
                    // Velocity is cleared so the new force does not add to any motion the body
                    // already has.
                    rig.velocity = Vector2.zero;
                    if (upPos.y < downPos.y)
                    {
                        rig.AddForce(jumpForce);
                    }
                    // Stores the jump x on the current line and on the next one by id, each at its
                    // own y, and copies it to any paired line. This needs currentLine set and
                    // lineDic to hold currentLine.id + 1.
                    currentLine.jumpPos = transform.position;
                    currentLine.jumpPos.y = currentLine.transform.position.y;
                    ctr.lineGroupCtr.lineDic[currentLine.id + 1].jumpPos = currentLine.jumpPos;
                    ctr.lineGroupCtr.lineDic[currentLine.id + 1].jumpPos.y = ctr.lineGroupCtr.lineDic[currentLine.id + 1].transform.position.y;
                    if (ctr.lineGroupCtr.lineDic[currentLine.id + 1].anotherLine != null)
                    {
                        ctr.lineGroupCtr.lineDic[currentLine.id + 1].anotherLine.jumpPos = ctr.lineGroupCtr.lineDic[currentLine.id + 1].jumpPos;
                    }
                    if (currentLine.anotherLine != null)
                    {
                        currentLine.anotherLine.jumpPos = currentLine.jumpPos;
                    }
                    fillPowerDelta = 0;
                    AudioManager.Instance.OneShotSound(AudioManager.Instance.jump);
                    state = PlayerState.jump;
                }
                else
                {
                    // Released without aiming past 100 degrees: no jump.
                    state = PlayerState.idle;
                }
            }
            // Runs on every release or off-screen frame, even without aiming, to hide the arrow
            // and reset the drag, its angle included, so the next press must aim again.
            ReleaseForce();
        }
    }

    private void ReleaseForce()
    {
        spr.enabled = true;
        shake.gameObject.SetActive(false);
        jumpForce = Vector2.zero;
        upPos = Vector2.zero;
        downPos = Vector2.zero;
        arrowSprite.gameObject.SetActive(false);
        isCtrForce = false;
        angel = 0;
    }

    private bool isMouseInScreen()
    {
        return Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width && Input.mousePosition.y > 0 && Input.mousePosition.y < Screen.height;
    }

    /// <summary>
    /// An enemy hit ends the game unless ctr.isHero is set. The enemy is stopped and kept in
    /// killMeEnemy so Revive can remove it, and an enemy whose name contains Follow is set back to
    /// idle.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (ctr.gameState == GameStateEnum.PLAY)
        {
            if (state != PlayerState.dead)
            {
                if (collision.gameObject.tag == "Enemy")
                {
                    if (!ctr.isHero)
                    {
                        killMeEnemy = collision.transform.GetComponent<EnemyCtr>();
                        killMeEnemy.rig.velocity = Vector2.zero;
                        ctr.OverGame();
                        if (collision.gameObject.name.Contains("Follow"))
                        {
                            collision.gameObject.GetComponent<EnemyFollow>().state = EnemyState.idle;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one also runs outside PLAY.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Line")
        {
            touchLine = collision.gameObject.GetComponent<Line>();
            if (touchLine.id != currentLineID)
            {
                // Touching a line with a lower id than the current one means the player dropped
                // back, and the game ends.
                if (currentLineID > touchLine.id)
                {
                    ctr.OverGame();
                    return;
                }
                // A higher line counts once the body has stopped, or its position is less than
                // 1.47 units above the line.
                if ((rig.velocity.magnitude == 0 || transform.position.y - touchLine.transform.position.y < 1.47f) && touchLine.id > currentLineID)
                {
                    currentLine = collision.gameObject.GetComponent<Line>();
                    int newLine = touchLine.id - currentLineID;
                    ctr.data.currentScore += newLine;
                    currentLineID = touchLine.id;
                    ctr.view.floorTxt.text = ctr.data.currentScore.ToString();
                    state = PlayerState.idle;
                    // Each score that reaches or passes a multiple of 5, skipped lines included,
                    // steps the color index through 1 to 4 and wraps back to 1.
                    if ((ctr.data.currentScore) / 5 != (ctr.data.currentScore - newLine) / 5)
                    {
                        // For example, going from 9 to 11 gives 11/5 = 2 against 9/5 = 1, so the
                        // index steps once; going from 11 to 13 leaves both at 2.
                        ctr.needChangeVol = true;
                        ctr.colorIndex++;
                        if (ctr.colorIndex > 4)
                        {
                            ctr.colorIndex = 1;
                        }
                    }
                    if (currentLineID > 1)
                    {
                        bool isExist = learn.activeInHierarchy;
                        if(isExist) {
                            learn.SetActive(false);
                        }
                    }
                    // Markers react only when the stored best and the current run are both above
                    // 5. Each marker animation is switched on the first time its score is reached.
                    if (ctr.data.bestScore > 5 && ctr.data.currentScore > 5)
                    {
                        if (currentLineID >= ctr.data.bestScore && !ctr.view.bestMarkAni.enabled)
                        {
                            ctr.view.bestMarkAni.enabled = true;
                        }
                        if (currentLineID >= ctr.data.todayBestScore && !ctr.view.todayBestMarkAni.enabled)
                        {
                            ctr.view.todayBestMarkAni.enabled = true;
                        }
                        if (currentLineID >= ctr.data.todayLastScore && !ctr.view.lastMarkAni.enabled)
                        {
                            ctr.view.lastMarkAni.enabled = true;
                        }
                        if (currentLineID > ctr.data.bestScore  && !hasFireWork)
                        {
                            hasFireWork = true;
                            ctr.view.fireWork.Play();
                            AudioManager.Instance.OneShot2Sound(AudioManager.Instance.fireWork);
                        }
                    }
                    // Spawns three lines more than were climbed. For example, a jump of 2 lines
                    // spawns 5.
                    for (int i = 0; i < newLine+3; i++)
                    {
                        ctr.lineGroupCtr.SpawnLine();
                    }
                    ctr.CheckNewScoreMark();

                }

            }
            else
            {
                // Coming back down onto the same line ends the jump; CalculateAni's idle case then
                // clears isJumping.
                if (isJumping && transform.position.y - currentLine.transform.position.y < 1.47f)
                {
                    state = PlayerState.idle;
                }
            }
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (ctr.gameState == GameStateEnum.PLAY)
        {
            if (state != PlayerState.dead)
            {
                // Kill zones and pickups are matched by object name, and ctr.isHero skips all of
                // them.
                if (collision.name == "BottomKill"||collision.name == "TopKill")
                {
                    if (!ctr.isHero)
                    {
                        ctr.OverGame();
                    }
                }
                if (!ctr.isHero)
                {


                    if (collision.name == "ReviveCard")
                    {
                        ctr.AddReviveCard();
                    }
                    // At 10 cat cans the can is left in place rather than collected.
                    if (collision.name.Contains("CatCan") && ctr.data.catCanNum < 10)
                    {
                        //添加猫粮
                        ctr.AddCatCan();
                        // The pickup position is passed on before Destroy, and Destroy takes
                        // effect at the end of the frame.
                        ctr.OpenCanMove(collision.transform.position, false, false);
                        Destroy(collision.gameObject);
                    }
                    if (collision.name.Contains("GoldCoin"))
                    {
                        ctr.OpenCanMove(collision.transform.position, true, false);
                        ctr.AddGoldCoin();
                        Destroy(collision.gameObject);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Removes the enemies on the current line and any paired line, and puts those lines on layer
    /// 0. It then places the player 2 units above the line: at x 0 when paired, or at half the
    /// line's x otherwise. Needs currentLine set.
    /// </summary>
    public void Revive()
    {
        Line tempLine = currentLine.GetComponent<Line>();
        if (tempLine.enemy != null)
        {
            Destroy(tempLine.enemy.gameObject);
        }
        if(tempLine.flyEnemy != null)
        {
            Destroy(tempLine.flyEnemy.gameObject);
        }
        tempLine.gameObject.layer = 0;
        if (tempLine.anotherLine != null)
        {
            tempLine.anotherLine.gameObject.layer = 0;
            if(tempLine.anotherLine.enemy!=null)
            {
                Destroy(tempLine.anotherLine.enemy.gameObject);
            }
            if(tempLine.anotherLine.flyEnemy != null)
            {
                Destroy(tempLine.anotherLine.flyEnemy.gameObject);
            }
            transform.position = new Vector3(0, currentLine.transform.position.y+2, 0);
        }
        else
        {
            transform.position = new Vector3(tempLine.transform.position.x/2, currentLine.transform.position.y + 2, 0);           
        }
        if (killMeEnemy != null && killMeEnemy.enemyType == EnemyType.Follow)
        {
            Destroy(killMeEnemy.gameObject);
        }
        ctr.view.fireWork.gameObject.SetActive(true);
        // Makes the collider solid again so OnCollisionStay2D can detect lines.
        playerCol.isTrigger = false;
        ResetIdle();
        ctr.bottomKill.needMoveUp = false;
        // The stay timer in Update waits until the score passes this value.
        deadScore = ctr.data.currentScore;

        //movingEenmy
        for (int i = 0; i < ctr.enemyList.Count; i++)
        {
            // Entries that are null, or lower than 4 units above the player, are removed. Removing
            // shifts later entries down, so i steps back to check the same index again.
            if(ctr.enemyList[i] == null)
            {
                ctr.enemyList.Remove(ctr.enemyList[i]);
                i-=1;
            }else if (ctr.enemyList[i].transform.position.y < transform.position.y + 4)
            {
                GameObject needDestroyGo = ctr.enemyList[i].gameObject;
                ctr.enemyList.Remove(ctr.enemyList[i]);
                GameObject.Destroy(needDestroyGo);
                i-=1;
            }
        }

        //movingCan
        for (int i = 0; i < ctr.catCanList.Count; i++)
        {
            if(ctr.catCanList[i] == null)
            {
                ctr.catCanList.Remove(ctr.catCanList[i]);
                i-=1;
            }
            else if (ctr.catCanList[i].transform.position.y < transform.position.y + 4)
            {
                GameObject needDestroyGo = ctr.catCanList[i].gameObject;
                ctr.catCanList.Remove(needDestroyGo);
                GameObject.Destroy(needDestroyGo);
                i-=1;
            }
        }

    }
    /// <summary>
    /// Also reactivates the GameObject.
    /// </summary>
    private void ResetIdle()
    {
        isCtrForce = false;
        state = PlayerState.idle;
        gameObject.SetActive(true);
    }

    public void CalculateAni()
    {

        // A state change restarts the frame index and timers. Entering idle picks clip 0, 1 or 2,
        // because Random.Range excludes its int maximum.
        if (tempState != state)
        {
  
            aniIndex = 0;
            animaTime = 0;
            freeIdle = 0;
            tempState = state;
            if (state == PlayerState.idle)
            {
                idleIndex = UnityEngine.Random.Range(0, 3);
            }
        }
        switch (state)
        {
            case PlayerState.idle:
  

                isJumping = false;
                animaTime += Time.deltaTime;
                if (animaTime > idleDeltaTime)
                {
                    animaTime = 0;
                    switch (idleIndex)
                    {
                        case 0:
                                spr.sprite = idleAni1[aniIndex++];
                                // After clip 0 ends, a roll of 0 to 3 maps 3 back to 0, so clip 0
                                // repeats half the time and clips 1 and 2 get a quarter each.
                                // Clips 1 and 2 play once and then return to clip 0.
                                if (aniIndex % idleAni1.Length == 0)
                                {
                                    idleIndex = UnityEngine.Random.Range(0,4);
                                    if(idleIndex == 3)
                                    {
                                        idleIndex = 0;
                                    }
                                    aniIndex = 0;
                                }

                            break;
                        case 1:
                                spr.sprite = idleAni2[aniIndex++];
                                if (aniIndex % idleAni2.Length == 0)
                                {
                                    idleIndex = 0;
                                    aniIndex = 0;
                                }

                            break;
                        case 2:
                                spr.sprite = idleAni3[aniIndex++];
                                if (aniIndex % idleAni3.Length == 0)
                                {
                                    idleIndex = 0;
                                    aniIndex = 0;
                                }

                            break;
                        default:
                            break;
                    }


                }
                break;
            case PlayerState.jump:
                if (!isJumping)
                {
  
                    isfallDown = false;
                    isJumping = true;
                }
                animaTime += Time.deltaTime;
                if (animaTime > aniDeltaTime)
                {
                    animaTime = 0;
                    // Rising or rushing loops the jump clip; during a rush the loop restarts at
                    // frame 3.
                    if (rig.velocity.y > 0||isRush)
                    {
                        if (isRush)
                        {
                            spr.sprite = jumpAni[aniIndex++];
                            if (aniIndex % jumpAni.Length == 0)
                            {
                                aniIndex = 3;
                            }
                        }
                        else
                        {
                            spr.sprite = jumpAni[aniIndex++];
                            if (aniIndex % jumpAni.Length == 0)
                            {
                                aniIndex = 0;
                            }
                        }

                    }
                    else
                    {
                        // The first falling frame restarts the index so the down clip plays from
                        // its start, then wraps.
                        if (!isfallDown)
                        {
                            aniIndex = 0;
                            isfallDown = true;
                        }
                        if (aniIndex < downAni.Length)
                        {
                            spr.sprite = downAni[aniIndex++];
                        }
                        if (aniIndex % downAni.Length == 0)
                        {
                            aniIndex = 0;
                        }
                    }

                }

                break;
            case PlayerState.rdyToJump:
                // Poses come from fixed indices 0 to 4, so the folder needs at least five sprites.
                // For example, facing right with the pointer right of the press point at 120
                // degrees shows frame 2.
                if (angel > 140)
                {
                    spr.sprite = rdyToJump[1];
                }
                else if (angel < 100)
                {
                    if (Input.mousePosition.x > downPos.x)
                    {
                        spr.sprite = transform.localScale.x == 1 ? rdyToJump[4] : rdyToJump[3];
                    }
                    else
                    {
                        spr.sprite = transform.localScale.x == 1 ? rdyToJump[3] : rdyToJump[4];
                    }
                }
                else
                {
                    if (Input.mousePosition.x > downPos.x)
                    {
                        spr.sprite = transform.localScale.x == 1 ? rdyToJump[2] : rdyToJump[0];
                    }
                    else
                    {

                        spr.sprite = transform.localScale.x == 1 ? rdyToJump[0] : rdyToJump[2];
                    }
                }
                isJumping = false;

                break;
            case PlayerState.dead:
                isJumping = false;
                isCtrForce = false;
                downPos = Vector2.zero;
                // Plays the death clip once at 20 frames per second and holds the last frame.
                if (aniIndex < deadAni.Length)
                {
                    animaTime += Time.deltaTime;             
                    if (animaTime > 1 / 20f)
                    { 
                        animaTime = 0;
                        spr.sprite = deadAni[aniIndex++];
                    }
                }

                break;
            case PlayerState.rush:

                break;
            default:
                break;
        }
    }

}
