using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires selectedEnchant toward the cursor while the left mouse button is held, once per reload.
/// Upgrades picked up for the selected enchant ride on each shot.
/// </summary>
public class Weapon : MonoBehaviour
{
    public List<GameObject> enchant = new List<GameObject>();
    public GameObject selectedEnchant;
    public List<EnchantUpgrade.Upgrade> upgradeList = new List<EnchantUpgrade.Upgrade>();

    private float reloadTime;

    private void Update()
    {
        if (reloadTime > 0)
        {
            reloadTime -= Time.deltaTime;
        }
        if (Input.GetMouseButton(0) && StaticHolder.isPlaying && reloadTime <= 0)
        {
            Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            target.z = 0;
            Vector3 aim = target - transform.position;
            // The -90 turns the shot so that its transform.up points at the cursor.
            float angle = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
            GameObject shot = Instantiate(selectedEnchant, transform.position, Quaternion.Euler(0, 0, angle - 90f));
            // Upgrades are bound by the prefab's name, which EnchantUpgrade takes from
            // selectedEnchant.
            foreach (EnchantUpgrade.Upgrade upgrade in upgradeList)
            {
                if (upgrade.enchName == selectedEnchant.name)
                {
                    shot.GetComponent<EnchantEffect>().triggerUpgradeList.Add(upgrade);
                }
            }
            reloadTime = selectedEnchant.GetComponent<Enchant>().reloadTime;
        }
    }
}
