/*
 * Tracks an enemy's health and stun, and drives its warrior or turret behaviour through the
 * EnemyType component on the same object. TakeDamage lowers health and starts a stun; Update holds
 * speed at zero while the stun lasts, handles death, then chases, patrols or fires depending on
 * what a single overlap check finds.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int health;
    public float speed;
    public GameObject deathEffect;
    public float startStopTime;
    public float normalSpeed;
    public GameObject[] reward;
    private float stopTime;
    private EnemyType enemyType;
    void Start()
    {
        enemyType = GetComponent<EnemyType>();
        // normalSpeed is overwritten from speed here, so any inspector value for it is replaced.
        normalSpeed = speed;
    }
    void Update()
    {
        if (stopTime <= 0)
        {
            speed = normalSpeed;
        }
        else
        {
            speed = 0;
            stopTime -= Time.deltaTime;
        }
        // Destroy is deferred, so the behaviour checks below still run in the frame of death.
        if (health <= 0)
        {
            if (reward.Length != 0)
            {
                for (int i = 0; i < reward.Length; i++)
                {
                    Instantiate(reward[i], transform.position, Quaternion.identity);
                }
            }
            FindFirstObjectByType<ScoreManager>().Kill();
            Destroy(gameObject);
        }
        if (enemyType.isWarrior)
        {
            Collider2D other = Physics2D.OverlapCircle(transform.position, enemyType.chaseRadius, enemyType.warriorLayerMask);
            // A collider that is found but not tagged Player leads to neither a chase nor a patrol
            // that frame.
            if (other != null)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    enemyType.Chase();
                }
            }
            else
            {
                enemyType.Patrol();
            }
        }
        if (enemyType.isTurret)
        {
            var check = Physics2D.OverlapCircle(transform.position, enemyType.checkRadius, enemyType.turretLayerMask);
            if (check != null)
            {
                if (check.gameObject.CompareTag("Player"))
                {
                    Vector3 aim = check.gameObject.transform.position - transform.position;
                    float angle = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
                    enemyType.muzzle.transform.rotation = Quaternion.Euler(0, 0, angle + enemyType.offset);
                    // The reload timer on EnemyType counts down only while the player is in range.
                    if (enemyType.reloadTime > 0)
                    {
                        enemyType.reloadTime -= Time.deltaTime;
                    }
                    else
                    {                        
                        Instantiate(enemyType.bullet, enemyType.point.position, enemyType.muzzle.transform.rotation);
                        enemyType.reloadTime = enemyType.startReloadTime;
                    }
                }
            }
        }
    }
    public void TakeDamage(int damage, Vector3 damagePlace)
    {
        // Vector3.zero means the effect goes on the enemy; a hit at exactly the world origin is
        // treated the same way.
        if (damagePlace != Vector3.zero)
        {
            Instantiate(deathEffect, damagePlace, Quaternion.identity);
        }
        else
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
        }        
        // Every hit restarts the stun at full length rather than adding to what is left.
        stopTime = startStopTime;
        health -= damage;
    }
}
