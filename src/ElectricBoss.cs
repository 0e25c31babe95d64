/*
 * Runs the electric boss: it faces the player each frame, sizes its health bar from the Enemy
 * health, and loops a timed three-step attack. Attack, first invoked from Start, schedules a
 * teleport above the player, a lightning cloud and a three-bolt volley at one, two and three
 * attackTime steps, then reschedules itself at the third step so the cycle repeats.
 */
using UnityEngine;

public class ElectricBoss : MonoBehaviour
{
    public float positionRangeX;
    public float attackTime;
    public GameObject lightningBolt;
    public GameObject lightningCloud;
    public GameObject healthLine;
    private SpriteRenderer sr;

    private void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        Invoke("Attack", attackTime);

    }
    private void Update() //direzione del boss elettrico
    {
        if (StaticHolder.playerPosition.x > transform.position.x)
        {
            sr.flipX = false;
        }
        else
        {
            sr.flipX = true;
        }

        // Health 500 gives a bar 1 unit wide, and the width shrinks linearly to 0 as health falls.
        healthLine.transform.localScale = new Vector3((gameObject.GetComponent<Enemy>().health * 0.002f), 0.1f, 0);
    }
    private void FirstAttack()
    {
        transform.position = new Vector3((StaticHolder.playerPosition.x + Random.Range(-positionRangeX, positionRangeX)), (StaticHolder.playerPosition.y + 3), 0f);

    }
    private void SecondAttack()
    {
        Vector3 CloudPos = new Vector3((StaticHolder.playerPosition.x), (StaticHolder.playerPosition.y + 3), 0f);

        Instantiate(lightningCloud, CloudPos, Quaternion.identity);
    }
    private void ThirdAttack()
    {
        // Bolts spawn 7 units left of, 2 units above and 7 units right of the boss, each with the
        // boss's rotation.
        Vector3 BoltPos = new Vector3(transform.position.x - 7, transform.position.y, 0f);
        Instantiate(lightningBolt, BoltPos, transform.rotation);
        Vector3 BoltPos_2 = new Vector3(transform.position.x, transform.position.y + 2, 0f);
        Instantiate(lightningBolt, BoltPos_2, transform.rotation);
        Vector3 BoltPos_3 = new Vector3(transform.position.x + 7, transform.position.y, 0f);
        Instantiate(lightningBolt, BoltPos_3, transform.rotation);
    }
    private void Attack()
    {

        Invoke("FirstAttack", attackTime);
        Invoke("SecondAttack", attackTime * 2f);
        Invoke("ThirdAttack", attackTime * 3f);
        // With attackTime 2 and Attack at t=2, the three steps fire at t=4, 6 and 8, and the next
        // cycle's teleport at t=10.
        Invoke("Attack", attackTime * 3f);
    }
}
