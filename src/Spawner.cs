using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the world when the scene starts: StaticHolder.worldSizeX by worldSizeY rooms, each a
/// random one of rooms, one roomSize apart. Points read enemyHealth and enemyDamage from here.
/// </summary>
public class Spawner : MonoBehaviour
{
    public float enemyHealth;
    public float enemyDamage;
    public List<GameObject> rooms = new List<GameObject>();
    public float roomSize;

    private void Start()
    {
        for (int x = 0; x < StaticHolder.worldSizeX; x++)
        {
            for (int y = 0; y < StaticHolder.worldSizeY; y++)
            {
                Vector3 roomPosition = transform.position + new Vector3(x * roomSize, y * roomSize, 0);
                Instantiate(rooms[Random.Range(0, rooms.Count)], roomPosition, Quaternion.identity);
            }
        }
    }
}
