/*
 * Exercises the non-shot game pieces in small scenes built from World. These include fading lights
 * left by particle effects, gold and heart pickups, enchant and upgrade pickups, and buying at a
 * shop with E. Also covered are enemy stun and rewards, warrior and turret behaviour, contact
 * damage, spawning with a spawner's stats, and box and area explosions. Each test sets public
 * fields directly, runs Host frames, and asserts on health, gold, velocities and which objects
 * remain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class WorldTests : World
{
    /// <summary>
    /// EnchantLight and EnemyBulletLight are set through reflection on their public fields
    /// destroyTime and disappearingStrength, so one helper serves both. GetField returns null for a
    /// missing public field, and SetValue would then throw.
    /// </summary>
    static GameObject Light<T>() where T : MonoBehaviour, new()
    {
        GameObject light = Make("Light");
        Add<Light2D>(light).pointLightInnerRadius = 1;
        T fade = Add<T>(light);
        typeof(T).GetField("destroyTime").SetValue(fade, 0.5f);
        typeof(T).GetField("disappearingStrength").SetValue(fade, 1f);
        return Host.Prefab(light);
    }

    [Fact]
    public void ParticlesSpawnTheirShrinkingLightAndGoAfterDestroyTime()
    {
        var particles = Add<EnchantParticles>(Make("Particles"), p => { p.enchantLight = Light<EnchantLight>(); p.destroyTime = 0.1f; });
        var bulletParticles = Add<EnemyBulletParticles>(Make("Particles"), p => { p.enemyBulletLight = Light<EnemyBulletLight>(); p.destroyTime = 0.1f; });
        Host.Frames(10);

        // Both particle objects are gone after their 0.1 s destroyTime.
        Assert.True(particles == null);
        Assert.True(bulletParticles == null);
        var lights = Host.FindAll<Light2D>();
        Assert.Equal(2, lights.Count);
        // Starting from an inner radius of 1, each light has shrunk to between 0.8 and 0.84 after
        // 10 frames. All lights are gone 20 frames later.
        Assert.All(lights, l => Assert.InRange(l.pointLightInnerRadius, 0.8f, 0.84f));
        Host.Frames(20);
        Assert.Empty(Host.FindAll<Light2D>());
    }

    [Fact]
    public void GoldIsAddedOnceAndAHolyHeartRestoresFullHealth()
    {
        PlayerMove player = Player(0, 0, 0);
        // The gold lies 0.5 right of the player, exactly at grabDistance.
        Add<Gold>(Make("Gold", 0.5f, 0), g => { g.grabDistance = 0.5f; g.layerMask = 1 << PlayerLayer; g.goldValue = 5; });
        GameObject heart = Solid(Make("Heart", 10, 0), 0, "Untagged", true);
        Add<HolyHeart>(heart);
        Host.Frame();

        player.TakeDamage(60);
        // 60 damage leaves 40. The heart is moved onto the player only after that, so the 100
        // asserted shows a refill rather than a player who was never hurt.
        heart.transform.position = player.transform.position;
        Host.Frames(3);

        // Exactly 5 after three frames shows the gold was added a single time.
        Assert.Equal(5, StaticHolder.gold);
        Assert.Equal(100, player.health);
        Assert.True(heart == null);
    }

    [Fact]
    public void AnEnchantPickupIsAddedOnceAndAnUnnamedUpgradeBindsToTheSelectedEnchant()
    {
        PlayerMove player = Player(0, 0, 0);
        GameObject fireball = Shot(), spark = Shot("Spark");
        Weapon weapon = Weapon(player.transform, fireball);
        // Both pickups offer the same Spark prefab at the player's spot. Only one copy joins the
        // list, and the second pickup stays in the scene.
        Add<EquipableEnchant>(Solid(Make("Pickup"), 0, "Untagged", true)).equipEnchant = spark;
        var second = Add<EquipableEnchant>(Solid(Make("Pickup"), 0, "Untagged", true), e => e.equipEnchant = spark);
        // An empty enchName binds the upgrade to the selected enchant, so the asserted name is the
        // fireball prefab's name, Fireball.
        Add<EnchantUpgrade>(Solid(Make("Upgrade"), 0, "Untagged", true), u => { u.enchName = ""; u.upgradeType = "Speed"; });
        Host.Frames(3);

        Assert.Equal(new[] { fireball, spark }, weapon.enchant);
        Assert.True(second != null);
        Assert.Equal("Fireball", Assert.Single(weapon.upgradeList).enchName);
    }

    [Fact]
    public void EBuysWhenTheGoldIsEnoughButNotWhenShort()
    {
        Player(0, 0, 0);
        GameObject good = Make("Good");
        Add<SpriteRenderer>(good);
        Solid(good, 0, "Untagged", true);
        Host.Prefab(good);
        GameObject shopObject = Make("Shop");
        Add<SpriteRenderer>(shopObject);
        Add<Canvas>(Make("Canvas", 0, 0, shopObject.transform));
        Shop shop = Add<Shop>(shopObject, s =>
        {
            s.minPrice = 10;
            // With minPrice 10 and maxPrice 11 the shown price is "$ 10".
            s.maxPrice = 11;
            s.goods = new[] { good };
            s.priceText = Add<TextMeshProUGUI>(Make("Price"));
            s.buyDistance = 1;
            s.layerMask = 1 << PlayerLayer;
            s.buyParticles = Effect();
        });
        // 5 gold is short of the 10 price, so holding E buys nothing.
        StaticHolder.gold = 5;
        Host.Hold(KeyCode.E);
        Host.Frames(2);
        Assert.True(shop != null);
        Assert.Equal("$ 10", shop.priceText.text);
        var product = Host.FindAll<BoxCollider2D>().Find(c => c.name == "Good(Clone)");
        // The product's collider stays disabled until the good is bought.
        Assert.False(product.enabled);

        StaticHolder.gold = 15;
        Host.Frame();
        Assert.True(shop == null);
        // 15 - 10 leaves 5, and the shop removes itself after the sale.
        Assert.Equal(5, StaticHolder.gold);
        Assert.True(product.enabled);
    }

    [Fact]
    public void AHitStunsTheEnemyAndDeathDropsTheRewards()
    {
        Add<ScoreManager>(Make("Score"), s => s.scoreDisplay = Add<TextMeshProUGUI>(Make("Text")));
        Enemy enemy = Enemy(0, 0, 20);
        enemy.speed = 3;
        enemy.startStopTime = 0.1f;
        enemy.reward = new[] { Effect("Coin"), Effect("Heart") };
        Host.Frame();

        // This takes 5 of 20 health. The speed is 0 on the next frame and back to 3 six frames
        // later, after the 0.1 s stop time.
        enemy.TakeDamage(5, Vector3.zero);
        Host.Frame();
        Assert.Equal(0, enemy.speed);
        Host.Frames(6);
        Assert.Equal(3, enemy.speed);

        // Another 15 brings the total to 20, the full health, so the enemy dies and both rewards
        // spawn.
        enemy.TakeDamage(15, Vector3.zero);
        Host.Frame();
        Assert.True(enemy == null);
        Assert.Equal(2, Host.FindAll<Transform>().FindAll(t => t.name == "Coin(Clone)" || t.name == "Heart(Clone)").Count);
    }

    [Fact]
    public void AWarriorPatrolsBackAndForthAndChasesAPlayerInRange()
    {
        Ground(0, -1, 40, 1);
        Enemy enemy = Enemy(0, 0, 100);
        enemy.speed = 2;
        enemy.GetComponent<Rigidbody2D>().gravityScale = 1;
        EnemyType type = enemy.GetComponent<EnemyType>();
        type.isWarrior = true;
        type.warriorLayerMask = 1 << PlayerLayer;
        type.patrolRadius = 1;
        type.chaseRadius = 3;
        type.feetPos = Make("Feet", 0, -0.5f, enemy.transform).transform;
        type.feetRadius = 0.1f;
        type.jumpTime = 100;
        type.whatIsGround = 1 << GroundLayer;
        var body = enemy.GetComponent<Rigidbody2D>();
        Host.Frames(5);
        // Patrolling right at speed 2, it turns back to -2 after moving past the 1-unit patrol
        // radius.
        Assert.Equal(2, body.velocity.x);
        Host.Frames(30);
        Assert.Equal(-2, body.velocity.x);

        // The player appears 2 units ahead: outside the patrol radius but within the chase radius
        // of 3. The enemy heads right toward it with flipX off.
        Player(enemy.transform.position.x + 2, 0);
        Host.Frames(3);
        Assert.Equal(2, body.velocity.x);
        Assert.False(enemy.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void ATurretFiresABulletThatDamagesThePlayer()
    {
        PlayerMove player = Player(4, 0, 0);
        GameObject bullet = Make("Bullet");
        Add<Rigidbody2D>(bullet).gravityScale = 0;
        Add<EnemyBullet>(bullet, b => { b.speed = 10; b.damage = 7; b.lifeTime = 2; b.destroyEffect = Effect(); b.layerMask = 1 << PlayerLayer; });
        Host.Prefab(bullet);
        EnemyType type = Enemy(0, 0, 100).GetComponent<EnemyType>();
        type.isTurret = true;
        type.turretLayerMask = 1 << PlayerLayer;
        type.bullet = bullet;
        type.muzzle = Make("Muzzle", 0, 0, type.transform);
        type.point = type.muzzle.transform;
        // A checkRadius of 6 covers the player 4 units away.
        type.checkRadius = 6;
        type.startReloadTime = 10;
        type.offset = -90;
        Host.Frames(30);

        // 93 is one 7-damage hit. No bullet remains afterwards.
        Assert.Equal(93, player.health);
        Assert.Empty(Host.FindAll<EnemyBullet>());
    }

    [Fact]
    public void EnemyDamageHitsOncePerCooldown()
    {
        PlayerMove player = Player(0, 0, 0);
        // The spikes sit 0.5 from the player, within a damageDistance of 1.
        Add<EnemyDamage>(Make("Spikes", 0.5f, 0), d =>
        {
            d.startTimeBtwAttack = 0.5f;
            d.damage = 10;
            d.damageDistance = 1;
            d.playerDeathEffect = Effect();
            d.layerMask = 1 << PlayerLayer;
        });
        Host.Frames(30);

        // 100 to 80 is two hits of 10 in 30 frames, so the 0.5 s cooldown blocks every contact in
        // between.
        Assert.Equal(80, player.health);
    }

    [Fact]
    public void APointSpawnsAnEnemyWithTheSpawnersHealthAndDamage()
    {
        Enemy enemy = Enemy(0, 0, 1);
        EnemyDamage damage = Add<EnemyDamage>(enemy.gameObject);
        // The enemy becomes the prefab; the spawned clone is the only Enemy found afterwards.
        Host.Prefab(enemy.gameObject);
        Add<Spawner>(Make("Spawner"), s => { s.enemyHealth = 40.4f; s.enemyDamage = 12.6f; });
        Add<Point>(Make("Point", 3, 0), p => { p.enemy = enemy; p.enemyDamage = damage; });
        Host.Frame();

        Enemy spawned = Assert.Single(Host.FindAll<Enemy>());
        // The spawner's 40.4 health and 12.6 damage arrive rounded to the nearest whole number, 40
        // and 13.
        Assert.Equal(40, spawned.health);
        Assert.Equal(13, spawned.GetComponent<EnemyDamage>().damage);
        Assert.Equal(3, spawned.transform.position.x);
    }

    [Theory]
    [InlineData(0, 2.5f, 30)]
    [InlineData(1.9f, 0, 30)]
    [InlineData(1.9f, -1.9f, 50)]
    public void ABoxExplosionDamagesAnEnemyInReachOnly(float x, float y, int health)
    {
        Enemy enemy = Enemy(x, y, 50);
        Box box = Box(0, 0);
        box.damageDistance = 1.5f;
        box.layerMask = 1 << EnemyLayer;
        box.damage = 20;
        Host.Frame();

        box.Explosion();
        Host.Frame();

        Assert.Equal(health, enemy.health);
        // The box destroys itself whether or not anything was in reach.
        Assert.True(box == null);
    }

    [Fact]
    public void AnExplosionHurtsAndPushesEnemiesAndThePlayerAndDetonatesBoxes()
    {
        Enemy enemy = Enemy(2, 0, 100);
        PlayerMove player = Player(-2, 0, 0);
        Box box = Box(0, 2);
        Host.Frame();

        // The blast at the origin reaches the enemy and player 2 units away within a distance of
        // 3. Each takes 20 damage and is pushed away from the centre at force 5, so the enemy gets
        // +5 and the player -5 along x. The box at (0, 2) is set off.
        Add<Explosion>(Make("Blast"), e => { e.damage = 20; e.force = 5; e.distance = 3; e.layerMask = 1 << EnemyLayer | 1 << PlayerLayer | 1 << BoxLayer; });
        Host.Frame();

        Assert.Equal(80, enemy.health);
        Assert.Equal(80, player.health);
        Assert.Equal(5, enemy.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(-5, player.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(box == null);
    }
}
