/*
 * Drives the many-eyed boss: each frame it steers toward a point 4 units above the player, or
 * straight at the player while melee mode is on, sizes its health bar, and deals contact damage on
 * a cooldown. A laser fires from the robotic eye on its own repeating timer, while Attack runs an
 * 8-second loop of eye volleys and melee toggles that it reschedules itself. Update caches the eye
 * position that the laser spawn reads.
 */
using UnityEngine;

public class MoltiOcchi : MonoBehaviour
{
    public float speed;
    public GameObject healthLine; //barra della vita
    [Header("Melee Damage")]
    public int meleeDamage;
    public float distance; //distanza del colpo melee
    public LayerMask layerMask;
    public float startMDReloadTime; //ciclo del colpo melee
    /// <summary>
    /// Counts down to the next melee hit; at or below 0 a hit is allowed.
    /// </summary>
    private float mdReloadTime;
    [Header("Laser Attack")]
    public GameObject laser; //attacco laser
    public float laserReloadTime; //ciclo dell'attacco laser
    public Transform roboEyeTransform; //transform dell'occhio robotico sulla parte gialla
    private Vector3 roboEye; //posizione vettoriale dell'occhio robotico
    [Header("AutoAim Eye Attack")]
    public GameObject autoAimEye; //attacco occhio mira automatica
    [Header("Eye Attack")]
    public GameObject eye; //attacco semplice
    [Header("Melee Attack")]
    public float superSpeed;
    /// <summary>
    /// Starts false and is flipped only by FourdAttack.
    /// </summary>
    private bool isMeleeAttack; //attacco melee attivo
    private Rigidbody2D rb;
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        mdReloadTime = startMDReloadTime;
        // The laser starts after laserReloadTime and repeats every laserReloadTime, apart from the
        // Attack loop.
        InvokeRepeating("FirstAttack", laserReloadTime, laserReloadTime);
        Invoke("Attack", 1f);
    }
    private void Update()
    {
        if (!isMeleeAttack)
        {
            // Velocity is proportional to the offset, not normalized: offset (2, 1) with speed 3
            // gives (6, 3), so the boss slows as it nears its target.
            Vector2 direction = new Vector2((StaticHolder.playerPosition.x) - transform.position.x, (StaticHolder.playerPosition.y + 4) - transform.position.y) * speed;
            rb.velocity = direction;
        }
        else
        {
            Vector2 direction = new Vector2((StaticHolder.playerPosition.x) - transform.position.x, (StaticHolder.playerPosition.y) - transform.position.y) * superSpeed;
            rb.velocity = direction;
        }

        healthLine.transform.localScale = new Vector3((gameObject.GetComponent<Enemy>().health * 0.002f), 0.2f, 0); //scala dela barra vita in base al danno subito

        // The cooldown resets only after hitting the player; if the overlap finds nothing or
        // another collider, the check runs again next frame.
        if (mdReloadTime <= 0)
        {
            Collider2D collider = Physics2D.OverlapCircle(transform.position, distance, layerMask);
            if (collider != null)
            {
                if (collider.gameObject.CompareTag("Player"))
                {
                    collider.gameObject.GetComponent<PlayerMove>().TakeDamage(meleeDamage);
                    mdReloadTime = startMDReloadTime;
                }
            }
        }
        else
        {
            mdReloadTime -= Time.deltaTime;
        }

        // Cached here for FirstAttack, so the laser spawns where the eye was at the last Update.
        roboEye = roboEyeTransform.position;
    }
    private void FirstAttack()
    {
        Instantiate(laser, roboEye, Quaternion.identity); //istanzia laser

    }
    private void SecondAttack()
    {

        Vector3 eyePos = new Vector3((transform.position.x - 4), (transform.position.y), 0f);
        Instantiate(autoAimEye, eyePos, Quaternion.identity); //istanzia occhio a mira automatica a sinistra
        Vector3 eyePos_2 = new Vector3((transform.position.x + 4), (transform.position.y), 0f);
        Instantiate(autoAimEye, eyePos_2, Quaternion.identity); //istanzia occhio a mira automatica a destra
    }
    /// <summary>
    /// Eight eyes in a ring: four 3 units away on the axes and four on the diagonals at (±2.5,
    /// ±2.5), about 3.5 units away.
    /// </summary>
    private void ThirdAttack()
    {
        Vector3 eyePos = new Vector3((transform.position.x - 3), (transform.position.y), 0f);
        Instantiate(eye, eyePos, Quaternion.identity);
        Vector3 eyePos_2 = new Vector3((transform.position.x + 3), (transform.position.y), 0f);
        Instantiate(eye, eyePos_2, Quaternion.identity);
        Vector3 eyePos_3 = new Vector3((transform.position.x), (transform.position.y - 3), 0f);
        Instantiate(eye, eyePos_3, Quaternion.identity);
        Vector3 eyePos_4 = new Vector3((transform.position.x), (transform.position.y + 3), 0f);
        Instantiate(eye, eyePos_4, Quaternion.identity);

        Vector3 eyePos_5 = new Vector3((transform.position.x + 2.5f), (transform.position.y - 2.5f), 0f);
        Instantiate(eye, eyePos_5, Quaternion.identity);
        Vector3 eyePos_6 = new Vector3((transform.position.x + 2.5f), (transform.position.y + 2.5f), 0f);
        Instantiate(eye, eyePos_6, Quaternion.identity);
        Vector3 eyePos_7 = new Vector3((transform.position.x - 2.5f), (transform.position.y - 2.5f), 0f);
        Instantiate(eye, eyePos_7, Quaternion.identity);
        Vector3 eyePos_8 = new Vector3((transform.position.x - 2.5f), (transform.position.y + 2.5f), 0f);
        Instantiate(eye, eyePos_8, Quaternion.identity);
    }
    private void FourdAttack()
    {
        if (isMeleeAttack)
        {
            isMeleeAttack = false;
        }
        else
        {
            isMeleeAttack = true;
        }
    }

    private void Attack()
    {
        //pattern d'attacco a ciclo
        Invoke("SecondAttack", 1f);
        Invoke("ThirdAttack", 3f);
        // FourdAttack at 4 s and 6 s turns melee mode on and then off, so each cycle ends with the
        // flag back where it started.
        Invoke("FourdAttack", 4);
        Invoke("ThirdAttack", 5);
        Invoke("FourdAttack", 6);
        Invoke("SecondAttack", 7);
        Invoke("ThirdAttack", 8);
        // Rescheduling at 8 s makes each cycle 8 seconds long, with the next SecondAttack 9 s
        // after the previous Attack.
        Invoke("Attack", 8f);
    }
}
