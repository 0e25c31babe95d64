/*
 * A shop stand. Start picks a random good, shows its sprite, spawns a copy of it with its collider
 * disabled and rolls a price. While the player is within buyDistance and holds E with enough gold,
 * the price is deducted, the copy's collider is enabled and the stand destroys itself.
 */
using UnityEngine;
using TMPro;

public class Shop : MonoBehaviour
{
    public int minPrice;
    public int maxPrice;
    public GameObject[] goods;
    public TextMeshProUGUI priceText;
    public float buyDistance;
    public LayerMask layerMask;
    public GameObject buyParticles;

    private SpriteRenderer sr;
    private GameObject product;
    private int price;
    private GameObject p;

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // goods must not be empty, or indexing fails.
        product = goods[Random.Range(0, goods.Length)];
        sr.sprite = product.GetComponent<SpriteRenderer>().sprite;
        p = Instantiate(product, transform.position, Quaternion.identity);
        p.GetComponent<Collider2D>().enabled = false;
        // The integer Random.Range excludes its maximum, so minPrice 10 and maxPrice 20 give 10 to
        // 19.
        price = Random.Range(minPrice, maxPrice);
        priceText.SetText("$ " + price.ToString());
        GetComponentInChildren<Canvas>().worldCamera = Camera.main;
    }

    private void Update()
    {
        Collider2D rayCast = Physics2D.OverlapCircle(transform.position, buyDistance, layerMask);
        if(rayCast != null)
        {
            // GetKey is held input, but the stand is destroyed on the first purchase, so only one
            // purchase happens.
            if (rayCast.CompareTag("Player") && Input.GetKey(KeyCode.E) && StaticHolder.gold >= price)
            {
                StaticHolder.gold -= price;
                p.GetComponent<Collider2D>().enabled = true;
                Instantiate(buyParticles, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }
}
