/*
 * Two movement routines for an enemy body, both driven by Enemy.speed. Patrol walks back and forth
 * within patrolRadius of the x the enemy started at and jumps every jumpTime seconds while
 * grounded. Chase heads toward the player position kept in StaticHolder and jumps when the player
 * is more than 2 units higher. The jump timer in Patrol drops by Time.deltaTime on each call, so
 * it counts real seconds only when Patrol is called once per frame.
 */
using UnityEngine;

public class EnemyType : MonoBehaviour
{
    public bool isWarrior;
    public bool isTurret;

    [Header("Warrior")]
    public LayerMask warriorLayerMask;
    public float patrolRadius;
    public float chaseRadius;
    public float jumpForce;
    public Transform feetPos;
    public float feetRadius;
    public float jumpTime;
    public LayerMask whatIsGround;

    private bool isGrounded;
    private float startJumpTime;
    private Vector3 dir;
    private bool isRight = true;
    private float startX;

    [Header("Turret")]
    public LayerMask turretLayerMask;
    public GameObject bullet;
    public GameObject muzzle;
    public Transform point;
    public float checkRadius;
    public float reloadTime;
    public float startReloadTime;
    public float offset;

    private Enemy enemy;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        enemy = GetComponent<Enemy>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        // The centre is taken in Awake, before any movement, so the patrol stays around the spawn
        // x.
        startX = transform.position.x;
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startJumpTime = jumpTime;
    }

    public void Patrol()
    {
        // A turn happens only after crossing a bound and while heading that way, e.g. startX 0 and
        // radius 3 turns left past x = 3 and right below x = -3.
        if(transform.position.x > startX + patrolRadius && isRight)
        {
            isRight = false;
        }
        if (transform.position.x < startX - patrolRadius && !isRight)
        {
            isRight = true;
        }

        if (isRight)
        {
            dir = new Vector2(1, 0);
            spriteRenderer.flipX = false;
        }
        else
        {
            dir = new Vector2(-1, 0);
            spriteRenderer.flipX = true;
        }
        
        // dir is a unit vector, so the x velocity is exactly ±enemy.speed, and y is kept so
        // gravity still acts.
        dir = dir.normalized * enemy.speed;
        rb.velocity = new Vector2(dir.x, rb.velocity.y);

        isGrounded = Physics2D.OverlapCircle(feetPos.position, feetRadius, whatIsGround);
        if (jumpTime <= 0 && isGrounded)
        {
            // The jump replaces the whole velocity, so horizontal speed is zero for that frame.
            rb.velocity = Vector2.up * jumpForce;
            jumpTime = startJumpTime;
        }
        else
        {
            jumpTime -= Time.deltaTime;
        }
    }

    public void Chase()
    {
        // When the x positions are equal, neither branch runs and dir keeps its last value.
        if(StaticHolder.playerPosition.x > transform.position.x)
        {
            dir = new Vector2(1, 0);
            spriteRenderer.flipX = false;
            isRight = true;
        }
        if(StaticHolder.playerPosition.x < transform.position.x)
        {
            dir = new Vector2(-1, 0);
            spriteRenderer.flipX = true;
            isRight = false;
        }

        dir = dir.normalized * enemy.speed;
        rb.velocity = new Vector2(dir.x, rb.velocity.y);

        isGrounded = Physics2D.OverlapCircle(feetPos.position, feetRadius, whatIsGround);
        // There is no timer here: a grounded enemy jumps whenever the player is more than 2 units
        // above.
        if (StaticHolder.playerPosition.y - transform.position.y > 2 && isGrounded)
        {
            rb.velocity = Vector2.up * jumpForce;
        }
    }
}
