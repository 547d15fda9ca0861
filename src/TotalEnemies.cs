/*
 * Copies the scene's enemy count from the inspector into a static counter when the scene starts.
 */
using UnityEngine;

public class TotalEnemies : MonoBehaviour
{
    public int totalEnemies;
    public static int currentEnemies;

	
	void Start ()
    {
        currentEnemies = totalEnemies;

    }
}
