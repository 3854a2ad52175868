/*
 * Reloads the active scene by its build index when the R key is released.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class RCC_ResetScene : MonoBehaviour {

    private void Update ()
    {
        if(Input.GetKeyUp(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
	
}
