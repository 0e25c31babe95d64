/*
 * Eye projectile that flies straight toward where the player was at spawn. It is destroyed with an
 * effect when it touches anything in layerMask, hurting the player or exploding a Box, or when
 * lifeTime runs out.
 */
using UnityEngine;

public class EyeMoltiOcchi : MonoBehaviour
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
        // Normalizing before scaling keeps the speed equal to speed whatever the distance to the
        // player.
        Vector2 direction = new Vector2((StaticHolder.playerPosition.x) - transform.position.x, (StaticHolder.playerPosition.y) - transform.position.y).normalized * speed;
        rb.velocity = direction;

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
            // Returning skips the lifetime check, so the effect isn't spawned a second time in
            // this frame.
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
