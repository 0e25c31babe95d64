/*
 * Flies straight along its up direction and ends either on the first collider in layerMask within
 * 0.2 units, damaging the player or exploding a box first, or when its lifetime runs out.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public float speed;
    public int damage;
    public float lifeTime;
    public GameObject destroyEffect;
    public LayerMask layerMask;
    private Rigidbody2D rb;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.velocity = transform.up * speed;
    }

    void Update()
    {
        // Any collider in the mask ends the bullet, not only Player or Box.
        Collider2D other = Physics2D.OverlapCircle(transform.position, 0.2f, layerMask);
        if (other != null)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                other.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
            }
            if (other.gameObject.CompareTag("Box"))
            {
                other.gameObject.GetComponent<Box>().Explosion();
            }
            Instantiate(destroyEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
            // Returning skips the lifetime branch, so the destroy effect is not spawned twice.
            return;
        }
        if (lifeTime <= 0)
        {
            Instantiate(destroyEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else
        {
            lifeTime -= Time.deltaTime;
        }
    }
}
