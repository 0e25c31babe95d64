/*
 * A one-shot blast that runs in Start. Each collider on layerMask within distance is checked by
 * tag. Enemies and the player take damage and get a velocity push away from the centre, and boxes
 * are set off through Box.Explosion.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public int damage;
    public float force;
    public float distance;
    public LayerMask layerMask;

    private Collider2D[] rayCast;

    private void Start()
    {
        rayCast = Physics2D.OverlapCircleAll(transform.position, distance, layerMask);

        if(rayCast != null)
        {
            for (int i = 0; i < rayCast.Length; i++)
            {
                if (rayCast[i].gameObject.CompareTag("Enemy"))
                {
                    rayCast[i].gameObject.GetComponent<Enemy>().TakeDamage(damage, Vector3.zero);
                    // The push runs from the blast centre to the target and is normalized, so the
                    // speed change is force at any range, e.g. a target directly right gains
                    // +force on x.
                    Vector2 pushForce = new Vector2(rayCast[i].gameObject.transform.position.x - transform.position.x,
                       rayCast[i].gameObject.transform.position.y - transform.position.y);
                    // The push is added to the current velocity, not set in its place.
                    rayCast[i].gameObject.GetComponent<Rigidbody2D>().velocity += pushForce.normalized * force;
                }
                if (rayCast[i].gameObject.CompareTag("Player"))
                {
                    rayCast[i].gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
                    Vector2 pushForce = new Vector2(rayCast[i].gameObject.transform.position.x - transform.position.x,
                        rayCast[i].gameObject.transform.position.y - transform.position.y);
                    rayCast[i].gameObject.GetComponent<Rigidbody2D>().velocity += pushForce.normalized * force;
                }
                if (rayCast[i].gameObject.CompareTag("Box"))
                {
                    rayCast[i].gameObject.GetComponent<Box>().Explosion();
                }
            }
        }   
    }
}
