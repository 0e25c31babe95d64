/*
 * Laser projectile that turns to face the player's position at spawn and flies straight along that
 * heading. On contact or expiry it spawns its effect and destroys itself, damaging the player or
 * exploding a Box.
 */
using UnityEngine;

public class LaserMoltiOcchi : MonoBehaviour
{
    public float speed;
    public int damage;
    public float lifeTime;
    public GameObject destroyEffect;
    public LayerMask layerMask;

    private Rigidbody2D rb;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        Vector3 directionToTarget = StaticHolder.playerPosition - transform.position;
        float angle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg;
        // Atan2 measures from the +x axis while the projectile moves along its local up, hence the
        // -90: a player straight to the right gives angle 0, rotation -90, and up pointing along
        // +x.
        transform.rotation = Quaternion.Euler(0f, 0f, angle - 90);
        rb.velocity = transform.up * speed;
    }
    private void Update()
    {
        Collider2D collider = Physics2D.OverlapCircle(transform.position, 0.2f, layerMask);
        if (collider != null)
        {
            if (collider.gameObject.CompareTag("Player"))
            {
                collider.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
            }
            if (collider.gameObject.CompareTag("Box"))
            {
                collider.gameObject.GetComponent<Box>().Explosion();
            }
            Instantiate(destroyEffect, transform.position, Quaternion.identity);

            Destroy(gameObject);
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
