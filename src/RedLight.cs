/*
 * Shows or hides the attached sprite; Start must run before Onoff.
 */
using UnityEngine;


public class RedLight : MonoBehaviour
{
    SpriteRenderer spr;
    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    public void Onoff(bool open)
    {
        spr.enabled = open;
    }
}
