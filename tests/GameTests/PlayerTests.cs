/*
 * Tests for the player: walking and facing, jumping only from the ground, health shown on a
 * slider, and death sending the game back to the main menu. They also cover hooking a wall or a
 * box with the grapple and teleporting. Each test lays out ground or walls with World helpers,
 * then holds keys or places the cursor through Host and advances frames. Host.Hold sets the whole
 * set of held keys at once, so calling it with no keys releases them all.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : World
{
    /// <summary>
    /// The Animator sits on a child object, so it is looked up among the children.
    /// </summary>
    static Animator Animator(PlayerMove player) => player.GetComponentInChildren<Animator>();

    [Fact]
    public void DMovesRightAndATurnsLeftAndTheAnimatorIsTold()
    {
        Ground(0, -1, 20, 1);
        PlayerMove player = Player(0, 0);
        Host.Frame();

        Host.Hold(KeyCode.D);
        Host.Frames(10);
        // Ten frames of holding D are expected to move the player about one unit to the right.
        Assert.InRange(player.transform.position.x, 0.99f, 1.01f);
        Assert.True(player.facingRight);
        Assert.True(Animator(player).GetBool("isMoving"));

        Host.Hold(KeyCode.A);
        Host.Frame();
        Assert.False(player.facingRight);
        Assert.True(player.GetComponentInChildren<SpriteRenderer>().flipX);
    }

    [Fact]
    public void SpaceJumpsOnlyFromTheGroundAndFallingIsFlying()
    {
        Ground(0, -1, 20, 1);
        PlayerMove player = Player(0, 0);
        var body = player.GetComponent<Rigidbody2D>();
        // Two frames first let the player settle on the ground, so the jump that follows starts
        // from standing.
        Host.Frames(2);

        Host.Hold(KeyCode.Space);
        Host.Frame();
        Assert.InRange(body.velocity.y, 6.5f, 7f);
        Assert.True(Animator(player).GetBool("jump"));
        Assert.False(Animator(player).GetBool("isFlying"));

        Host.Hold();
        Host.Frames(5);
        Host.Hold(KeyCode.Space);
        Host.Frame();
        // Space pressed again five frames into the air must not give a second jump, so the upward
        // speed stays below the first jump's 6.5.
        Assert.True(body.velocity.y < 6.5f);
        Host.Frames(40);
        Assert.True(Animator(player).GetBool("isFlying"));
    }

    [Fact]
    public void TheSliderShowsHealthHealthIsCappedAndDeathLoadsMainMenuWithNoGold()
    {
        PlayerMove player = null;
        Host.RegisterScene("MainMenu", () => { });
        Host.RegisterScene("SampleScene", () => player = Player(0, 0, 0));
        SceneManager.LoadScene(1);
        Host.Frames(2);

        player.TakeDamage(30);
        Host.Frame();
        // After 30 damage from 100, the slider reads 70 of 100, which is 0.7.
        Assert.Equal(0.7f, player.healthSystem.value, 3);
        player.health = 150;
        Host.Frame();
        // The 150 set here is brought back down to 100 during the next frame.
        Assert.Equal(100, player.health);

        StaticHolder.gold = 5;
        player.TakeDamage(100);
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, StaticHolder.gold);
    }

    [Fact]
    public void ARightClickOnAWallHooksItHoldingReelsInAndReleaseLetsGo()
    {
        MainCamera();
        Ground(0, -1, 20, 1);
        // A wall centred at x 5 and one unit wide has its left face at 5 − 0.5 = 4.5, the anchor
        // expected below.
        Ground(5, 0, 1, 10);
        Grapple grapple = Player(0, 0).GetComponent<Grapple>();
        Host.Frame();

        Cursor(5, 0);
        Host.Hold(KeyCode.Mouse1);
        Host.Frame();
        Assert.True(grapple.joint.enabled);
        Assert.Equal(4.5f, grapple.joint.connectedAnchor.x, 3);
        float hooked = grapple.joint.distance;
        Host.Frames(5);
        // Holding the button for five frames has to shorten the rope by more than 0.2.
        Assert.True(grapple.joint.distance < hooked - 0.2f);

        Host.Hold();
        Host.Frame();
        Assert.False(grapple.joint.enabled);
        Assert.False(grapple.line.enabled);
    }

    [Fact]
    public void AHookedBoxIsThrownTowardTheCursorOnRelease()
    {
        MainCamera();
        // A one-unit-thick ceiling centred at y 6 has its underside at 6 − 0.5 = 5.5, the anchor
        // expected after the throw.
        Ground(0, 6, 20, 1);
        Box box = Box(3, 0);
        Player(0, 0, 0);
        Host.Frame();

        Cursor(3, 0);
        Host.Hold(KeyCode.Mouse1);
        Host.Frame();
        Cursor(3, 5);
        Host.Hold();
        Host.Frame();

        Assert.True(box.isGrappling);
        Assert.True(box.joint.enabled);
        Assert.Equal(5.5f, box.joint.connectedAnchor.y, 3);
    }

    [Fact]
    public void TeleportMovesThePlayerAndDropsTheHook()
    {
        PlayerMove player = Player(0, 0, 0);
        // The teleport starts at x 50, away from the player, so its trigger cannot fire until it
        // is moved onto the player below; Physics2D.Step reports a trigger overlap only when one
        // side has a Rigidbody2D, which the player has.
        Teleport teleport = Add<Teleport>(Solid(Make("Teleport", 50, 0), 0, "Untagged", true), t => t.teleportPosition = new Vector2(10, 5));
        Host.Frame();
        Grapple grapple = player.GetComponent<Grapple>();
        // The hook and line are turned on directly so the test can see the teleport turn them off.
        grapple.joint.enabled = grapple.line.enabled = true;

        teleport.transform.position = player.transform.position;
        Host.Frame();

        Assert.Equal(new Vector3(10, 5, 0), player.transform.position);
        Assert.False(grapple.joint.enabled);
        Assert.False(grapple.line.enabled);
    }
}
