/*
 * Provides the base that every test class derives from. Its constructor calls Host.Reset() and
 * puts StaticHolder and the random seed back to fixed values. Its helpers build named objects and
 * components, prefabs, and ready-made actors: the player, enemies, boxes, shot prefabs and a
 * weapon. Because that state is static and shared between tests, the assembly attribute runs tests
 * one at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the small scenes the tests need on the engine stand-in, from an empty world each test.
/// </summary>
public abstract class World
{
    /// <summary>
    /// These are layer indices; masks are built by shifting. For example, 1 &lt;&lt; GroundLayer |
    /// 1 &lt;&lt; BoxLayer = 256 + 2048 = 2304.
    /// </summary>
    public const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, BoxLayer = 11;

    /// <summary>
    /// xUnit creates a new instance for each test, so this runs before every test. The fixed seed
    /// makes any UnityEngine.Random draws repeat from run to run.
    /// </summary>
    protected World()
    {
        Host.Reset();
        UnityEngine.Random.InitState(1);
        StaticHolder.gold = 0;
        StaticHolder.isPlaying = true;
        StaticHolder.playerPosition = Vector3.zero;
        StaticHolder.worldSizeX = StaticHolder.worldSizeY = 0;
    }

    protected static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        // The parent is set first so that x and y are taken relative to it. With a null parent
        // they are world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    protected static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new()
    {
        T c = go.AddComponent<T>();
        // The setter runs after AddComponent, on the component just added.
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Passes a bare named object to Host.Prefab for use as a spawn effect. Tests count its clones
    /// by the name plus "(Clone)".
    /// </summary>
    protected static GameObject Effect(string name = "Effect") => Host.Prefab(Make(name));

    protected static GameObject Solid(GameObject go, int layer, string tag, bool trigger = false, float width = 1, float height = 1)
    {
        go.layer = layer;
        go.tag = tag;
        // The collider is solid unless trigger is set. Its box is width by height, centred on the
        // object.
        Add<BoxCollider2D>(go, c => { c.isTrigger = trigger; c.size = new Vector2(width, height); });
        return go;
    }

    protected static GameObject Ground(float x, float y, float width, float height)
        => Solid(Make("Ground", x, y), GroundLayer, "Ground", false, width, height);

    protected static Camera MainCamera()
    {
        GameObject camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return Add<Camera>(camera);
    }

    /// <summary>Puts the cursor on a world point, for the camera of MainCamera().</summary>
    protected static void Cursor(float x, float y) => Host.MoveMouse(960 + x * 108, 540 + y * 108);

    /// <summary>
    /// Holds the key for one frame, then calls Hold() with no key and runs one more frame.
    /// </summary>
    protected static void Press(KeyCode key)
    {
        Host.Hold(key);
        Host.Frame();
        Host.Hold();
        Host.Frame();
    }

    protected static PlayerMove Player(float x, float y, float gravity = 1)
    {
        GameObject body = Solid(Make("Player", x, y), PlayerLayer, "Player");
        Add<Rigidbody2D>(body).gravityScale = gravity;
        Add<LineRenderer>(body);
        Add<DistanceJoint2D>(body);
        GameObject sprite = Make("Sprite", 0, 0, body.transform);
        Add<SpriteRenderer>(sprite);
        Add<Animator>(sprite);
        Add<PlayerAnimations>(sprite);
        // The grapple's mask takes ground and boxes only. Passing gravity 0 keeps the player in
        // place for tests that need it at a fixed spot.
        Add<Grapple>(body, g => { g.line = body.GetComponent<LineRenderer>(); g.distance = 8; g.mask = 1 << GroundLayer | 1 << BoxLayer; });
        return Add<PlayerMove>(body, p =>
        {
            p.speed = 5;
            p.maxHealth = 100;
            p.healthSystem = Add<Slider>(Make("HealthBar"));
            p.jumpForce = 7;
            // The feet point sits on the bottom edge of the 1 by 1 collider, 0.5 below its centre.
            p.feetPos = Make("Feet", 0, -0.5f, body.transform).transform;
            p.checkRadius = 0.1f;
            p.whatIsGround = 1 << GroundLayer;
            p.playerDeathEffect = Effect();
        });
    }

    protected static Enemy Enemy(float x, float y, int health, string tag = "Enemy")
    {
        // The tag also names the object, so an enemy built with tag "Boss" is named Boss. With an
        // empty reward array a kill drops nothing unless a test fills reward.
        GameObject body = Solid(Make(tag, x, y), EnemyLayer, tag);
        Add<Rigidbody2D>(body).gravityScale = 0;
        Add<SpriteRenderer>(body);
        Add<EnemyType>(body);
        return Add<Enemy>(body, e => { e.health = health; e.deathEffect = Effect("Hit"); e.reward = new GameObject[0]; });
    }

    protected static Box Box(float x, float y)
    {
        GameObject body = Solid(Make("Box", x, y), BoxLayer, "Box");
        Add<Rigidbody2D>(body).gravityScale = 0;
        Add<DistanceJoint2D>(body);
        return Add<Box>(body, b => { b.line = Add<LineRenderer>(body); b.distance = 10; b.mask = 1 << GroundLayer; b.explosionParticles = Effect(); });
    }

    /// <summary>An enchant prefab that flies at speed along its up axis and hits ground, enemies
    /// and boxes.</summary>
    protected static GameObject Shot(string name = "Fireball", int damage = 10)
    {
        // The default damage of 10 is why most tests expect 10 per hit. The layer mask omits
        // PlayerLayer, so the player is hit only where a test adds that layer.
        GameObject shot = Make(name);
        Add<SpriteRenderer>(shot).sprite = new Sprite();
        Add<Rigidbody2D>(shot).gravityScale = 0;
        Add<EnchantEffect>(shot);
        Add<Enchant>(shot, e =>
        {
            e.speed = 15;
            e.reloadTime = 0.3f;
            e.lifeTime = 2;
            e.distance = 0.3f;
            e.damage = damage;
            e.layerMask = 1 << GroundLayer | 1 << EnemyLayer | 1 << BoxLayer;
            e.destroyEffect = Effect();
        });
        return Host.Prefab(shot);
    }

    /// <summary>Fires a shot prefab from a point; angle -90 flies right.</summary>
    protected static Enchant Fire(GameObject prefab, float x, float y, float angle = -90)
        => UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.Euler(0, 0, angle)).GetComponent<Enchant>();

    protected static Weapon Weapon(Transform holder, GameObject enchant)
    {
        // With a null holder the weapon stands alone at the origin. The given enchant becomes both
        // the only list entry and the selection.
        Weapon weapon = Add<Weapon>(Make("Weapon", 0, 0, holder));
        weapon.enchant.Add(enchant);
        weapon.selectedEnchant = enchant;
        return weapon;
    }
}
