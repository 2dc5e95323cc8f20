using UnityEngine;

/// <summary>
/// The hazard below the cat. It waits one grid step below the rope the cat stands on; while
/// needMoveUp is set it rises steadily from there by itself, so a cat that stays is caught and one
/// that keeps climbing outruns it. A revive (which clears needMoveUp) puts it back below the rope.
/// </summary>
public class EnemyBottomKill : MonoBehaviour
{
    public bool needMoveUp;
    public float riseSpeed = 2f;
    private PlayerCtr player;

    private void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerCtr>();
    }

    private void Update()
    {
        if (player.currentLine == null)
        {
            return;
        }
        float below = player.currentLine.transform.position.y - player.ctr.lineGridDelta;
        Vector3 pos = transform.position;
        pos.y = needMoveUp ? Mathf.Max(pos.y + riseSpeed * Time.deltaTime, below) : below;
        transform.position = pos;
    }
}
