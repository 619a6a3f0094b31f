/*
 * Plays four sound effects through the AudioSource on its own GameObject. The first instance to
 * wake becomes Inst and is kept across scene loads. Any later instance destroys its own
 * GameObject, so a reloaded scene does not add a second player.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{
    public AudioClip clickClip;
    public AudioClip gameSSClip;
    public AudioClip wrongClip;
    public AudioClip rightClip;

    private AudioSource audioSource;

    public static AudioPlay Inst;

    private void Awake()
    {
        if (Inst == null)
        {
            Inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (Inst != this)
        {
            Destroy(this.gameObject);
        }
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayClick()
    {
        audioSource.PlayOneShot(clickClip);
    }

    public void PlayGameSS()
    {
        audioSource.PlayOneShot(gameSSClip);
    }

    public void PlayWrong()
    {
        audioSource.PlayOneShot(wrongClip);
    }

    public void PlayRight()
    {
        audioSource.PlayOneShot(rightClip);
    }
}
