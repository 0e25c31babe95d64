using UnityEngine;
using UnityEngine.UI;

public class SEButton : MonoBehaviour
{
    public int enchantNumber;
    public Weapon weapon;

    private void Update()
    {
        // The slot stays unchanged until the weapon has an entry at this index.
        if(enchantNumber < weapon.enchant.Count 
            && weapon.enchant[enchantNumber] != null)
        {
            GetComponent<Image>().sprite = weapon
                .enchant[enchantNumber].GetComponent<SpriteRenderer>().sprite;
            // White removes any tint so the sprite shows in its own colours.
            GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Button click: makes this slot's enchant the one the weapon fires, under the same slot check.
    /// </summary>
    public void SelectEnchant()
    {
        if(enchantNumber < weapon.enchant.Count 
            && weapon.enchant[enchantNumber] != null)
        {
            weapon.selectedEnchant = weapon.enchant[enchantNumber];
        }
    }
}
