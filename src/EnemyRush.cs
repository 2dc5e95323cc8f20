/*
 * While needWait is set, the enemy is held idle. After 1.5 s its sprite is swapped for the rushAni
 * object. At 2 s it plays its sound, if the player is within 5 units vertically and effects are
 * on, then clears needWait and switches to fol.
 */
using UnityEngine;

public class EnemyRush : EnemyCtr
{
    public GameObject rushAni;
    private float waitTime;
    void Update()
    {
        if (needWait)
        {
            state = EnemyState.idle;
            waitTime += Time.deltaTime;
            if (waitTime > 2)
            {
                if (Mathf.Abs(transform.position.y - player.transform.position.y) < 5
                    && AudioManager.Instance.effectOn)
                {
                    enemySound.Play();
                }
                waitTime = 0;
                needWait = false;
                state = EnemyState.fol;
                
            }
            else if (waitTime > 1.5f)
            {
                spr.enabled = false;
                rushAni.SetActive(true);
            }
        }
        else
        {
            // Restores the normal sprite once waiting ends; spr stays enabled afterwards, so this
            // runs once.
            if (!spr.enabled)
            {
                spr.enabled = true;
                rushAni.SetActive(false);
            }
        }
        
        StateUpdate();
    }
}
