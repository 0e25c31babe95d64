/*
 * Steers a projectile each frame by changing its Rigidbody2D velocity according to its flags,
 * which come from the prefab or are copied over by Enchant when a parent splits. Start applies the
 * one-time effects: the chaotic damage bonus and the fixed acceleration direction toward the
 * cursor. Update then runs every enabled behaviour in a fixed order, so each later one acts on the
 * velocity the earlier ones left. GetClosestObject supplies auto-aim with the nearest collider in
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnchantEffect : MonoBehaviour
{
    public bool dynamicRotation;
    public bool freezeRotation;
    public bool chaoticWayEffect;
    public bool autoAim;
    public bool cursorAim;
    public bool acceleration;
    public bool rotating;
    public bool boomerang;
    public bool isTrigger;
    public bool isPiercing;
    [Header("ChaoticWay")]
    public float chaoticRange;
    [Header("AutoAim")]
    public float aimStrength;
    public float aimDistance;
    public LayerMask aimLayerMask;
    [Header("CursorAim")]
    public float cursorAimStrength;
    [Header("Acceleration")]
    public float accelerationValue;
    private Vector3 accelerationTarget;
    private Vector2 accelerationDirection;
    [Header("Rotating")]
    public float rotatingSpeed;
    [Header("Boomerang")]
    public float boomerangStrength;
    /// <summary>
    /// Prefabs that Enchant spawns when this projectile splits; triggerUpgradeList below holds the
    /// upgrades applied to each of them.
    /// </summary>
    [Header("Trigger")]
    public List<GameObject> triggerObject = new List<GameObject>();
    public List<EnchantUpgrade.Upgrade> triggerUpgradeList = new List<EnchantUpgrade.Upgrade>();
    private Rigidbody2D rb;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (chaoticWayEffect)
        {
            // Enchant is read here, so both components must sit on the same object.
            gameObject.GetComponent<Enchant>().damage += 15;
        }
        if (acceleration)
        {
            accelerationTarget = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            accelerationTarget.z = 0;
            // Fixed at spawn toward the cursor. Update scales it by each frame's deltaTime, so the
            // push is accelerationValue per second whatever the frame rate.
            accelerationDirection = (accelerationTarget - transform.position).normalized * accelerationValue;
        }
    }
    void Update()
    {
        if (dynamicRotation)
        {
            float angle = Mathf.Atan2(rb.velocity.y, rb.velocity.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle - 90f);
        }
        // Checked after dynamic rotation, so it wins when both are set.
        if (freezeRotation)
        {
            transform.rotation = Quaternion.identity;
        }
        if (chaoticWayEffect)
        {
            // Random kick of up to chaoticRange per second on each axis, scaled by the frame time.
            rb.velocity += new Vector2(Random.Range(-chaoticRange, chaoticRange), Random.Range(-chaoticRange, chaoticRange)) * Time.deltaTime;
        }
        // Steers only when the nearest collider in range is tagged Enemy, so a nearer non-enemy
        // blocks aiming even with an enemy further off. Each call runs a new overlap query.
        if (autoAim && GetClosestObject() != null && GetClosestObject().CompareTag("Enemy"))
        {
            Vector2 direction = (GetClosestObject().position - transform.position).normalized * aimStrength;
            rb.velocity += direction * Time.deltaTime;
            // Renormalising holds the speed at Enchant.speed, so auto-aim only bends the path.
            rb.velocity = rb.velocity.normalized * GetComponent<Enchant>().speed;
        }
        if (cursorAim)
        {
            Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            target.z = 0;
            Vector2 direction = (target - transform.position).normalized * cursorAimStrength * Time.deltaTime;
            // The result is not renormalised, so the cursor pull can change speed as well as
            // direction.
            rb.velocity += direction;
        }
        if (acceleration)
        {
            rb.velocity += accelerationDirection * Time.deltaTime;
        }
        if (rotating)
        {
            // Spin direction follows horizontal motion; with zero x velocity, rotation and flip
            // stay as they were.
            if (rb.velocity.x > 0)
            {
                rb.rotation -= rotatingSpeed * Time.deltaTime;
                gameObject.GetComponent<SpriteRenderer>().flipX = false;
            }
            else if (rb.velocity.x < 0)
            {
                rb.rotation += rotatingSpeed * Time.deltaTime;
                gameObject.GetComponent<SpriteRenderer>().flipX = true;
            }
        }
        if (boomerang)
        {
            Vector3 playerPos = StaticHolder.playerPosition;
            playerPos.z = 0;
            // Pull of boomerangStrength per second toward StaticHolder.playerPosition, flattened
            // to z 0.
            Vector2 directionToPlayer = (playerPos - transform.position).normalized * boomerangStrength * Time.deltaTime;
            rb.velocity += directionToPlayer;
            if (rb.velocity.x > 0)
            {
                rb.rotation -= rotatingSpeed * Time.deltaTime;
            }
            else if (rb.velocity.x < 0)
            {
                rb.rotation += rotatingSpeed * Time.deltaTime;
            }
        }
    }
    /// <summary>
    /// Returns the transform of the nearest collider within aimDistance on aimLayerMask, skipping
    /// this object, or null when none is found. Distance is measured to each collider's transform
    /// position, and on equal distances the first one found is kept.
    /// </summary>
    private Transform GetClosestObject()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, aimDistance, aimLayerMask);
        Transform closest = null;
        float closestDistance = float.PositiveInfinity;
        foreach (Collider2D collider in colliders)
        {
            if (collider.transform == transform)
            {
                continue;
            }
            float currentDistance = Vector2.Distance(transform.position, collider.transform.position);
            if (currentDistance < closestDistance)
            {
                closestDistance = currentDistance;
                closest = collider.transform;
            }
        }
        return closest;
    }
}
