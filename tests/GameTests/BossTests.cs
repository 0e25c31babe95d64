/*
 * Tests that drive the two bosses and their shots frame by frame through Host, then check
 * positions, counts of live objects and player health at set frame counts. Projectile builds the
 * shot objects that the bosses and Hits use. Many shots are frozen into prefabs with Host.Prefab
 * and handed to a boss's fields. Each Host.Frames call adds to those before it, so a changed
 * timing in a behaviour moves every later assertion in the same test. Hits resets the host between
 * its two runs so nothing carries over.
 */
using System;
using UnityEngine;
using Xunit;

public class BossTests : World
{
    /// <summary>
    /// Names the object after the behaviour type, adds a body, then adds the behaviour and passes
    /// it to set for the caller's fields. The defaults x 0 and y 3 put the shot three units above
    /// the origin, where Hits places its targets.
    /// </summary>
    static GameObject Projectile<T>(Action<T> set, float x = 0, float y = 3) where T : MonoBehaviour, new()
    {
        GameObject shot = Make(typeof(T).Name, x, y);
        // Physics2D.Step adds gravity times gravityScale times dt to the velocity, so a scale of 0
        // leaves the shot moving only as its own script sets it.
        Add<Rigidbody2D>(shot).gravityScale = 0;
        set(Add<T>(shot));
        return shot;
    }

    [Fact]
    public void TheElectricBossFacesThePlayerShowsItsHealthAndCyclesItsAttacks()
    {
        PlayerMove player = Player(0, 0, 0);
        // The mask has only the player layer bit set, and Physics2D queries keep a collider only
        // where layerMask & (1 << layer) is non-zero.
        GameObject drop = Host.Prefab(Projectile<ElectricDrop>(d => { d.speed = 5; d.damage = 1; d.lifeTime = 2; d.destroyEffect = Effect(); d.layerMask = 1 << PlayerLayer; }));
        GameObject cloud = Host.Prefab(Projectile<LightningCloud>(c => { c.electricDrop = drop; c.startReloadTime = 0.1f; c.lifeTime = 10; }));
        GameObject bolt = Host.Prefab(Projectile<LightningElectricBoss>(b => { b.lifeTime = 10; b.destroyEffect = Effect(); }));
        // The boss starts at x 5, to the right of the player at the origin, and the flipX check
        // after the first frame depends on that side.
        Enemy boss = Enemy(5, 0, 250, "Boss");
        GameObject healthLine = Make("HealthLine");
        Add<ElectricBoss>(boss.gameObject, e => { e.attackTime = 0.5f; e.lightningBolt = bolt; e.lightningCloud = cloud; e.healthLine = healthLine; });
        Host.Frame();
        Assert.True(boss.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.5f, healthLine.transform.localScale.x, 3);

        // The checks below fall at cumulative frames 61, 81, 106 and 136, since each Frames call
        // continues from the last.
        Host.Frames(60);
        Assert.Equal(new Vector3(0, 3, 0), boss.transform.position);
        Host.Frames(20);
        Assert.Equal(new Vector3(0, 3, 0), Assert.Single(Host.FindAll<LightningCloud>()).transform.position);
        Host.Frames(25);
        var bolts = Host.FindAll<LightningElectricBoss>();
        // Only live bolts are counted, so three must exist at frame 106 and none may be gone yet;
        // the lifeTime of 10 set above keeps them alive.
        Assert.Equal(3, bolts.Count);
        Assert.Contains(bolts, b => b.transform.position == new Vector3(-7, 3, 0));
        Host.Frames(30);
        Assert.True(player.health < 100);
    }

