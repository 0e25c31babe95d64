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

        // The spawned copy is not kept. Health and damage are written to the referenced objects
        // before the copy is made, so it comes out with them.
        enemy.health = Mathf.RoundToInt(spawner.enemyHealth);
        enemyDamage.damage = Mathf.RoundToInt(spawner.enemyDamage);
        Instantiate(enemy, transform.position, transform.rotation);
    }
}
