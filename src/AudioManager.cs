using UnityEngine;

/// <summary>
/// Plays the music and sound effects. One-shots play only while effects are on, music only while
/// music is on.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource mainAudio;
    public AudioSource shortAudio;
    public AudioSource short2Audio;
    public bool musicOn = true;
    public bool effectOn = true;

    public AudioClip menuMusic;
    public AudioClip gameMusic;
    public AudioClip getItem;
    public AudioClip beHit;
    public AudioClip fireWork;
    public AudioClip eatReviveCard;
    public AudioClip eatCan;
    public AudioClip wheelRound;
    public AudioClip jump;
    public AudioClip followEnemyJump;
    public AudioClip followEnemyRdy;

    private void Awake()
    {
        Instance = this;
    }

    public void OneShotSound(AudioClip clip)
    {
        if (effectOn)
        {
            shortAudio.PlayOneShot(clip);
        }
    }

    public void OneShot2Sound(AudioClip clip)
    {
        if (effectOn)
        {
            short2Audio.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Switches to the menu music (true) or the game music (false).
    /// </summary>
    public void ChangeMusic(bool isMenu)
    {
        mainAudio.clip = isMenu ? menuMusic : gameMusic;
        if (musicOn)
        {
            mainAudio.Play();
        }
    }
}
