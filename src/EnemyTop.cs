/*
 * Loops moveList at 0.1 s per frame. Once the player is more than 15 units above, it deactivates
 * itself with its animation reset. Its sound follows the effects setting.
 */
using UnityEngine;

public class EnemyTop : EnemyCtr
{
    void Update()
    {
        aniDelta += Time.deltaTime;
        
        ChangeAniSpr(moveList, 0.1f);

        if (transform.position.y + 15 < player.transform.position.y)
        {
            gameObject.SetActive(false);
            aniIndex = 0;
            aniDelta = 0;
        }

        enemySound.enabled = AudioManager.Instance.effectOn;
    }
}
