/*
 * Plays audio through two sources assigned from outside: an effect replaces the previous effect on
 * efxSource, and background music loops on musicSource. instance holds whichever object awoke
 * last.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource efxSource;
    public AudioSource musicSource;

    public AudioClip click;
    public AudioClip musicMain;
    public AudioClip bombExplotion;

    void Awake()
    {
        instance = this;
    }

    public void PlaySingle(AudioClip clip)
    {
        efxSource.clip = clip;
        efxSource.Play();
    }

    public void PlayBackGround(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayBombExplotion()
    {
        PlaySingle(bombExplotion);
    }
}
