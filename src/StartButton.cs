/*
 * Menu button that stores the chosen world size in StaticHolder, shows the loading screen and
 * loads SampleScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartButton : MonoBehaviour
{
    public int sizeX;
    public int sizeY;
    public GameObject loadingScreen;

    public void GenerateWorld()
    {
        loadingScreen.SetActive(true);
        StaticHolder.worldSizeX = sizeX;
        StaticHolder.worldSizeY = sizeY;
        // LoadScene finishes on the next frame, so the gold reset below still runs.
        SceneManager.LoadScene("SampleScene");
        StaticHolder.gold = 0;

    }
}
