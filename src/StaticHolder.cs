/*
 * Static state shared across scenes: gold, the player's position, the world size and the pause
 * flag.
 */
using UnityEngine;

public static class StaticHolder
{
    public static int gold;
    public static Vector3 playerPosition;
    public static int worldSizeX = 0;
    public static int worldSizeY = 0;
    public static bool isPlaying = true;
}
