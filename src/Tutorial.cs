/*
 * Runs the tutorial as a numbered sequence of steps kept in static fields that other scripts also
 * write: CoverStatus moves step 0 to 1 and step 4 to 5, and MovementList sets isWeaponChanged.
 * Here, isShootButtonPressed, isAimingDone and isEnemyDead are only read and reset. Update checks
 * these flags each frame and flips isExecuted as a one-shot latch, so each step's action is
 * scheduled once through Invoke. tutorialStatus gates MovementList's tap input, and each step
 * turns it on only when the player should move.
 */
using UnityEngine;
using UnityEngine.UI;


public class Tutorial : MonoBehaviour {

    public static bool tutorialStatus;
    public static int tutorialStepNo;
    public static bool isShootButtonPressed;
    public static bool isAimingDone;
    public static bool isWeaponChanged;
    public static bool isEnemyDead;
    private bool isExecuted;


    //panels
    public GameObject TutorialPanel;
    public GameObject ControlCanvas;
    public GameObject Enemy;
    public GameObject proceedButton,shootButton, weaponChangeButton;

    //covers
    [Space(2)]
    public GameObject Cover0;
    public GameObject Cover1,Cover2,Cover3;

    //Covertexts
    [Space(2)]
    public TextMesh Cover0Text;
    public TextMesh Cover1Text, Cover2Text, Cover3Text;

    //displaytexts and messages
    [Space(2)]
    public GameObject TakeCoverText;
    public GameObject TakeCoverMSGText, ShootText, AimText, SecondCoverText;
    public GameObject ChangeWeaponText, eliminateEnemyText;
  

	void Start ()
    {
        // Clears every static field, because their values persist across scene loads.
        tutorialStatus = isExecuted = isShootButtonPressed = isAimingDone = isWeaponChanged = isEnemyDead = false;
        tutorialStepNo = 0;
        TutorialPanel.SetActive(true);
        ControlCanvas.SetActive(false);
        Cover0.SetActive(false);
        Cover1.SetActive(false);
        Cover2.SetActive(false);
        Cover3.SetActive(false);
        proceedButton.SetActive(false);
        shootButton.SetActive(false);
        weaponChangeButton.SetActive(false);
        // Freezes the player and enemy animators until StartTutorial resumes them.
        GetComponent<PauseGame>().PauseTutorial();
    }

   
    public void StartTutorial()
    {
        TutorialPanel.SetActive(false);
        ControlCanvas.SetActive(true);
        GetComponent<PauseGame>().ResumeTutorial();
        // Step 1 begins after a one-second Invoke, which runs on scaled time.
        Invoke("TutorialStep1", 1);
    }


    public void ProceedTutorial()
    {
        // Proceed advances directly from step 1. At step 3 it proceeds only once the aiming latch
        // is set, and it hides the button in every case.
        if (tutorialStepNo == 1)
        {
            TutorialStep2();
        }
        else if (tutorialStepNo == 3 && isExecuted)
        {
            Invoke("TutorialStep4", 1);
        }
        proceedButton.SetActive(false);
    }



	void Update ()
    {


        // isExecuted alternates at each step so that one Update branch fires per step: e.g. step 1
        // needs false and sets true, step 2 needs true and sets false.
        if (tutorialStepNo == 1 && !isExecuted)
        {
            isExecuted = true;
            Invoke("ShowMessage1", 0.5f);
        }

        else if (tutorialStepNo == 2 && isExecuted)
        {
            if (isShootButtonPressed)
            {
                isShootButtonPressed = false;
                isExecuted = false;

                Invoke("TutorialStep3", 1);

            }
        }
       
        else if (tutorialStepNo == 3 && !isExecuted)
        {
            if (isAimingDone)
            {
                isAimingDone = false;
                isExecuted = true;
                proceedButton.SetActive(true);
            }
        }

        else if (tutorialStepNo == 5 && isExecuted)
        {
            // Step 5 is set by CoverStatus when the player reaches the second cover.
            Cover1Text.text = "";
            isExecuted = false;
            Invoke("TutorialStep5", 2);
        }

        else if (tutorialStepNo == 6 && !isExecuted)
        {
            if (isWeaponChanged)
            {
                isExecuted = true;
                isWeaponChanged = false;
                Invoke("TutorialStep6", 2);
            }
        }
        else if (tutorialStepNo == 7 && isExecuted)
        {
            if (isEnemyDead)
            {
                // The completion flag is saved here and again three seconds later in
                // CompleteTutorial.
                PlayerPrefs.SetInt("isTutorialCompleted", 1);
                isExecuted = false;
                isEnemyDead = false;
                Invoke("CompleteTutorial", 3);
                
            }
        }

	}


