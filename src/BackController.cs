/*
 * Checks every frame for the Escape key and switches on the active scene's name; its single case
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackController : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PressBack();
        }
    }

    private void PressBack()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "":
                {
                    break;
                }
        }
    }
}
