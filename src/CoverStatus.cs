/*
 * A trigger on a cover spot that moves the tutorial on when the player enters: step 0 becomes 1
 * and step 4 becomes 5, and other steps are left as they are.
 */
using UnityEngine;

public class CoverStatus : MonoBehaviour
{

    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            if (Tutorial.tutorialStepNo == 0)
            {
                Tutorial.tutorialStepNo = 1;
            }

            else if (Tutorial.tutorialStepNo == 4)
            {
                Tutorial.tutorialStepNo = 5;
            }



        }
    }
}
