using UnityEngine;

/// <summary>
/// Flies straight along its spawn rotation and is destroyed with an effect on its first overlap or
/// when lifeTime runs out.
/// </summary>
public class ElectricDrop : MonoBehaviour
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
        rb.velocity = transform.up * speed; //la goccia parte nella direzione in cui è ruotata
    }
    private void Update()
    {
        // Hit test is a 0.2-unit circle checked every frame against layerMask only. A collider in
        // the mask without the Player or Box tag still destroys the drop.
        Collider2D collision = Physics2D.OverlapCircle(transform.position, 0.2f, layerMask);
        if (collision != null) //in caso di collider
        {
            if (collision.gameObject.CompareTag("Player")) //se collide col player
            {
                collision.gameObject.GetComponent<PlayerMove>().TakeDamage(damage); //danno al player
            }
            if (collision.gameObject.CompareTag("Box")) //se collide col box
            {
                collision.gameObject.GetComponent<Box>().Explosion(); //esplode il box
            }
            Instantiate(destroyEffect, transform.position, Quaternion.identity); //effetto
            Destroy(gameObject); // distruzione goccia
            return;

        }
        // A lifeTime of 0 or less destroys the drop on its first Update.
        if (lifeTime <= 0) //se la vita della goccia è a 0
        {
            Instantiate(destroyEffect, transform.position, Quaternion.identity); //effetto
            Destroy(gameObject); //distruzione goccia
        }
        else
        {
            lifeTime -= Time.deltaTime; //diminuzione timer
        }

    }
}
