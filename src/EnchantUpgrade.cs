/*
 * Pickup that records an upgrade for the player's weapon. Start picks one random prefab from
 * triggerPrefabs and shows its sprite on the icon; touching the player builds an Upgrade record,
 * adds it to the Weapon's upgradeList and removes the pickup.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnchantUpgrade : MonoBehaviour
{
    public string enchName;
    public string upgradeType;
    public float value;
    public List<GameObject> triggerPrefabs = new List<GameObject>();
    public GameObject triggerIcon;
    private GameObject triggerObject;
    void Start()
    {
        if (triggerPrefabs.Count > 0)
        {
            // Random.Range with integers excludes the upper bound, so any index from 0 to Count-1
            // can come up.
            triggerObject = triggerPrefabs[Random.Range(0, triggerPrefabs.Count)];
            if (triggerIcon != null)
            {
                triggerIcon.GetComponent<SpriteRenderer>().sprite = triggerObject.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Upgrade upgrade = new Upgrade();
            // An empty name targets whichever enchant the weapon has selected at pickup time.
            if (enchName != "")
            {
                upgrade.enchName = enchName;
            }
            else
            {
                upgrade.enchName = collision.gameObject.GetComponentInChildren<Weapon>().selectedEnchant.name;
            }
            upgrade.upgradeType = upgradeType;
            upgrade.value = value;
            // Stays null when triggerPrefabs is empty.
            upgrade.triggerObject = triggerObject;
            collision.GetComponentInChildren<Weapon>().upgradeList.Add(upgrade);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Plain record; Enchant.switchTriggerUpgrades matches upgradeType against its fixed set of
    /// names.
    /// </summary>
    public class Upgrade
    {
        public string enchName;
        public string upgradeType;
        public float value;
        public GameObject triggerObject;
    }
}
