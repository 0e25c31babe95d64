/*
 * A throwable box that can be pulled along its own grapple and can blow up. Grapple sets direction
 * on release and then calls Grappling(), which raycasts, attaches the DistanceJoint2D and line to
 * the hit point and sets isGrappling. While isGrappling is set, Update reels the box in as
 * LeftShift is held and lets go on V or once within 0.5 units. Explosion(), which the Explosion
 * component calls for boxes in its blast, damages an enemy, spawns particles and destroys the box.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    [Header("Grappling")]
    public LineRenderer line;
    [HideInInspector]
    public DistanceJoint2D joint;
    public float grappleSpeed;
    public float distance;
    public LayerMask mask;
    public Vector2 direction;
    public bool isGrappling;

    [Header("Explosion")]
    public float damageDistance;
    public LayerMask layerMask;
    public int damage;
    public GameObject explosionParticles;

    private Rigidbody2D rb;
    private RaycastHit2D rayCast;

    /// <summary>
    /// The joint and line start disabled, so a box is free until Grappling() attaches it.
    /// </summary>
    private void Start()
    {
        joint = GetComponent<DistanceJoint2D>();
        joint.enabled = false;
        line.enabled = false;
        rb = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        
        if (isGrappling)
        {
            // Waking the body each frame keeps the physics engine from letting it sleep while the
            // rope pulls.
            rb.WakeUp();
            if (Input.GetKey(KeyCode.LeftShift) && StaticHolder.isPlaying)
            {
                if (rayCast.collider != null)
                {
                    // Distance is reset to the current gap to the stored hit before shrinking, so
                    // each held frame ends grappleSpeed * 0.01 closer, e.g. 0.06 units for a speed
                    // of 6.
                    joint.connectedAnchor = rayCast.point;
                    line.SetPosition(1, rayCast.point);
                    joint.distance = Vector2.Distance(transform.position, rayCast.point);
                }


                // Within 0.5 units the rope lets go and isGrappling is cleared.
                if (joint.distance > 0.5f)
                {
                    joint.distance -= grappleSpeed * 0.01f;
                }
                else
                {
                    joint.enabled = false;
                    line.enabled = false;
                    isGrappling = false;
                }
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                joint.enabled = false;
                line.enabled = false;
                isGrappling = false;
            }
            line.SetPosition(0, transform.position);
        }
        else
        {
            joint.enabled = false;
            line.enabled = false;
        }
    }

    public void Grappling()
    {
        rayCast = Physics2D.Raycast(transform.position, direction, distance, mask);
        if (rayCast.collider != null)
        {
            joint.enabled = true;
            joint.connectedAnchor = rayCast.point;
            joint.distance = Vector2.Distance(transform.position, rayCast.point);
            line.enabled = true;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, rayCast.point);
        }

        isGrappling = true;
    }
    
    public void Explosion()
    {
        // CircleCast returns only the first collider it meets, so at most one enemy is damaged,
        // and none if that first collider is not tagged Enemy.
        RaycastHit2D rayCast = Physics2D.CircleCast(transform.position, damageDistance, transform.up, damageDistance, layerMask);
        if(rayCast.collider != null)
        {
            if (rayCast.collider.CompareTag("Enemy"))
            {
                rayCast.collider.GetComponent<Enemy>().TakeDamage(damage, Vector3.zero);
            }
        }
        Instantiate(explosionParticles, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
