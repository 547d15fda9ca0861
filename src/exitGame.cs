/*
 * Shows an exit confirmation, opened by the Escape key (the Android back button) or the ExitPanel
 * button. Opening it freezes time and hides whichever of the main-menu or levels canvas was open.
 * disabledCanvas remembers which one was hidden so NoFunction can restore it and unfreeze time,
 * while YesFunction quits the application.
 */
using UnityEngine;

public class exitGame : MonoBehaviour
{

    public GameObject ControlCanvas;
    public GameObject mainmenu_canvas;
    public GameObject gameExit_canvas;
    public GameObject Levels_canvas;

    /// <summary>
    /// Stays empty until a canvas is hidden; in that case NoFunction restores neither canvas.
    /// </summary>
    private string disabledCanvas="";   
    private AudioManager AudioManagerComponent;

	void Start () {
        AudioManagerComponent = GetComponent<AudioManager>();
	}


    /// <summary>
    /// ControlCanvas may be left unassigned in scenes without one. The two menu canvases are used
    /// without checks and must be assigned.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AudioManagerComponent.ButtonTapSound();
            Time.timeScale = 0;
            gameExit_canvas.SetActive(true);
            if (ControlCanvas != null)
            {
                ControlCanvas.SetActive(false);
            }
            // When both canvases are active, only the main-menu one is hidden, since the else
            // branch is then skipped.
            if (mainmenu_canvas.activeInHierarchy)
            {
                mainmenu_canvas.SetActive(false);
                disabledCanvas = "MainmenuCanvas";
            }
            else if(Levels_canvas.activeInHierarchy)
            {
                Levels_canvas.SetActive(false);
                disabledCanvas = "LevelsCanvas";
            }
        }
    }


    public void ExitPanel()
    {
        AudioManagerComponent.ButtonTapSound();
        gameExit_canvas.SetActive(true);

        if (ControlCanvas != null)
        {
            ControlCanvas.SetActive(false);
        }

        if (mainmenu_canvas.activeInHierarchy)
        {
            mainmenu_canvas.SetActive(false);
            disabledCanvas = "MainmenuCanvas";
        }

        else if (Levels_canvas.activeInHierarchy)
        {
            Levels_canvas.SetActive(false);
            disabledCanvas = "LevelsCanvas";
        }

        Time.timeScale=0;
    }    


    public void NoFunction()
    {
        AudioManagerComponent.ButtonTapSound();
        if (ControlCanvas != null)
        {
            ControlCanvas.SetActive(true);
        }
        
        if (disabledCanvas.Equals("MainmenuCanvas"))
        {
            mainmenu_canvas.SetActive(true);
        }

        else if (disabledCanvas.Equals("LevelsCanvas"))
        {
            Levels_canvas.SetActive(true);
        }

        gameExit_canvas.SetActive(false);
        // Sets timeScale back to 1, undoing the freeze applied when the panel opened.
        Time.timeScale = 1;


    }


    public void YesFunction()
    {
        AudioManagerComponent.ButtonTapSound();
        // Resets timeScale before quitting; Application.Quit has no effect in the editor.
        Time.timeScale = 1;
        Application.Quit();
    }
}
