/*
 * Spawns an optional light once at its position, unparented, and removes itself after destroyTime
 * seconds.
 */
using UnityEngine;

public class EnchantParticles : MonoBehaviour
{
    public GameObject enchantLight;
    public float destroyTime;
    void Start()
    {
        if (enchantLight != null)
        {
            Instantiate(enchantLight, transform.position, Quaternion.identity);
        }
        Destroy(gameObject, destroyTime);
    }
}
