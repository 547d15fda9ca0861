/*
 * Plays one-shot UI and game sound effects through the AudioSource on the same GameObject. Each
 * public method is gated by the static sound flag that Mainmenu toggles. Mainmenu, PauseGame,
 * LevelCompletion and exitGame get this component from their own GameObject and call these
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;


public class AudioManager : MonoBehaviour {

    AudioSource source;
    public AudioClip ButtonTap, On, Off, ExitSoundEffect, LevelSelectSoundEffect;
    public AudioClip Gameover,LevelComplete;
    [Space(3)]
    public AudioClip EnemyAttack, PlayerShoot, Hurt,Death;
	

	void Start ()
    {
        // Cached once here, and every play method uses this source, so those methods depend on
        // Start having run first.
        source = GetComponent<AudioSource>();
	}

   
    public void ButtonTapSound()
    {
        // When sound is off the call does nothing, so callers need no check of their own.
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(ButtonTap);
        }
    }


    public void OnButtonSound()
    {
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(On);
        }
    }

    public void OffButtonSound()
    {
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(Off);
        }
    }


    public void ExitSound()
    {
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(ExitSoundEffect);
        }
    }


    public void LevelSelectSound()
    {
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(LevelSelectSoundEffect);
        }
    }


    public void LevelCompleteSound()
    {
        if (Mainmenu.soundStatus)
        {
            source.PlayOneShot(LevelComplete);
        }
    }
}
