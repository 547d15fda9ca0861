/*
 * Drives the main menu: it switches between the menu, level-select and exit panels, loads levels
 * or the tutorial scene, and toggles sound and music. soundStatus and musicStatus are static, so
 * they outlive scene loads, and AudioManager reads soundStatus. Start redraws the on/off icons
 * from these flags each time the menu loads.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Mainmenu : MonoBehaviour
{

    public GameObject LevelSelectPanel;
    public GameObject MainmenuPanel;
    public GameObject ExitPanel;
    public static int selectedWorld;
    public static int selectedLevel;
    private AudioManager AudioManagerComponent;
    [Space(3)]
    public GameObject SoundOn, SoundOff;
    public GameObject MusicOn, MusicOff;
    public BGMusic BGMusicComponent;

    /// <summary>
    /// The static defaults apply only at first load; later scenes see whatever the toggles last
    /// set. Nothing here saves them to PlayerPrefs.
    /// </summary>
    public static bool soundStatus=true;
    public static bool musicStatus=true;
    private int getCompletedLevels;
    

    void Start()
    {
        // Restores normal time in case the scene was left while paused or on the exit prompt with
        // timeScale at 0.
        Time.timeScale = 1;
        selectedWorld = selectedLevel = 0;
        AudioManagerComponent = GetComponent<AudioManager>();

        if (soundStatus)
        {
            SoundOff.SetActive(false);
            SoundOn.SetActive(true);
        }
        else
        {
            SoundOff.SetActive(true);
            SoundOn.SetActive(false);
        }

        if (musicStatus)
        {
            MusicOff.SetActive(false);
            MusicOn.SetActive(true);
        }
        else
        {
            MusicOff.SetActive(true);
            MusicOn.SetActive(false);
        }
    }

    /// <summary>
    /// Hides both the menu and level-select panels without showing any other panel here.
    /// </summary>
    public void characterSelectionPanel()
    {
        MainmenuPanel.SetActive(false);
        LevelSelectPanel.SetActive(false);
    }

    public void SelectLevel(int levelNo)
    {
        // Until the tutorial flag is stored as 1, any level choice is redirected to scene 9, the
        // tutorial scene. Otherwise levelNo is used directly as the build index.
        if (PlayerPrefs.GetInt("isTutorialCompleted") == 1)
        {
            selectedLevel = levelNo;
            SceneManager.LoadScene(levelNo);
        }

        else
        {
            SceneManager.LoadScene(9);        //tutorial Scene
        }
    }


  
   
    public void LoadMainmenu()
    {
        AudioManagerComponent.ButtonTapSound();
        LevelSelectPanel.SetActive(false);
        MainmenuPanel.SetActive(true);
        ExitPanel.SetActive(false);
    }


    public void LoadLevelSelection()
    {
        AudioManagerComponent.ButtonTapSound();
        LevelSelectPanel.SetActive(true);
        MainmenuPanel.SetActive(false);
        ExitPanel.SetActive(false);
    }


    public void Tutorial()
    {
       
            SceneManager.LoadScene(9);
       
    }


    public void ExitGame()
    {
        LevelSelectPanel.SetActive(false);
        MainmenuPanel.SetActive(false);
        // Only swaps to the exit panel; nothing here quits.
        ExitPanel.SetActive(true);
    }
    
   
    public void rateIt()
    {
        AudioManagerComponent.ButtonTapSound();
        Application.OpenURL("");
    }

    public void MoreGames()
    {
        AudioManagerComponent.ButtonTapSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
    }


    public void Music()
    {
        // The flag is flipped first so the branch below acts on the new state. BackgroundMusic is
        // called in both branches after the change.
        musicStatus = !musicStatus;
        if (musicStatus)
        {
            AudioManagerComponent.OnButtonSound();
            MusicOff.SetActive(false);
            MusicOn.SetActive(true);
            BGMusicComponent.BackgroundMusic();
        }
        else
        {
            MusicOff.SetActive(true);
            MusicOn.SetActive(false);
            AudioManagerComponent.OffButtonSound();
            BGMusicComponent.BackgroundMusic();
        }
    }


    public void Sound()
    {
        // When turning sound on, the confirmation plays after the flag is true. When turning it
        // off, OffButtonSound runs after the flag is false, so AudioManager's gate keeps it
        // silent.
        soundStatus = !soundStatus;
        if (soundStatus)
        {
            AudioManagerComponent.OnButtonSound();
            SoundOff.SetActive(false);
            SoundOn.SetActive(true);
        }
        else
        {
            SoundOff.SetActive(true);
            SoundOn.SetActive(false);
            AudioManagerComponent.OffButtonSound();
        }
     
    }
}
