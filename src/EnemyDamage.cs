/*
 * Melee contact damage: if a Player-tagged collider on layerMask is within damageDistance, it is
 * damaged, and then no further hit can land for startTimeBtwAttack seconds.
 */
using UnityEngine;

public class EnemyDamage : MonoBehaviour
{
    public float startTimeBtwAttack;
    public int damage;
    public float damageDistance;
    public GameObject playerDeathEffect;
    public LayerMask layerMask;

    private float timeBtwAttack;

    private void Update()
    {
        Collider2D rayCast = Physics2D.OverlapCircle(transform.position, damageDistance, layerMask);
        // The timer starts at zero, so the first contact hits at once, and it counts down only
        // after a hit.
        if (timeBtwAttack <= 0)
        {
            if (rayCast != null && rayCast.gameObject.CompareTag("Player"))
            {
                rayCast.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
                timeBtwAttack = startTimeBtwAttack;   
            }
        }
        else
        {
            timeBtwAttack -= Time.deltaTime;
        }
    }
}
