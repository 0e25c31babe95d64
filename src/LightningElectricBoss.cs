using UnityEngine;

/// <summary>
/// Bolt aimed at the player when spawned, then pushed randomly each frame so its path wanders.
/// </summary>
public class LightningElectricBoss : MonoBehaviour
{
    public float speed;
    public float chaoticRange; //range di casualità della traiettoria      
    public int damage;
    public float lifeTime;
    public GameObject destroyEffect;
    public LayerMask layerMask;

    private Rigidbody2D rb;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        Vector3 directionToTarget = StaticHolder.playerPosition - transform.position;  //parte in direzione del player
        float angle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg; //angolo verso il player
        // Atan2 measures from +x, and the bolt moves along its up axis, hence the minus 90. A
        // player straight to the right gives angle 0 and rotation -90.
        transform.rotation = Quaternion.Euler(0f, 0f, angle - 90);

        rb.velocity = transform.up * speed; //velocità del fulmine
    }
    private void Update()
    {
        // Each axis gets a random change of up to chaoticRange per second, scaled by frame time.
        // Speed is not renormalised, so the bolt can speed up or slow down.
        rb.velocity += (new Vector2(Random.Range(-chaoticRange, chaoticRange), Random.Range(-chaoticRange, chaoticRange))) * Time.deltaTime; //velocità randomica in base al range
        float angle = Mathf.Atan2(rb.velocity.y, rb.velocity.x) * Mathf.Rad2Deg; //direzione dell'angolo in base alla velocità
        // Rotation is rebuilt from the current velocity so the sprite keeps pointing along its
        // path.
        transform.rotation = Quaternion.Euler(0f, 0f, angle - 90); //rotazione


        Collider2D collider = Physics2D.OverlapCircle(transform.position, 0.2f, layerMask);
        if (collider != null)
        {
            if (collider.gameObject.CompareTag("Player")) //tag player
            {
                collider.gameObject.GetComponent<PlayerMove>().TakeDamage(damage); //danno al player
            }
            if (collider.gameObject.CompareTag("Box")) //se il box
            {
                collider.gameObject.GetComponent<Box>().Explosion(); //esplode
            }
            Instantiate(destroyEffect, transform.position, Quaternion.identity); //effetto

            Destroy(gameObject); //distruzione
            return;
        }
        if (lifeTime <= 0)
        {
            Instantiate(destroyEffect, transform.position, Quaternion.identity); //effetto

            Destroy(gameObject); //distruzione se la vita è finita
        }
        else
        {
            lifeTime -= Time.deltaTime; //diminuzione tempo
        }

    }
}
