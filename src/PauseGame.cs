/*
 * Pauses and resumes play by setting the player's and listed enemies' Animator speeds to 0 or 1,
 * together with the static isPause flag that MovementList reads to stop its agent. The tutorial
 * variants do the same without touching canvases or sounds; Tutorial calls them around its intro
 * panel. The class also reloads the scene, restarts it or returns to the menu by build index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseGame : MonoBehaviour
{

    public GameObject ControlCanvas, PauseCanvas;
    private AudioManager AudioManagerComponent;
    /// <summary>
    /// Pausing leaves Time.timeScale unchanged. Anything that must stop has to check isPause or be
    /// one of the listed animators.
    /// </summary>
    public static bool isPause=false;

    [Space(2)]
    public GameObject player;
    [Space(3)]
    public List<GameObject> enemies;

    void Start()
    {
        Time.timeScale = 1;
        AudioManagerComponent = GetComponent<AudioManager>();
        // Outside the tutorial scene the static flag is cleared on load. Scene 9 relies instead on
        // Tutorial calling PauseTutorial.
        if (SceneManager.GetActiveScene().buildIndex != 9)
        {
            isPause = false;
        }
    }


    public void PauseTutorial()
    {
        isPause = true;
        player.GetComponent<Animator>().speed = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            // Destroyed enemies compare equal to null in Unity and are skipped.
            if (enemies[i] != null)
            {
                enemies[i].GetComponent<Animator>().speed = 0;
            }
        }
    }


    public void ResumeTutorial()
    {
        player.GetComponent<Animator>().speed = 1;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] != null)
            {
                enemies[i].GetComponent<Animator>().speed = 1;
            }
        }
        // isPause is cleared only after the animators run again.
        isPause = false;
    }


    public void PauseButton()
    {
        isPause = true;
        player.GetComponent<Animator>().speed = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] != null)
            {
                enemies[i].GetComponent<Animator>().speed = 0;
            }
        }
        AudioManagerComponent.ButtonTapSound();
        ControlCanvas.SetActive(false);
        PauseCanvas.SetActive(true);
    }


    public void ResumeButton()
    {
        player.GetComponent<Animator>().speed = 1;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] != null)
            {
                enemies[i].GetComponent<Animator>().speed = 1;
            }
        }
        AudioManagerComponent.ButtonTapSound();
        isPause = false;
        ControlCanvas.SetActive(true);
        PauseCanvas.SetActive(false);
    }


    public void LoadMainmenu()
    {
        AudioManagerComponent.ButtonTapSound();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Loads build index 1 directly, without the tap sound the other loaders play.
    /// </summary>
    public void LoadLevel1()
    {
        SceneManager.LoadScene(1);
    }

    public void Restart()
    {
        AudioManagerComponent.ButtonTapSound();
        // Reloads the current scene by its own build index; Start then clears isPause except in
        // scene 9.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
