/*
 * Short-lived effect that spawns an optional light where it starts and destroys itself after
 * destroyTime seconds.
 */
using UnityEngine;

public class EnemyBulletParticles : MonoBehaviour
{
    public GameObject enemyBulletLight;
    public float destroyTime;

    private void Start()
    {
        if(enemyBulletLight != null)
        {
            Instantiate(enemyBulletLight, transform.position, Quaternion.identity);
        }
        Destroy(gameObject, destroyTime);
    }

}
