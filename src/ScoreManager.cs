/*
 * Holds a kill counter raised by Kill() and rewrites the score label from it every frame.
 */
using UnityEngine;
using TMPro;

public class ScoreManager : MonoBehaviour
{
    public int score;
    public TextMeshProUGUI scoreDisplay;

    public void Update()
    {
        scoreDisplay.text = "Счёт: " + score.ToString();
    }

    public void Kill()
    {
        score++; 
    }
}
