/*
 * Chases the player up a stack of numbered lines. An idle follower starts when the player is on
 * its line or up to two lines higher. It then walks toward a target point, lastPlayerPos. When it
 * reaches that x while the player is on a higher line, it crouches briefly in wait and then leaps
 * upward with physics off until it reaches the target height. Followers share jump targets through
 * the jumpPos of their line and the next line. StateUpdate also restarts the animation whenever
 * the state changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFollow : EnemyCtr
{
    /// <summary>
    /// Walking target in idle and fol, and leap destination in jump.
    /// </summary>
    private Vector3 lastPlayerPos;
    private bool hasPlayerLastPos;
    public Sprite jumpSpr;
    public Sprite downSpr;
    private Collider2D col;
    public Transform targetPos;
    /// <summary>
    /// Crouch frames shown during the wait state.
    /// </summary>
    public List<Sprite> wait = new List<Sprite>();
    /// <summary>
    /// State seen on the previous frame, used to detect a change.
    /// </summary>
    private EnemyState tempsState;
    /// <summary>
    /// Seconds spent in wait; reset when the leap starts.
    /// </summary>
    private float waitDelta;
    
    protected override void  Start()
    {
        base.Start();
        col = GetComponent<Collider2D>();
        // These calls change the global Physics2D settings, so they affect every object on layers
        // 9 and 10, not just this enemy.
        Physics2D.IgnoreLayerCollision(9,10);
        Physics2D.IgnoreLayerCollision(9,9);
    }

    void Update()
    {
        WhenToDestory();
        // StateUpdate reads currentLine.id, so nothing runs until a line is assigned.
        if (currentLine == null)
        {
            return;
        }
        
        StateUpdate();
    }

    private void CheckState()
    {
        switch (state)
        {
            case EnemyState.fol:
                StateUpdate();
                break;
            case EnemyState.jump:
                transform.position = Vector3.MoveTowards(transform.position, lastPlayerPos, Time.deltaTime*10);
                spr.sprite = jumpSpr;
                if (Mathf.Abs(transform.position.y - lastPlayerPos.y) < 0.15f)
                {
                    col.isTrigger = false;
                    rig.simulated = true;
                    state = EnemyState.idle;
                    spr.sprite = downSpr;
                }

                break;
            case EnemyState.wait:
                waitDelta += Time.deltaTime;
                ChangeAniSpr(wait, 0.2f);
                if (waitDelta > 0.2f)
                {
                    waitDelta = 0;
                    rig.simulated = false;
                    col.isTrigger = true;
                    state = EnemyState.jump;
                }
                break;
            case EnemyState.idle:
                break;
        }
    }

    protected override void StateUpdate()
    {
        // A trigger player collider forces every follower back to idle, with the collision and
        // physics a leap had turned off restored, as a landing does.
        if (player.playerCol.isTrigger) 
        {
            state = EnemyState.idle;
            col.isTrigger = false;
            rig.simulated = true;
        }
        // On a state change the animation restarts from frame 0.
        if(tempsState!=state)
        {
            tempsState = state;
            aniIndex = 0;
            aniDelta = 0;
        }

        aniDelta += Time.deltaTime;

        switch (tempsState)
        {
            case EnemyState.idle:
                ChangeAniSpr(idle,0.2f);
                //如果敌人活动范围是玩家的下三行内则启动
                if (player.currentLineID - currentLine.id >= 0
                    && player.currentLineID - currentLine.id < 3
                    && state == EnemyState.idle)
                {
                    // Keeps the follower's own y, so only the player's x is chased.
                    lastPlayerPos = new Vector3(player.transform.position.x,transform.position.y,0);
                    if (state != EnemyState.fol)
                    {
                        state = EnemyState.fol;
                        if (lastPlayerPos.x >= transform.position.x)
                        {
                            leftOrRight = 1;
                        }
                        else
                        {
                            leftOrRight = -1;
                        }
                        ChangeForwardSprite();
                    }
                }
                break;
            case EnemyState.fol:
                FollowPlayer();
                break;
            case EnemyState.jump:
                // Only y is tested for landing, so x may still be slightly off; landing restores
                // the solid collider and physics.
                transform.position = Vector3.MoveTowards(transform.position, lastPlayerPos, Time.deltaTime*11);
                spr.sprite = jumpSpr;
                if (Mathf.Abs(transform.position.y - lastPlayerPos.y) < 0.1f)
                {
                    col.isTrigger = false;
                    rig.simulated = true;
                    state = EnemyState.idle;
                   spr.sprite = downSpr;
                }
                break;
            case EnemyState.wait:
                waitDelta += Time.deltaTime;
                ChangeAniSpr(wait, 0.2f);
                // After 0.2 s of crouching, simulation is switched off and the collider becomes a
                // trigger, so colliders on the way do not block the leap.
                if (waitDelta > 0.2f)
                {
                    waitDelta = 0;
                    rig.simulated = false;
                    col.isTrigger = true;
                    state = EnemyState.jump;
                    if (AudioManager.Instance.effectOn)
                    {
                        enemySound.PlayOneShot(AudioManager.Instance.followEnemyJump);
                    }
                }
                break;
        }
        
        WhenToDestory();
    }

    private void FollowPlayer()
    {
        OnMove();
        // Turns to face the target again every frame.
        if (lastPlayerPos.x>=transform.position.x)
        {
            leftOrRight = 1;
        }
        else
        {
            leftOrRight = -1;
        }        
        ChangeForwardSprite();
        if (player.currentLineID == currentLine.id)
        {
            // On the same line, it follows the player only when they are close in height; during a
            // player jump it aims at the line's shared jump point instead.
            if (!player.isJumping && Mathf.Abs(player.transform.position.y-transform.position.y)<1)
            {
                lastPlayerPos = player.transform.position;
            }
            else if(player.isJumping)
            {
                lastPlayerPos = currentLine.jumpPos;
            }
        }
        else if (player.currentLineID == currentLine.id+1)
        {
            // A jumpPos of Vector3.zero counts as unset; otherwise followers on this line reuse
            // the stored point, which is 6 below the player's line.
            if (currentLine.jumpPos != Vector3.zero)
            {
                lastPlayerPos = currentLine.jumpPos;
            }
            else
            {
                currentLine.jumpPos = new Vector3(player.transform.position.x, player.currentLine.transform.position.y - 6, 0);
                lastPlayerPos = currentLine.jumpPos;
                
            }
            //如果不存在第二分路
            if (player.currentLine.anotherLine == null)
            {
                // Only the target's x changes here; the stored jumpPos keeps the player's x.
                lastPlayerPos.x = player.currentLine.transform.position.x / 2;
            }
        }
        else if (player.currentLineID == currentLine.id+2)
        {
            // When the middle line has no anotherLine, it also writes a jump point 6 higher onto
            // that line, so followers arriving there find one already set.
            if (player.ctr.lineGroupCtr.lineDic.ContainsKey(currentLine.id + 1)&&player.ctr.lineGroupCtr.lineDic[currentLine.id+1].anotherLine==null)
            {
                currentLine.jumpPos.x = player.ctr.lineGroupCtr.lineDic[currentLine.id+1].transform.position.x/2;
                lastPlayerPos = currentLine.jumpPos;
                player.ctr.lineGroupCtr.lineDic[currentLine.id+1].jumpPos = lastPlayerPos;
                player.ctr.lineGroupCtr.lineDic[currentLine.id + 1].jumpPos.y += 6;
            }
        }
        else if(player.currentLineID >= currentLine.id+3)
        {
            // Destroy takes effect at the end of the frame, so the rest of this method still runs.
            Destroy(gameObject);
        }

        targetPos.position = lastPlayerPos;
        if (CheckArraive())
        {
            // Example: a jumpPos 6 below the player's line plus 6.8 ends the leap 0.8 above that
            // line.
            lastPlayerPos += new Vector3(0, 6.8f, 0);
            state = EnemyState.wait;
            if (AudioManager.Instance.effectOn)
            {
                enemySound.PlayOneShot(AudioManager.Instance.followEnemyRdy);
            }
        }
    }

    private bool CheckArraive()
    {
        // The player must be on a strictly higher line, so on a shared line the follower only
        // stands at the player's x.
        return Mathf.Abs(transform.position.x - lastPlayerPos.x) < 0.3f &&
               currentLine.id<player.currentLineID;
    }
}
