using UnityEngine;

/// <summary>
/// Plays the background music on this object's AudioSource while Mainmenu.musicStatus is on.
/// </summary>
public class BGMusic : MonoBehaviour {

    private AudioSource source;


    void Start ()
    {
        source = GetComponent<AudioSource>();
        BackgroundMusic();
    }


    public void BackgroundMusic()
    {
        if (Mainmenu.musicStatus)
        {
            source.Play();
        }
        else
        {
            source.Stop();
        }
    }
}
