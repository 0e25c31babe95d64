using UnityEngine;

public class Point : MonoBehaviour
{
    public Enemy enemy;
    public EnemyDamage enemyDamage;
    
    private Spawner spawner;

    private void Start()
    {
        // A Spawner must exist in the scene, or the next lines throw.
        spawner = FindFirstObjectByType<Spawner>();

        // The spawned copy is not kept. Health and damage below are written to the referenced
        // objects.
        Instantiate(enemy, transform.position, transform.rotation);
        enemy.health = Mathf.RoundToInt(spawner.enemyHealth);
        enemyDamage.damage = Mathf.RoundToInt(spawner.enemyDamage);
    }
}
