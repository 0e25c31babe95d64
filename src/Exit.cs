/*
 * Button handler that quits the application, which has no effect inside the editor.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void ExitButton()
    {
        Application.Quit();
    }
}
