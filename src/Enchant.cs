/*
 * Moves a fired projectile in a straight line, looks for one collider near or ahead of it on each
 * physics step, and applies hits to enemies, bosses, boxes and the player. Start sets a random
 * spread and the launch velocity; FixedUpdate probes with a circle or a ray, hands the result to
 * Damage, then counts down the hit delay and lifetime and spawns trail particles. Damage reads
 * flags from the EnchantEffect on the same object: piercing decides whether a hit ends the
 * projectile, and the trigger flag makes it spawn the child prefabs listed there, turned away from
 * the surface it struck. switchTriggerUpgrades then applies this projectile's stored upgrade list
 * to each child.
 */
using UnityEngine;

public class Enchant : MonoBehaviour
{
    public float speed;
    public float reloadTime;
    /// <summary>
    /// Seconds left before the projectile removes itself with destroyEffect, counted down in
    /// FixedUpdate.
    /// </summary>
    public float lifeTime;
    /// <summary>
    /// Radius of the overlap circle, or length of the ray when isRayCastDamage is set.
    /// </summary>
    public float distance;
    public bool isRayCastDamage;
    /// <summary>
    /// Largest random deviation in degrees on either side of the spawn rotation; for example 5
    /// gives an angle anywhere from -5 to 5.
    /// </summary>
    public float spreadRange;
    public float hitback;
    /// <summary>
    /// Seconds after spawn during which hits are ignored; zero selects the branch in Damage that
    /// has no delay check.
    /// </summary>
    public float startHitDelay;
    public int damage;
    public LayerMask layerMask;
    public GameObject destroyEffect;
    public GameObject particles;
    /// <summary>
    /// Counts down from startHitDelay and is never reset, so the delay applies only once, right
    /// after spawn.
    /// </summary>
    private float hitDelay;
    /// <summary>
    /// Position at the end of the previous physics step; Damage casts the split rays from here, the
    /// spot the projectile held before it reached the collider.
    /// </summary>
    private Vector2 prevPosition;
    private Rigidbody2D rb;
    /// <summary>
    /// Sibling EnchantEffect; Damage reads its flags on every hit, so it must be present.
    /// </summary>
    private EnchantEffect effects;
    // The collider of the last split, so an overlap that lasts several steps splits once.
    private Collider2D splitCollider;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        effects = GetComponent<EnchantEffect>();
        // The spread is added to the body's current rotation, and the velocity then follows the
        // new local up direction.
        float angle = Random.Range(-spreadRange, spreadRange);
        transform.rotation = Quaternion.Euler(0, 0, rb.rotation + angle);
        rb.velocity = transform.up * speed;
        hitDelay = startHitDelay;
    }
    void FixedUpdate()
    {
        if (!isRayCastDamage)
        {
            Collider2D collider = Physics2D.OverlapCircle(transform.position, distance, layerMask);
            Damage(collider);
        }
        else
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, distance, layerMask);
            Damage(hit.collider);
        }
        if (hitDelay > 0)
        {
            // Time.deltaTime read inside FixedUpdate returns the fixed step length, so these
            // timers count simulated seconds.
            hitDelay -= Time.deltaTime;
        }
        if (lifeTime <= 0)
        {
            // Destroy is deferred to the end of the frame, so the rest of this step, particle
            // spawning and the position record included, still runs.
            Instantiate(destroyEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        else
        {
            lifeTime -= Time.deltaTime;
        }
        if (particles != null)
        {
            // One particle object is spawned per physics step at the current position and
            // rotation.
            Instantiate(particles, transform.position, transform.rotation);
        }
        // Recorded last so that during the next step's Damage call it still holds the position
        // from before that step's move.
        prevPosition = new Vector2(transform.position.x, transform.position.y);
    }
    /// <summary>
    /// Applies a hit to the collider found this step; null means nothing was found. Each tag is
    /// tested separately, and with piercing set the projectile survives and hits the same target
    /// again on every step the overlap lasts.
    /// </summary>
    void Damage(Collider2D other)
    {
        if (other != null)
        {
            // A nonzero start delay routes hits through the hitDelay check; until it runs out this
            // whole block, splitting included, is skipped.
            if (startHitDelay != 0)
            {
                if (hitDelay <= 0)
                {
                    if (other.gameObject.CompareTag("Enemy"))
                    {
                        // Vector3.zero tells Enemy.TakeDamage to place its effect on the enemy
                        // itself; bosses get the projectile's position instead.
                        other.gameObject.GetComponent<Enemy>().TakeDamage(damage, Vector3.zero);
                        if (!effects.isPiercing)
                        {
                            Instantiate(destroyEffect, transform.position, Quaternion.identity);
                        }
                        if (!effects.isPiercing)
                        {
                            Destroy(gameObject);
                        }
                    }
                    if (other.gameObject.CompareTag("Boss"))
                    {
                        other.gameObject.GetComponent<Enemy>().TakeDamage(damage, transform.position);
                        if (!effects.isPiercing)
                        {
                            Instantiate(destroyEffect, transform.position, Quaternion.identity);
                        }
                        if (!effects.isPiercing)
                        {
                            Destroy(gameObject);
                        }
                    }
                    if (other.gameObject.CompareTag("Box"))
                    {
                        other.gameObject.GetComponent<Box>().Explosion();
                        if (!effects.isPiercing)
                        {
                            Instantiate(destroyEffect, transform.position, Quaternion.identity);
                        }
                        if (!effects.isPiercing)
                        {
                            Destroy(gameObject);
                        }
                    }
                    if (other.gameObject.CompareTag("Player"))
                    {
                        other.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
                        if (!effects.isPiercing)
                        {
                            Instantiate(destroyEffect, transform.position, Quaternion.identity);
                        }
                        if (!effects.isPiercing)
                        {
                            Destroy(gameObject);
                        }
                    }
                    // Ground ends the projectile even when it is piercing.
                    if (other.gameObject.CompareTag("Ground"))
                    {
                        Instantiate(destroyEffect, transform.position, Quaternion.identity);
                        Destroy(gameObject);
                    }
                    // Splits once per distinct collider. Because Destroy above is deferred, a
                    // projectile that has just been destroyed by this hit still splits in the same
                    // call.
                    if (effects.isTrigger && other != splitCollider)
                    {
                        splitCollider = other;
                        // Default push-back direction: from the previous position toward the
                        // nearest point on the struck collider.
                        Vector2 direction = (other.ClosestPoint(transform.position) - prevPosition).normalized;
                        // Four axis rays of length 1 from the previous position look for a nearby
                        // surface whose side gives a cleaner direction.
                        RaycastHit2D toRight = Physics2D.Raycast(prevPosition, Vector2.right, 1, layerMask);
                        RaycastHit2D toLeft = Physics2D.Raycast(prevPosition, Vector2.left, 1, layerMask);
                        RaycastHit2D toUp = Physics2D.Raycast(prevPosition, Vector2.up, 1, layerMask);
                        RaycastHit2D toDown = Physics2D.Raycast(prevPosition, Vector2.down, 1, layerMask);
                        // A ray that misses reports distance 0, which is replaced with 10 so it
                        // never wins the minimum; this local distance hides the field of the same
                        // name. For example, hits at 0.3 to the right and 0.6 below give 0.3.
                        float distance = Mathf.Min((toRight.distance != 0 ? toRight.distance : 10),
                                (toLeft.distance != 0 ? toLeft.distance : 10),
                                (toUp.distance != 0 ? toUp.distance : 10),
                                (toDown.distance != 0 ? toDown.distance : 10));
                        // Any axis whose hit equals the minimum replaces the default direction;
                        // the checks run right, left, up, down, so on a tie the later axis wins.
                        if (toRight.collider != null && toRight.distance == distance)
                        {
                            direction = new Vector2(1, 0);
                        }
                        if (toLeft.collider != null && toLeft.distance == distance)
                        {
                            direction = new Vector2(-1, 0);
                        }
                        if (toUp.collider != null && toUp.distance == distance)
                        {
                            direction = new Vector2(0, 1);
                        }
                        if (toDown.collider != null && toDown.distance == distance)
                        {
                            direction = new Vector2(0, -1);
                        }
                        // Subtracting twice the surface direction turns the motion away from it.
                        // Moving (1,0) into a wall on the right gives (1,0)-(2,0) = (-1,0); moving
                        // (0.71,-0.71) onto a floor below gives (0.71,1.29), up and forward.
                        Vector2 rocketDirection = rb.velocity.normalized - direction * 2;
                        for (int i = 0; i < effects.triggerObject.Count; i++)
                        {
                            // Atan2 gives the heading in degrees; 90 is subtracted because the
                            // child moves along its local up once its own Start runs.
                            GameObject enchant = Instantiate(effects.triggerObject[i], transform.position, Quaternion.Euler(0, 0, Mathf.Atan2(rocketDirection.y, rocketDirection.x) * Mathf.Rad2Deg - 90f));
                            // Only flags that are true here are copied, so a child prefab's own
                            // true flags are never cleared.
                            if (effects.chaoticWayEffect)
                            {
                                enchant.GetComponent<EnchantEffect>().chaoticWayEffect = effects.chaoticWayEffect;

                            }
                            if (effects.autoAim)
                            {
                                enchant.GetComponent<EnchantEffect>().autoAim = effects.autoAim;
                            }
                            if (effects.cursorAim)
                            {
                                enchant.GetComponent<EnchantEffect>().cursorAim = effects.cursorAim;
                            }
                            if (effects.acceleration)
                            {
                                enchant.GetComponent<EnchantEffect>().acceleration = effects.acceleration;
                            }
                            if (effects.boomerang)
                            {
                                enchant.GetComponent<EnchantEffect>().boomerang = effects.boomerang;
                            }
                            if (effects.isPiercing)
                            {
                                enchant.GetComponent<EnchantEffect>().isPiercing = effects.isPiercing;
                            }
                            // The child's Start has not run yet, so speed and lifetime raised here
                            // still take effect when it launches.
                            if (effects.triggerUpgradeList.Count > 0)
                            {
                                switchTriggerUpgrades(enchant.GetComponent<Enchant>(), enchant.GetComponent<EnchantEffect>());
                            }
                        }
                    }
                }
            }
            else if (startHitDelay == 0)
            {
                // Same handling without the delay, except that the destroy effect for the four
                // damage tags is spawned once, after all tag checks.
                if (other.gameObject.CompareTag("Enemy"))
                {
                    other.gameObject.GetComponent<Enemy>().TakeDamage(damage, Vector3.zero);
                    if (!effects.isPiercing)
                    {
                        Destroy(gameObject);
                    }
                }
                if (other.gameObject.CompareTag("Boss"))
                {
                    other.gameObject.GetComponent<Enemy>().TakeDamage(damage, transform.position);
                    if (!effects.isPiercing)
                    {
                        Destroy(gameObject);
                    }
                }
                if (other.gameObject.CompareTag("Box"))
                {
                    other.gameObject.GetComponent<Box>().Explosion();
                    if (!effects.isPiercing)
                    {
                        Destroy(gameObject);
                    }
                }
                if (other.gameObject.CompareTag("Player"))
                {
                    other.gameObject.GetComponent<PlayerMove>().TakeDamage(damage);
                    if (!effects.isPiercing)
                    {
                        Destroy(gameObject);
                    }
                }
                if (other.gameObject.CompareTag("Ground"))
                {
                    Instantiate(destroyEffect, transform.position, Quaternion.identity);
                    Destroy(gameObject);
                }
                // One destroy effect for any of the four damage tags when not piercing; Ground has
                // already spawned its own above.
                if (!effects.isPiercing && (other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag("Boss") ||
                        other.gameObject.CompareTag("Box") || other.gameObject.CompareTag("Player")))
                {
                    Instantiate(destroyEffect, transform.position, Quaternion.identity);
                }
                // The split here matches the delayed branch above, with the same axis-ray
                // direction and the same flag copying.
                if (effects.isTrigger && other != splitCollider)
                {
                    splitCollider = other;
                    Vector2 direction = (other.ClosestPoint(transform.position) - prevPosition).normalized;
                    RaycastHit2D toRight = Physics2D.Raycast(prevPosition, Vector2.right, 1, layerMask);
                    RaycastHit2D toLeft = Physics2D.Raycast(prevPosition, Vector2.left, 1, layerMask);
                    RaycastHit2D toUp = Physics2D.Raycast(prevPosition, Vector2.up, 1, layerMask);
                    RaycastHit2D toDown = Physics2D.Raycast(prevPosition, Vector2.down, 1, layerMask);
                    float distance = Mathf.Min((toRight.distance != 0 ? toRight.distance : 10),
                            (toLeft.distance != 0 ? toLeft.distance : 10),
                            (toUp.distance != 0 ? toUp.distance : 10),
                            (toDown.distance != 0 ? toDown.distance : 10));
                    if (toRight.collider != null && toRight.distance == distance)
                    {
                        direction = new Vector2(1, 0);
                    }
                    if (toLeft.collider != null && toLeft.distance == distance)
                    {
                        direction = new Vector2(-1, 0);
                    }
                    if (toUp.collider != null && toUp.distance == distance)
                    {
                        direction = new Vector2(0, 1);
                    }
                    if (toDown.collider != null && toDown.distance == distance)
                    {
                        direction = new Vector2(0, -1);
                    }
                    Vector2 rocketDirection = rb.velocity.normalized - direction * 2;
                    for (int i = 0; i < effects.triggerObject.Count; i++)
                    {
                        GameObject enchant = Instantiate(effects.triggerObject[i], transform.position, Quaternion.Euler(0, 0, Mathf.Atan2(rocketDirection.y, rocketDirection.x) * Mathf.Rad2Deg - 90f));
                        if (effects.chaoticWayEffect)
                        {
                            enchant.GetComponent<EnchantEffect>().chaoticWayEffect = effects.chaoticWayEffect;

                        }
                        if (effects.autoAim)
                        {
                            enchant.GetComponent<EnchantEffect>().autoAim = effects.autoAim;
                        }
                        if (effects.cursorAim)
                        {
                            enchant.GetComponent<EnchantEffect>().cursorAim = effects.cursorAim;
                        }
                        if (effects.acceleration)
                        {
                            enchant.GetComponent<EnchantEffect>().acceleration = effects.acceleration;
                        }
                        if (effects.boomerang)
                        {
                            enchant.GetComponent<EnchantEffect>().boomerang = effects.boomerang;
                        }
                        if (effects.isPiercing)
                        {
                            enchant.GetComponent<EnchantEffect>().isPiercing = effects.isPiercing;
                        }
                        if (effects.triggerUpgradeList.Count > 0)
                        {
                            switchTriggerUpgrades(enchant.GetComponent<Enchant>(), enchant.GetComponent<EnchantEffect>());
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Adds each stored upgrade of this projectile to a freshly spawned child's Enchant and
    /// EnchantEffect. Types match as exact, case-sensitive strings, and unknown types are ignored.
    /// Values add to the child prefab's own values, so several upgrades of one type stack.
    /// </summary>
    void switchTriggerUpgrades(Enchant eC, EnchantEffect eFC)
    {
        for (int i = 0; i < effects.triggerUpgradeList.Count; i++)
        {
            switch (effects.triggerUpgradeList[i].upgradeType)
            {
                case "Speed":
                    eC.speed += effects.triggerUpgradeList[i].value;
                    break;
                case "Damage":
                    // Convert.ToInt32 rounds to the nearest whole number, halves going to the even
                    // one: 2.5 adds 2, 3.5 adds 4.
                    eC.damage += System.Convert.ToInt32(effects.triggerUpgradeList[i].value);
                    break;
                case "LifeTime":
                    eC.lifeTime += effects.triggerUpgradeList[i].value;
                    break;
                case "ChaoticWay":
                    eFC.chaoticWayEffect = true;
                    // Subtracting narrows the random kick range: a range of 5 with value 2 becomes
                    // 3.
                    eFC.chaoticRange -= effects.triggerUpgradeList[i].value;
                    eC.damage += 15;
                    break;
                case "AutoAim":
                    eFC.autoAim = true;
                    eFC.aimStrength += effects.triggerUpgradeList[i].value;
                    break;
                case "CursorAim":
                    eFC.cursorAim = true;
                    eFC.cursorAimStrength += effects.triggerUpgradeList[i].value;
                    break;
                case "Acceleration":
                    eFC.acceleration = true;
                    eFC.accelerationValue += effects.triggerUpgradeList[i].value;
                    break;
                case "Boomerang":
                    eFC.boomerang = true;
                    eFC.boomerangStrength += effects.triggerUpgradeList[i].value;
                    break;
                case "Trigger":
                    eFC.isTrigger = true;
                    // Adds the upgrade's prefab to the child's own split list, so that child can
                    // split again on a later hit.
                    eFC.triggerObject.Add(effects.triggerUpgradeList[i].triggerObject);
                    break;
                case "Piercing":
                    eFC.isPiercing = true;
                    break;
            }
        }
    }
}
