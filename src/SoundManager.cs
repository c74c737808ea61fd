/*
 * Plays the game's sound effects as one-shots on the AudioSource of the same object, so
 * overlapping sounds do not cut each other off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioClip Crash, Click, Finish, Failed;
    AudioSource AS;

    void Start()
    {
        AS = GetComponent<AudioSource>();
    }


    public void CrashSound()
    {
        AS.PlayOneShot(Crash);
    }

    public void ClickSound()
    {
        AS.PlayOneShot(Click);
    }

    public void FinishSound()
    {
        AS.PlayOneShot(Finish);
    }

    public void GameOverSound()
    {
        AS.PlayOneShot(Failed);
    }

}
