/*
 * Checks how player shots behave, scene by scene. It covers the Weapon firing the selected enchant
 * at the cursor while the left button is held, slot buttons switching enchants, and upgrades
 * reaching a fired shot. It also covers how a flying Enchant damages, pierces, splits into child
 * shots, arms after a delay, aims, accelerates and is pulled back. Each test builds its objects
 * with the World helpers, advances Host a set number of frames, then asserts on health, velocities
 * and which clones still exist.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShootingTests : World
{
    [Fact]
    public void HoldingTheLeftButtonFiresTheSelectedEnchantAtTheCursorOncePerReload()
    {
        MainCamera();
        Ground(0, -1, 20, 1);
        PlayerMove player = Player(0, 0);
        Weapon(player.transform, Shot());
        Enemy enemy = Enemy(4, 0, 100);
        Host.Frame();

        // Cursor(4, 0) becomes screen point (960 + 4 * 108, 540) = (1392, 540), which lies over
        // the enemy.
        Cursor(4, 0);
        Host.Hold(KeyCode.Mouse0);
        Host.Frames(25);

        // Going from 100 to 90 is exactly one 10-damage hit within 25 frames, so holding the
        // button does not fire a shot on every frame.
        Assert.Equal(90, enemy.health);
        Assert.Single(Host.FindAll<Enchant>());
    }

    [Fact]
    public void ASlotClickSelectsItsEnchantAndTheSlotShowsItsSprite()
    {
        GameObject first = Shot(), second = Shot("Spark");
        Weapon weapon = Weapon(null, first);
        weapon.enchant.Add(second);
        // Slot 1 selects the second prefab, the one at index 1 of weapon.enchant. Slot 2 points
        // past the end of that two-item list.
        SEButton slot = Add<SEButton>(Make("Slot1"), s => { s.enchantNumber = 1; s.weapon = weapon; });
        // The image starts black, so the white asserted later shows that the click recolored it.
        Image image = Add<Image>(slot.gameObject, i => i.color = new Color(0, 0, 0));
        SEButton empty = Add<SEButton>(Make("Slot2"), s => { s.enchantNumber = 2; s.weapon = weapon; });
        Add<Image>(empty.gameObject);
        Host.Frame();

        slot.SelectEnchant();
        // Clicking the out-of-range slot must leave both the selection and its own empty sprite
        // unchanged.
        empty.SelectEnchant();

        Assert.Same(second, weapon.selectedEnchant);
        Assert.Same(second.GetComponent<SpriteRenderer>().sprite, image.sprite);
        Assert.Equal(Color.white, image.color);
        Assert.Null(empty.GetComponent<Image>().sprite);
    }

    [Fact]
    public void UpgradesBoundToTheEnchantsNameReachTheShot()
    {
        MainCamera();
        Weapon weapon = Weapon(null, Shot());
        // Only the first upgrade names the prefab built by Shot(), which is called Fireball by
        // default. The Spark upgrade must not reach it.
        weapon.upgradeList.Add(new EnchantUpgrade.Upgrade { enchName = "Fireball", upgradeType = "Speed" });
        weapon.upgradeList.Add(new EnchantUpgrade.Upgrade { enchName = "Spark", upgradeType = "Damage" });
        Host.Frame();

        Cursor(1, 0);
        Host.Hold(KeyCode.Mouse0);
        Host.Frame();

        EnchantEffect fired = Assert.Single(Host.FindAll<EnchantEffect>());
        Assert.Equal("Speed", Assert.Single(fired.triggerUpgradeList).upgradeType);
    }

    [Fact]
    public void AShotHurtsAnEnemyAndEndsButAPiercingOneFliesOn()
    {
        Enemy enemy = Enemy(2, 0, 100);
        GameObject prefab = Shot();
        Enchant shot = Fire(prefab, 0, 0);
        Host.Frames(10);
        Assert.Equal(90, enemy.health);
        // The test compares with == null instead of using Assert.Null. A destroyed engine object
        // compares equal to null through UnityEngine.Object's overloaded operator while the C#
        // reference itself stays non-null.
        Assert.True(shot == null);

        prefab.GetComponent<EnchantEffect>().isPiercing = true;
        Enchant piercing = Fire(prefab, 0, 0);
        Host.Frames(10);
        // Dropping from 90 to below 80 needs at least two more 10-damage hits, so the piercing
        // shot keeps hitting the enemy on later frames instead of ending.
        Assert.True(enemy.health < 80);
        Assert.True(piercing != null);

        Enemy(2, 3, 100);
        GameObject spark = Shot("Spark");
        // With an empty layer mask the spawned Spark hits nothing, so it survives the 10 frames
        // and can be counted.
        spark.GetComponent<Enchant>().layerMask = 0;
        prefab.GetComponent<EnchantEffect>().isTrigger = true;
        prefab.GetComponent<EnchantEffect>().triggerObject.Add(spark);
        // The prefab is still piercing and is now also a trigger. Fired along y 3, it meets only
        // the enemy at (2, 3).
        Fire(prefab, 0, 3);
        Host.Frames(10);
        Assert.Single(Host.FindAll<Enchant>(), e => e.name == "Spark(Clone)");
    }

    [Fact]
    public void TheHitEffectShowsOnAnEnemyButAtTheImpactPointOnABoss()
    {
        Enemy(2, 0, 100);
        Enemy(2, 5, 100, "Boss");
        GameObject prefab = Shot();
        Fire(prefab, 0, 0);
        Fire(prefab, 0, 5);
        Host.Frames(10);

        // Enemy() gives every enemy a death effect named Hit, so its clones mark where hit effects
        // appeared.
        var hits = Host.FindAll<Transform>().FindAll(t => t.name == "Hit(Clone)");
        Assert.Equal(2, hits.Count);
        Assert.Contains(hits, h => h.position == new Vector3(2, 0, 0));
        // On the plain enemy the effect sits at its centre (2, 0). On the Boss it sits before x
        // 1.6, near the collider's left face at 1.5 where the shot struck.
        Assert.Contains(hits, h => h.position.y == 5 && h.position.x < 1.6f);
    }

    [Fact]
    public void AShotExplodesABoxHurtsThePlayerAndEndsOnGroundEvenWhenPiercing()
    {
        Box box = Box(2, 0);
        PlayerMove player = Player(2, 5, 0);
        Ground(2, 10, 1, 1);
        GameObject prefab = Shot(), piercing = Shot("Piercing");
        piercing.GetComponent<EnchantEffect>().isPiercing = true;
        piercing.GetComponent<Enchant>().startHitDelay = 0.02f;
        // Shot() leaves the player layer out of the mask, so it is added here to let the second
        // shot hurt the player.
        prefab.GetComponent<Enchant>().layerMask |= 1 << PlayerLayer;
        Fire(prefab, 0, 0);
        Fire(prefab, 0, 5);
        Enchant onGround = Fire(piercing, 0, 10);
        Host.Frames(10);

        Assert.True(box == null);
        Assert.Equal(90, player.health);
        // The ground still ends the piercing shot fired along y 10.
        Assert.True(onGround == null);
    }

    [Fact]
    public void TheArmingDelayLetsAShotPassThroughUntilItRunsOut()
    {
        Enemy near = Enemy(0.8f, 0, 100), far = Enemy(5, 0, 100);
        GameObject prefab = Shot();
        // At speed 15, the 0.2 s delay covers 3 units. That carries the shot past the near enemy's
        // collider, which spans x 0.3 to 1.3. The far enemy's face at 4.5 is reached after the
        // shot is armed.
        prefab.GetComponent<Enchant>().startHitDelay = 0.2f;
        Fire(prefab, 0, 0);
        Host.Frames(20);

        Assert.Equal(100, near.health);
        Assert.Equal(90, far.health);
    }

    [Fact]
    public void ASplitBouncesOffTheWallAndHandsItsUpgradesToTheChild()
    {
        // The wall is 1 wide and 10 tall, and its left face at x 2.5 stands in the path of the
        // shot flying right.
        Ground(3, 0, 1, 10);
        GameObject child = Shot("Spark"), grandchild = Shot("Ember");
        child.GetComponent<Enchant>().startHitDelay = 0.1f;
        GameObject prefab = Shot();
        EnchantEffect effect = prefab.GetComponent<EnchantEffect>();
        effect.isTrigger = true;
        effect.triggerObject.Add(child);
        // One upgrade adds 2.5 damage; the other gives the child a trigger that spawns the
        // grandchild.
        effect.triggerUpgradeList.Add(new EnchantUpgrade.Upgrade { upgradeType = "Damage", value = 2.5f });
        effect.triggerUpgradeList.Add(new EnchantUpgrade.Upgrade { upgradeType = "Trigger", triggerObject = grandchild });
        Fire(prefab, 0, 0);
        Host.Frames(12);

        Enchant spark = Assert.Single(Host.FindAll<Enchant>(), e => e.name == "Spark(Clone)");
        // An x velocity below -14 means the Spark flies left at close to the shot speed of 15,
        // bounced off the wall.
        Assert.True(spark.GetComponent<Rigidbody2D>().velocity.x < -14);
        // The base damage of 10 plus the 2.5 upgrade is asserted as 12, not 12.5.
        Assert.Equal(12, spark.damage);
        Assert.True(spark.GetComponent<EnchantEffect>().isTrigger);
        Assert.Equal(new[] { grandchild }, spark.GetComponent<EnchantEffect>().triggerObject);
        // The child prefab keeps an empty trigger list, so the upgrades land only on the spawned
        // clone.
        Assert.Empty(child.GetComponent<EnchantEffect>().triggerObject);
    }

    [Fact]
    public void AutoAimTurnsTheShotTowardTheNearestEnemyAtItsSpeed()
    {
        // From the origin, the upper enemy is about 3.6 away and the lower one is 5 away, at the
        // edge of aimDistance 5. The shot must turn toward the nearer one, so its y velocity ends
        // positive.
        Enemy(3, 2, 100);
        Enemy(3, -4, 100);
        GameObject prefab = Shot();
        prefab.GetComponent<Enchant>().layerMask = 0;
        EnchantEffect effect = prefab.GetComponent<EnchantEffect>();
        effect.autoAim = true;
        effect.aimStrength = 50;
        effect.aimDistance = 5;
        effect.aimLayerMask = 1 << EnemyLayer | 1 << BoxLayer;
        Enchant shot = Fire(prefab, 0, 0);
        // The second shot gets a box-layer trigger collider of its own and starts 20 units away,
        // far outside the first shot's 5-unit aim range.
        Solid(prefab, BoxLayer, "Untagged", true, 0.3f, 0.3f);
        Fire(prefab, 0, 20);
        Host.Frames(5);

        Vector2 velocity = shot.GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.y > 1);
        // Aiming changes direction only: the speed stays 15.
        Assert.Equal(15, velocity.magnitude, 3);
    }

    [Fact]
    public void AccelerationAddsItsValuePerSecondTowardTheCursorEvenWhenTheShotStartsPaused()
    {
        MainCamera();
        Cursor(5, 0);
        GameObject prefab = Shot();
        prefab.GetComponent<Enchant>().layerMask = 0;
        EnchantEffect effect = prefab.GetComponent<EnchantEffect>();
        effect.acceleration = true;
        effect.accelerationValue = 10;
        Enchant shot = Fire(prefab, 0, 0);
        // The shot's first frame runs while the game is paused.
        Time.timeScale = 0;
        Host.Frame();
        Time.timeScale = 1;
        Host.Frames(50);

        // The assertion expects 25 = speed 15 + 10 per second over the 50 unpaused frames, so the
        // paused frame must add nothing.
        Assert.Equal(25, shot.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void ABoomerangIsPulledBackTowardThePlayer()
    {
        // The pull target is placed 5 units left of a shot that starts flying right.
        StaticHolder.playerPosition = new Vector3(-5, 0, 0);
        GameObject prefab = Shot();
        prefab.GetComponent<Enchant>().layerMask = 0;
        EnchantEffect effect = prefab.GetComponent<EnchantEffect>();
        effect.boomerang = true;
        effect.boomerangStrength = 100;
        Enchant shot = Fire(prefab, 0, 0);
        Host.Frames(12);

        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0);
    }
}
