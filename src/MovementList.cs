/*
 * Moves the player between covers on a NavMesh by double tap, keeps the run and in-cover
 * animations in step with the agent, switches between pistol and rifle, and sets static flags read
 * by other scripts. Update stops the agent while PauseGame.isPause is set and ignores input in the
 * tutorial scene until Tutorial allows it. It then raycasts a double tap onto a cover and sends
 * the agent to that cover's first child. Entering a cover trigger marks the player as in cover,
 * equips the pistol once and untags the cover so it fires only once.
 */
using UnityEngine;
using CoverShooter;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MovementList : MonoBehaviour {


    //BOOLEANS FOR ANIMATION TRIGGER.
    public static bool isMoving;
    public static bool inCover;
    public static bool isAiming;

    public static bool isVault;
    /// <summary>
    /// Static, so it would outlive scene loads without the reset in Start. It makes the pistol get
    /// equipped only at the first cover reached.
    /// </summary>
    private static bool isTakenOut;  


    /// <summary>
    /// Resets every static flag, because their values would otherwise carry over from the previous
    /// scene.
    /// </summary>
    void Start ()
    {
        agent = GetComponent<NavMeshAgent>();
        playerMotorComponent = GetComponent<CharacterMotor>();
        weaponNo = 0;

        isMoving = false;
        inCover = false;
        isAiming = false;
        isVault = false;
        isTakenOut = false;
	}



    private int weaponNo;
    private CharacterMotor playerMotorComponent;
    private NavMeshAgent agent;

    [Tooltip("Gun object whose ammo is displayed on the ammo bar.")]
    public Gun gunPistol ,gunRifle;
    [Space(2)]
    public GameObject controlCanvas;
    public static Vector3 tapPoint;
    [Space(2)]
    public LayerMask hitLayers;


    void Update()
    {
        if (PauseGame.isPause)
        {
            // Speed zero holds the agent in place. The else branch restores 3.5 only when speed is
            // exactly 0, so a cover speed of 1.5 set below survives unpaused frames.
            agent.speed = 0;
            return;
        }


        else if (agent.speed == 0)
        {
            agent.speed = 3.5f;
        }

        // In the tutorial scene, taps and the animation update below are both skipped while
        // Tutorial.tutorialStatus is false.
        if (SceneManager.GetActiveScene().buildIndex == 9 && !Tutorial.tutorialStatus)
        {
            return;
        }
        DoubleClick();
        if (isFirstTapped && isSecondTapped)
        {
            RaycastHit hit;
            // Casts a ray from the camera through the tap position, up to 100 units, against
            // hitLayers only.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, hitLayers.value))
            {
                // When the player is neither shooting nor aim-moving, they run at 3.5 to the
                // cover's first child. The second branch applies only while shooting or
                // aim-moving, and then walks in cover at 1.5 if not aiming and already in cover.
                if (hit.transform.tag.Equals("Cover") && !MobileController.isShooting && !ThirdPersonCamera.isAimMoving)
                {
                    agent.speed = 3.5f;
                    GetComponent<Animator>().SetBool("Run", true);

                    agent.destination = hit.transform.GetChild(0).position;
                }

                else if (hit.transform.tag.Equals("Cover") && !isAiming && inCover)
                {
                    agent.speed = 1.5f;
                    GetComponent<Animator>().SetBool("MovingInCover", true);
                    agent.destination = hit.transform.GetChild(0).position;
                }

            }
            // Clears the double-tap state whether or not the ray hit, so the next move needs two
            // fresh taps.
            isSecondTapped = false;
            isFirstTapped = false;
            currentTapTime = 0;
        }

        // A remainingDistance at or below stoppingDistance counts as arrived and clears both
        // movement animations. Otherwise inCover chooses between the run and in-cover animations.
        if (agent.remainingDistance <= agent.stoppingDistance)
        {
            GetComponent<Animator>().SetBool("Run", false);
            GetComponent<Animator>().SetBool("MovingInCover", false);
        }
        else if(!inCover)
        {
            GetComponent<Animator>().SetBool("Run", true);
        }
        else
        {
            GetComponent<Animator>().SetBool("MovingInCover", true);
        }
    }


    private bool isFirstTapped = false;
    private bool isSecondTapped = false;
    private float setTime;
    private float currentTapTime;
    /// <summary>
    /// Detects double taps per frame. A release opens the window with setTime 2, currentTapTime
    /// grows by 0.01 each frame, and a second release before it reaches 2 sets isSecondTapped. The
    /// window counts frames, not seconds: 2 / 0.01 is 200 frames, about 3.3 seconds at 60 fps.
    /// </summary>
    private void DoubleClick()
    {
        if (isFirstTapped)
        {
            if (currentTapTime < setTime)
            {
                currentTapTime += 0.01f;
            }
            else
            {
                // The window has expired, so the next release starts a new first tap.
                isSecondTapped = false;
                isFirstTapped = false;
                currentTapTime = 0;
            }

        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!isFirstTapped)
            {
                isFirstTapped = true;
                setTime = 2;
            }
            else if (isFirstTapped && currentTapTime < setTime)
            {
                isSecondTapped = true;
            }
        }

    }




    /// <summary>
    /// Toggles the CharacterMotor gun between pistol (weaponNo 0) and rifle (1). In tutorial step
    /// 6, the switch to the rifle also sets Tutorial's flag so the tutorial can advance.
    /// </summary>
    public void ChangeWeapon()
    {
        if (weaponNo == 0)
        {

            if (playerMotorComponent != null)
            {
                if (SceneManager.GetActiveScene().buildIndex == 9 && Tutorial.tutorialStepNo == 6)
                {
                    Tutorial.isWeaponChanged = true;
                }
                Camera.main.GetComponent<ThirdPersonCamera>().RotateWhenUnlocked = true;  //From out of lock state
                playerMotorComponent.Gun=gunRifle;
                weaponNo = 1;

            }

        }
        else if (weaponNo == 1)
        {
            if (playerMotorComponent != null)
            {

                Camera.main.GetComponent<ThirdPersonCamera>().RotateWhenUnlocked = true;  //From out of lock state
                playerMotorComponent.Gun = gunPistol;
                weaponNo = 0;

            }
        }
    }


    /// <summary>
    /// Sets the IsVault animator bool; nothing here clears it or the static isVault flag.
    /// </summary>
    public void Vault()
    {
        GetComponent<Animator>().SetBool("IsVault",true);
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Cover"))
        {
            if (playerMotorComponent != null)
            {
                Camera.main.GetComponent<ThirdPersonCamera>().RotateWhenUnlocked = true;  
                if (!isTakenOut)
                {
                    isTakenOut = true;
                    playerMotorComponent.Gun = gunPistol;
                }
            }
            isSecondTapped = false;
            isFirstTapped = false;
            currentTapTime = 0;
            inCover = true;
            isAiming = true;
            controlCanvas.SetActive(true);
            // Untagging stops this cover from triggering again and from matching the Cover tag
            // checks in Update's raycast.
            col.tag = "Untagged";
        }
    }
}
