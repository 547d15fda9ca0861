/*
 * Loads the scene whose build index is passed in; the empty Start does nothing.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class TestLevels : MonoBehaviour {

	private void Start ()
    {
		
	}


    public void LoadLevel(int levelBuildNo)
    {
        SceneManager.LoadScene(levelBuildNo);
    }
}
