/*
 * Cycles a sprite list on either a SpriteRenderer or a UI Image, chosen once in Start by
 * isSpriterender. It moves to the next sprite each time more than deltaAni seconds have built up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BlendModes;

public class LightAnima : MonoBehaviour
{
    public List<Sprite> rightLight = new List<Sprite>();
    public bool isSpriterender;
    public float deltaAni = 0.1f;
    private int index;
    private float delta;
    private Image img;
    private SpriteRenderer spr;

    // Start is called before the first frame update
    void Start()
    {
        if (isSpriterender)
        {
            spr = GetComponent<SpriteRenderer>();
        }
        else
        {
            img = GetComponent<Image>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;
        if (delta > deltaAni)
        {
            delta = 0;

            if (isSpriterender)
            {
                spr.sprite = rightLight[index];
            }
            else
            {
                img.sprite = rightLight[index];
            }
            index++;
            // The index wraps to 0 after the last sprite: with 4 sprites, showing index 3 makes
            // index 4, and 4 % 4 is 0.
            if (index % rightLight.Count == 0)
            {
                index = 0;
            }
        }
    }
}
