/*
 * Sets which level buttons can be clicked from the saved LevelState: buttons 1 through LevelState
 * are enabled and those above it are disabled. Button 0 is never touched.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class LevelsUnlocker : MonoBehaviour {

    public List<Button> LevelList=new List<Button>();
    private int LevelState;

    private void Start()
    {
        LevelState = PlayerPrefs.GetInt("LevelState");
        for (int i = 1; i < LevelList.Count; i++)
        {
            if (i == LevelState)
            {
            
                // Runs once, when i reaches LevelState, and re-enables the buttons the loop
                // already disabled below it. If LevelState is 0 or past the last index, every
                // button from 1 up stays disabled.
                for(int cnt=LevelState;cnt>=1;cnt--)
                {
                    LevelList[cnt].interactable = true;
                }
            }
            else
            {
                LevelList[i].interactable = false;
            }
        }
    }
}