    [Fact]
    public void MoltiOcchiFollowsAboveThePlayerFiresLasersAndEyesAndStrikesInMelee()
    {
        // The boss starts on top of the player, which the velocity check after one frame and the
        // melee hit at the end depend on.
        PlayerMove player = Player(0, 0, 0);
        Enemy boss = Enemy(0, 0, 500, "Boss");
        Add<MoltiOcchi>(boss.gameObject, m =>
        {
            m.speed = 1;
            m.healthLine = Make("HealthLine");
            m.meleeDamage = 15;
            m.distance = 1;
            m.layerMask = 1 << PlayerLayer;
            m.startMDReloadTime = 5;
            m.laser = Host.Prefab(Projectile<LaserMoltiOcchi>(l => l.lifeTime = 100));
            m.laserReloadTime = 0.5f;
            // Passing the boss transform makes this a child object one unit above the boss.
            m.roboEyeTransform = Make("Eye", 0, 1, boss.transform).transform;
            m.autoAimEye = Host.Prefab(Projectile<AimEyeMoltiOcchi>(a => a.lifeTime = 100));
            m.eye = Host.Prefab(Projectile<EyeMoltiOcchi>(e => e.lifeTime = 100));
            m.superSpeed = 3;
        });
        Host.Frame();
        Assert.Equal(new Vector2(0, 4), boss.GetComponent<Rigidbody2D>().velocity);

        // Counts are taken at cumulative frames 55, 105 and 205, and the lifeTime of 100 on each
        // shot keeps the earlier ones from vanishing before they are counted.
        Host.Frames(54);
        Assert.Equal(2, Host.FindAll<LaserMoltiOcchi>().Count);
        Host.Frames(50);
        Assert.Equal(2, Host.FindAll<AimEyeMoltiOcchi>().Count);
        Host.Frames(100);
        Assert.Equal(8, Host.FindAll<EyeMoltiOcchi>().Count);
        Assert.Equal(100, player.health);
        Host.Frames(100);
        // By frame 305 one melee hit has landed: 100 minus meleeDamage 15 gives 85, and health
        // still read 100 at frame 205.
        Assert.Equal(85, player.health);
    }

    [Fact]
    public void EveryBossShotHurtsThePlayerAndExplodesABox()
    {
        // Shift binds tighter than |, so this is both layer bits together, letting the same shot
        // hit either the player or a box.
        int mask = 1 << PlayerLayer | 1 << BoxLayer;
        Hits<ElectricDrop>(d => { d.speed = 5; d.damage = 3; d.lifeTime = 5; d.destroyEffect = Effect(); d.layerMask = mask; });
        Hits<LightningElectricBoss>(b => { b.speed = 5; b.damage = 3; b.lifeTime = 5; b.destroyEffect = Effect(); b.layerMask = mask; });
        Hits<LaserMoltiOcchi>(l => { l.speed = 5; l.damage = 3; l.lifeTime = 5; l.destroyEffect = Effect(); l.layerMask = mask; });
        Hits<EyeMoltiOcchi>(e => { e.speed = 5; e.damage = 3; e.lifeTime = 5; e.destroyEffect = Effect(); e.layerMask = mask; });
        // This shot gets aimStrength and distance where the others get a speed.
        Hits<AimEyeMoltiOcchi>(a => { a.aimStrength = 20; a.distance = 0.2f; a.damage = 3; a.lifeTime = 5; a.destroyEffect = Effect(); a.layerMask = mask; });
    }

    /// <summary>Fires the shot down from above at a player, then at a box, both at the origin.</summary>
    void Hits<T>(Action<T> set) where T : MonoBehaviour, new()
    {
        // Runs twice, first against a player and then against a box, both at the origin.
        foreach (bool atBox in new[] { false, true })
        {
            Host.Reset();
            // The field is static and set directly on StaticHolder, so it is set again here for
            // each run.
            StaticHolder.playerPosition = Vector3.zero;
            PlayerMove player = atBox ? null : Player(0, 0, 0);
            Box box = atBox ? Box(0, 0) : null;
            GameObject shot = Projectile(set);
            // Turning 180 degrees about z points the shot from y 3 down at the origin.
            shot.transform.rotation = Quaternion.Euler(0, 0, 180);
            Host.Frames(50);

            // The type name is the failure message, so a failing run shows which shot broke.
            Assert.True(shot == null, typeof(T).Name);
            // A player hit once by damage 3 drops from 100 to 97.
            Assert.True(atBox ? box == null : player.health == 97, typeof(T).Name);
        }
    }
}