    void TutorialStep1()
    {
        TakeCoverText.SetActive(true);
        Cover0.SetActive(true);
        // The third child (index 2) of the cover's parent must have a MeshRenderer; enabling it
        // makes that object visible.
        Cover0.transform.parent.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
        // Lets MovementList accept taps so the player can reach the first cover.
        tutorialStatus = true;    
        Cover0Text.text = "cover available";
        
    }

  
    void ShowMessage1()
    {
        Cover0Text.text = "";
        TakeCoverText.SetActive(false);
        TakeCoverMSGText.SetActive(true);
        // Blocks movement input while the message is shown, until the player presses Proceed.
        tutorialStatus = false;
        proceedButton.SetActive(true);
    }


    void TutorialStep2()
    {
        tutorialStepNo = 2;
        TakeCoverMSGText.SetActive(false);
        ShootText.SetActive(true);
        shootButton.SetActive(true);
        tutorialStatus = false;
    }

   void TutorialStep3()
    {
        tutorialStatus = true;
        ShootText.SetActive(false);
        AimText.SetActive(true);
        Invoke("ActivateStep3", 0.8f);//to let player drained out of bullets
    }


    void ActivateStep3()
    {
        // Update's step-3 branch only starts once this runs, 0.8 seconds after the aim text
        // appears.
        tutorialStepNo = 3;
    }

    
    void TutorialStep4()
    {
        tutorialStepNo = 4;
        tutorialStatus = true;
        AimText.SetActive(false);
        SecondCoverText.SetActive(true);
        Cover1.SetActive(true);
        Cover1.transform.parent.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
        Cover1Text.text = "cover available";

    }




    void TutorialStep5()
    {
        // Jumps straight to step 6, where Update waits for MovementList to report the switch to
        // the rifle.
        tutorialStepNo = 6;
        tutorialStatus = false;
        SecondCoverText.SetActive(false);
        ChangeWeaponText.SetActive(true);
        weaponChangeButton.SetActive(true);
    }
    
    void TutorialStep6()
    {
        // Step 7 waits in Update for isEnemyDead before completing.
        tutorialStepNo = 7;

        tutorialStatus = false;
        ChangeWeaponText.SetActive(false);
        eliminateEnemyText.SetActive(true);
        Enemy.SetActive(true);

        // Covers 0 and 1 are turned off and on again in the same frame, so they end active.
        Cover0.SetActive(false);
        Cover1.SetActive(false);

        Cover0.SetActive(true);
        Cover1.SetActive(true);

        Cover2Text.text = "cover available";
        Cover3Text.text = "cover available";


    }


    void RemoveText()
    {
        eliminateEnemyText.SetActive(false);
    }


    void CompleteTutorial()
    {
        PlayerPrefs.SetInt("isTutorialCompleted", 1);
        Cover2Text.text = "";
        Cover3Text.text = "";
        Cover2.transform.parent.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
        Cover3.transform.parent.GetChild(2).GetComponent<MeshRenderer>().enabled = true;
        RemoveText();
        tutorialStatus = false;
        // Hands off to LevelCompletion on the same GameObject, whose LoadNextLevel reloads scene 9
        // from here.
        GetComponent<LevelCompletion>().ActivateLevelCompletePanel();

    }
}
