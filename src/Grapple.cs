/*
 * The player's right-mouse grapple. Pressing casts a ray toward the cursor and, on a hit, attaches
 * the joint and line there and turns the player to face the anchor. Holding reels in by shortening
 * the joint each frame until the player is within 0.5 units, and releasing detaches. If a Box was
 * hit, the rope follows the box while held, and on release the box is aimed at the cursor and its
 * own Grappling() runs.
 */
using UnityEngine;

public class Grapple : MonoBehaviour
{
    public LineRenderer line;
    [HideInInspector]
    public DistanceJoint2D joint;
    public float grappleSpeed = 6f;

    private Vector3 target;
    public RaycastHit2D rayCast;

    public float distance;
    public LayerMask mask;

    private GameObject box;
    private PlayerMove move;

    private void Start()
    {
        joint = GetComponent<DistanceJoint2D>();
        joint.enabled = false;
        line.enabled = false;
        move = GetComponent<PlayerMove>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(1) && StaticHolder.isPlaying)
        {
            target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint keeps the camera's z, so it is cleared to get a flat direction.
            target.z = 0;
            // The direction need not be normalized, since distance caps the ray length.
            rayCast = Physics2D.Raycast(transform.position, target - transform.position, distance, mask);
            if (rayCast.collider != null)
            {
                joint.enabled = true;
                joint.connectedAnchor = rayCast.point;
                joint.distance = Vector2.Distance(transform.position, rayCast.point);
                line.enabled = true;
                line.SetPosition(0, transform.position);
                line.SetPosition(1, rayCast.point);
                // The player flips only when the anchor lies on the side it is not facing.
                if (move.transform.position.x < rayCast.point.x && move.facingRight == false)
                {
                    move.Flip();
                }
                if (move.transform.position.x > rayCast.point.x && move.facingRight == true)
                {
                    move.Flip();
                }
                if (rayCast.collider.gameObject.CompareTag("Box"))
                {
                    box = rayCast.collider.gameObject;
                }
            }
        }

        if (Input.GetMouseButton(1) && StaticHolder.isPlaying)
        {
            line.SetPosition(0, transform.position);
            if (rayCast.collider != null)
            {
                joint.connectedAnchor = rayCast.point;
                line.SetPosition(1, rayCast.point);
                // Each held frame resets distance to the current gap and then subtracts
                // grappleSpeed * 0.01, so a speed of 6 reels in 0.06 units per frame, whatever the
                // frame rate.
                joint.distance = Vector2.Distance(transform.position, rayCast.point);
                if (rayCast.collider.gameObject.CompareTag("Box"))
                {
                    // For a box, its current position replaces the original hit point, so the
                    // anchor moves with the box.
                    joint.connectedAnchor = box.transform.position;
                    line.SetPosition(1, box.transform.position);
                    joint.distance = Vector2.Distance(transform.position, box.transform.position);
                }
                if (joint.distance > 0.5f)
                {
                    joint.distance -= grappleSpeed * 0.01f;
                }
                else
                {
                    joint.enabled = false;
                    line.enabled = false;
                }
            }
        }
        if (Input.GetMouseButtonUp(1))
        {
            joint.enabled = false;
            line.enabled = false;
            if (box != null && StaticHolder.isPlaying)
            {
                target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The box's direction runs from the box to the cursor and is not normalized.
                box.GetComponent<Box>().direction = target - box.transform.position;
                box.GetComponent<Box>().Grappling();
            }
            // A release while paused drops the box unthrown.
            box = null;
        }
    }
}
