/*
 * Plays a looping idle animation on a UI Image, showing one frame every 0.2 seconds from one of
 * three sprite sequences. The sequences are copied from the player's arrays on enable, or, for
 * skin previews (isSkinAni), loaded in Start from Resources under the skin's sprite folder. After
 * each full pass of the first sequence, a random pick decides what plays next; the second and
 * third sequences always hand back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdlePlayer : MonoBehaviour
{
    public Sprite[] idle1;
    public Sprite[] idle2;
    public Sprite[] idle3;
    private Image spr;

    public PlayerCtr player;
    public bool isSkinAni;
    public int skinID;
    public bool needPlay;
    public bool isSkinStore;
    public bool isLock;
    private float animaTime;
    private int idleIndex;
    private int aniIndex;


    private void Awake()
    {
        spr = GetComponent<Image>();
    }
    public void Start()
    {
        if (isSkinAni)
        {
            idle1 = Resources.LoadAll<Sprite>("Sprites/" + player.spriteType[skinID] + "/Idle1");
            idle2 = Resources.LoadAll<Sprite>("Sprites/" + player.spriteType[skinID] + "/Idle2");
            idle3 = Resources.LoadAll<Sprite>("Sprites/" + player.spriteType[skinID] + "/Idle3");
        }
    }

    /// <summary>
    /// Awake runs before OnEnable, so spr is already set here. Each enable restarts the current
    /// sequence from frame 0, but the chosen sequence itself is kept.
    /// </summary>
    private void OnEnable()
    {
        if (!isSkinAni)
        {
            spr.sprite = player.idleAni1[0];
            idle1 = player.idleAni1;
            idle2 = player.idleAni2;
            idle3 = player.idleAni3;
        }
        animaTime = 0;
        aniIndex = 0;
    }
    void Update()
    {
        // Skin previews have empty arrays until Start loads them, so Update waits until then.
        if (idle1.Length < 1)
        {
            return;
        }
        if (!needPlay)
        {
            spr.sprite = idle1[0];
            return;
        }


        animaTime += Time.deltaTime;
        if (animaTime > 0.2f)
        {

            animaTime = 0;

            switch (idleIndex)
            {
                case 0:
                    spr.sprite = idle1[aniIndex++];
                    if (aniIndex % idle1.Length == 0)
                    {
                        // Random.Range with ints excludes 4, giving 0 to 3. Because 3 is folded
                        // into 0, the first sequence replays half the time and each of the other
                        // two plays a quarter of the time.
                        idleIndex = UnityEngine.Random.Range(0, 4);
                        if (idleIndex == 3)
                        {
                            idleIndex = 0;
                        }
                        aniIndex = 0;
                    }
                    break;
                case 1:
                    // In the skin store the second sequence is never shown, while the third is
                    // skipped there only for locked skins.
                    if (isSkinStore)
                    {
                        idleIndex = 0;
                        aniIndex = 0;
                        break;
                    }
                    spr.sprite = idle2[aniIndex++];
                    if (aniIndex % idle2.Length == 0)
                    {
                        idleIndex = 0;
                        aniIndex = 0;
                    }
                    break;
                case 2:
                    if (isLock && isSkinStore)
                    {
                        idleIndex = 0;
                        aniIndex = 0;
                        break;
                    }

                    spr.sprite = idle3[aniIndex++];

                    if (aniIndex % idle3.Length == 0)
                    {
                        idleIndex = 0;
                        aniIndex = 0;
                    }

                    break;
                default:
                    break;
            }


        }




    }
}
