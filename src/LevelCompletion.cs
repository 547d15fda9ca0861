/*
 * Ends a level. ActivateLevelCompletePanel sets the completion flag, plays the sound, records
 * progress in PlayerPrefs and, after a 2.8 second delay, swaps the control canvas for the
 * completion panel. LoadNextLevel then picks the next scene by build index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelCompletion : MonoBehaviour {

    public GameObject ControlCanvas;
    public GameObject CompletePanel;
    public static bool isLevelCompleted;
    
    private AudioManager AudioManagerComponent;
    public static int remainingHits;
	private int LevelState;
	private int playerScore;

	
	private void Start ()
    {
		AudioManagerComponent = GetComponent<AudioManager>();
        // Reset for each scene because the static flag would otherwise carry over from the
        // previous level.
        isLevelCompleted = false;
	}


    public void ActivateLevelCompletePanel()
    {
        isLevelCompleted = true;
        AudioManagerComponent.LevelCompleteSound();
        UnlockNextLevel();
        // Invoke runs on scaled time, so the panel appears only while Time.timeScale is above
        // zero.
        Invoke("activateLevelComplete",2.8f);
    }


    private void activateLevelComplete()
    {
        CompletePanel.SetActive(true);
        ControlCanvas.SetActive(false);
    }

    private void LoadAd()
    {
        CompletePanel.SetActive(true);
    }


    public void LoadNextLevel()
    {
        AudioManagerComponent.ButtonTapSound();
        // Build indices below 8 advance by one, e.g. scene 3 loads scene 4. Index 9 reloads
        // itself, and anything else, 8 included, returns to scene 0.
        if (SceneManager.GetActiveScene().buildIndex < 8)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }

        else if(SceneManager.GetActiveScene().buildIndex == 9)
        {
            SceneManager.LoadScene(9);   //tutorial Scene Index
        }
        else
        {
            SceneManager.LoadScene(0);
        }

    }


    public void UnlockNextLevel()
    {
        // GetInt returns 0 when the key has never been saved.
        LevelState = PlayerPrefs.GetInt("LevelState");
        if (SceneManager.GetActiveScene().buildIndex > LevelState)
        {
            // Stores the current build index as LevelState only when it is above the saved value
            // and below 8. E.g. a saved 2 in scene 5 stores 5, while scene 9 leaves the value
            // unchanged.
            for (int i = LevelState; i < 8; i++)
            {
                if (SceneManager.GetActiveScene().buildIndex == i)
                {
                    PlayerPrefs.SetInt("LevelState", i);
                    break;
                }
            }
        }
    }
}
