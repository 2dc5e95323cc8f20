/*
 * Moves a floor segment from layer 2 (Ignore Raycast) to layer 0 (Default) once the player is more
 * than one unit above it, and ResetLine puts it back on layer 2. Segments at exactly x = 3 or x =
 * -3 switch only while the player is on their side of x = 0.
 */
using UnityEngine;
public class Linectr : MonoBehaviour
{
    EdgeCollider2D line;
    PlayerCtr player;
    public EnemyCtr enemy;
    public int id;

    void Start()
    {
        line = GetComponent<EdgeCollider2D>();
        player = GameObject.FindWithTag("Player").GetComponent<PlayerCtr>();
    }
    public void ResetLine(int index)
    {
        enemy = null;
        this.gameObject.layer = 2;
        id = index;
    }

    void Update()
    {
        if ((player.transform.position.y) > (this.transform.position.y + 1.0f))
        {
            if (this.transform.position.x == 3.0f)
            {
                if (player.transform.position.x > 0.0f)
                {
                    this.gameObject.layer = 0;
                }
            }
            else if (this.transform.position.x == -3.0f)
            {
                if (player.transform.position.x < 0.0f)
                {
                    this.gameObject.layer = 0;
                }
            }
            else if (this.gameObject.layer == 2)
            {
                this.gameObject.layer = 0;
            }
        }
    }
}
