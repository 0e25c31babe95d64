/*
 * Runs the in-game menu and HUD. Escape toggles the pause menu together with
 * StaticHolder.isPlaying, and M toggles the minimap. Each frame Time.timeScale is set from
 * isPlaying, 0 when paused and 1 when playing, and the gold total is drawn. Start resets gold and
 * unpauses for a fresh scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    public GameObject menu;
    public GameObject seMenu;
    public GameObject miniMap;
    public TextMeshProUGUI goldText;

    private void Start()
    {
        menu.SetActive(false);
        seMenu.SetActive(false);
        StaticHolder.isPlaying = true;
        Time.timeScale = 1;
        StaticHolder.gold = 0;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The settings menu always closes on Escape, whether the pause menu opens or closes.
            seMenu.SetActive(false);
            menu.SetActive(!menu.activeSelf);
            StaticHolder.isPlaying = !StaticHolder.isPlaying;
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            miniMap.SetActive(!miniMap.activeSelf);
        }

        // timeScale follows the flag every frame, so Continue or NewGame only need to set
        // isPlaying.
        if (!StaticHolder.isPlaying)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        goldText.SetText("$ " + StaticHolder.gold.ToString());
    }

    public void Continue()
    {
        menu.SetActive(false);
        StaticHolder.isPlaying = true;
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void NewGame()
    {
        StaticHolder.gold = 0;
        StaticHolder.isPlaying = true;
        StartCoroutine(MyLoadScene());
    }

    public void OpenSEMenu()
    {
        seMenu.SetActive(!seMenu.activeSelf);
    }

    private IEnumerator MyLoadScene()
    {
        // The coroutine only waits for the async MainMenu load to finish.
        var asyncLoad = SceneManager.LoadSceneAsync("MainMenu");
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
