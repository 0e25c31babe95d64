/*
 * Homing projectile that accelerates toward the stored player position each frame. On overlapping
 * anything in the layer mask, it damages a player or explodes a box, spawns the effect and
 * destroys itself; running out of lifetime ends it the same way.
 */
using UnityEngine;

public class AimEyeMoltiOcchi : MonoBehaviour
{
    public float distance;
    public int damage;
    public float lifeTime;
    public LayerMask layerMask;
    public GameObject destroyEffect;
    public float aimStrength;

    Rigidbody2D rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Adds to velocity rather than setting it, so the projectile curves gradually; aimStrength
        // acts as acceleration per second.
        Vector2 direction = (StaticHolder.playerPosition - transform.position).normalized * aimStrength * Time.deltaTime;
        rb.velocity += direction;

        // Any collider in the mask ends the projectile, even one that is neither Player nor Box.
        Collider2D hit = Physics2D.OverlapCircle(transform.position, distance, layerMask);
        if (hit != null)
        {
            if (hit.gameObject.CompareTag("Player"))
            {
                hit.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
            }

            if (hit.gameObject.CompareTag("Box"))
            {
                hit.gameObject.GetComponent<Box>().Explosion();
            }

            Instantiate(destroyEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
            return;
        }

        // A lifeTime of zero or less destroys it on its first frame.
        if (lifeTime <= 0f)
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
