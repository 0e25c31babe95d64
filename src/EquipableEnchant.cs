/*
 * Pickup that adds its enchant prefab to the first Weapon found in the scene while the player
 * stands in its trigger. If the weapon already holds that prefab, the pickup stays and keeps
 * checking.
 */
using UnityEngine;

public class EquipableEnchant : MonoBehaviour
{
    public GameObject equipEnchant;
    private Weapon weapon;
    void Start()
    {
        weapon = FindFirstObjectByType<Weapon>();
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !weapon.enchant.Contains(equipEnchant))
        {            
            weapon.enchant.Add(equipEnchant);
            Destroy(gameObject);
        }
    }
}
