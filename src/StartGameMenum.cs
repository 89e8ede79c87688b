/*
 * Clicking this object's collider opens the Menu and sets back to return to "Start".
 */
using UnityEngine;

public class StartGameMenum : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == false)
        {
        
            back.bk.receiveSceneName("Start");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        }
    }
}
