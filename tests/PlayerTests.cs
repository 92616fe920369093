/*
 * Drives the player with keys through the host and checks its Rigidbody2D velocity, its scale and
 * the dash slider: running and slowing down, coyote time and the jump buffer, the double jump, the
 * wall slide and wall jump, the dash and its cooldown, and the scan's slowed time. Most tests
 * first run 0.05 s, so that Start has set the one-millisecond frame before any input. A pressed
 * key stays held until Release, while Tap holds a key for exactly one frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Running, jumping, the wall, the dash and the scan
public class PlayerTests : LevelTest
{
    PlayerMovement Movement => level.player.GetComponent<PlayerMovement>();

    [Fact]
    public void RunsSlowsAndTurns()
    {
        // After the Start frame every frame lasts 0.001 s; holding D sets x velocity to 10 at
        // once, and after release it slows by 5 per second, so one frame leaves 10 - 0.005.
        Host.Frame();
        Host.Press(KeyCode.D);
        Host.Frame();
        Assert.Equal(10, Body.linearVelocity.x);
        Host.Release(KeyCode.D);
        Host.Frame();
        Assert.Equal(10 - 5 * 0.001f, Body.linearVelocity.x, 4);
        // The tap frame still slows at 5 per second and the airborne frame after it at 2: 10 -
        // 0.010 - 0.002.
        Tap(KeyCode.Space);
        Host.Frame();
        Assert.Equal(10 - 5 * 0.002f - 2 * 0.001f, Body.linearVelocity.x, 4);
        // Holding A for a couple of frames flips both the player and the katana to face left, with
        // scale x at -1.
        Host.Press(KeyCode.A);
        Host.Run(0.002);
        Assert.Equal(-1, level.player.transform.localScale.x);
        Assert.Equal(-1, level.katana.transform.localScale.x);
    }

    [Fact]
    public void CoyoteTimeAndJumpBuffer()
    {
        // With the double jump off, any press in the air is allowed only by coyote time or the
        // buffer.
        Movement.enableDoubleJump = false;
        Host.Run(0.05);
        // Off the ground, a jump still works for coyoteTime, then not
        Place(0, 10);
        // 0.1 s after leaving the ground a jump still gives y velocity 5; a press 0.3 s later does
        // nothing, and gravity keeps y velocity below 3.
        Host.Run(0.1);
        Tap(KeyCode.Space);
        Assert.Equal(5, Body.linearVelocity.y);
        Host.Run(0.3);
        Tap(KeyCode.Space);
        Assert.True(Body.linearVelocity.y < 3);
        // Space pressed 0.1 s before landing jumps on landing; 0.3 s before, it is forgotten
        foreach ((double before, bool jumps) in new[] { (0.1, true), (0.3, false) })
        {
            // Each round taps Space while falling from y = 10, waits the given time, then lands at
            // y = 0.5; y velocity above 4 shortly after landing means the buffered press jumped.
            Host.Run(0.3);
            Tap(KeyCode.Space);
            Host.Run(before);
            Place(0, 0.5f);
            Host.Run(0.05);
            Assert.Equal(jumps, Body.linearVelocity.y > 4);
            Place(0, 10);
        }
    }

    [Fact]
    public void JumpsAndDoubleJumpsOnceGivenBackOnLanding()
    {
        Host.Run(0.05);
        // Two rounds show that landing gives the double jump back; the 2 s wait at the end of each
        // lets the player land.
        for (int landing = 0; landing < 2; landing++)
        {
            Tap(KeyCode.Space);
            Assert.Equal(5, Body.linearVelocity.y);
            // Still within coyoteTime of the jump: this is the double jump, and no third jump follows
            Host.Run(0.1);
            Tap(KeyCode.Space);
            Assert.Equal(5, Body.linearVelocity.y);
            Host.Run(0.3);
            Tap(KeyCode.Space);
            Assert.True(Body.linearVelocity.y < 3);
            Host.Run(2);
        }
    }

    [Fact]
    public void EachJumpPressGetsTheWholeBuffer()
    {
        // Twelve jumps in a row at 50 frames a second
        Host.Run(0.05);
        // At 50 frames a second each frame lasts 0.02 s, and all twelve taps in a row must still
        // jump at 5.
        Application.targetFrameRate = 50;
        for (int jump = 0; jump < 12; jump++)
        {
            Tap(KeyCode.Space);
            Assert.Equal(5, Body.linearVelocity.y);
            Host.Run(2);
        }
    }

    // In the air beside the wall's face, holding toward it
    void SlideOnTheWall()
    {
        Host.Run(0.05);
        Place(-6.9f, 2.5f);
        Host.Press(KeyCode.A);
        Host.Run(0.1);
    }

    [Fact]
    public void SlidesDownTheWallAndJumpsOffIt()
    {
        SlideOnTheWall();
        // Sliding holds y velocity at -2; releasing A stops x at 0, and a jump with D held pushes
        // off at (7, 5).
        Assert.Equal(-2, Body.linearVelocity.y);
        Host.Release(KeyCode.A);
        Host.Run(0.002);
        Assert.Equal(0, Body.linearVelocity.x);
        Host.Press(KeyCode.D);
        Tap(KeyCode.Space);
        Assert.Equal(new Vector2(7, 5), Body.linearVelocity);
    }

    [Fact]
    public void InputTowardTheWallIgnoredJustAfterAWallJump()
    {
        SlideOnTheWall();
        // A is still held from the slide, yet right after the wall jump x velocity stays above 6;
        // 0.2 s later A gives the full -10.
        Tap(KeyCode.Space);
        Assert.Equal(new Vector2(7, 5), Body.linearVelocity);
        Host.Frame();
        Assert.True(Body.linearVelocity.x > 6);
        Host.Run(0.2);
        Assert.Equal(-10, Body.linearVelocity.x);
    }

    [Fact]
    public void OnTheGroundBesideTheWallAJumpIsANormalJump()
    {
        Host.Run(0.05);
        // On the ground at (-6.9, 0.5) the jump keeps x at -10 from A and only adds 5 upward, with
        // no push off the wall.
        Place(-6.9f, 0.5f);
        Host.Press(KeyCode.A);
        Host.Run(0.1);
        Tap(KeyCode.Space);
        Assert.Equal(new Vector2(-10, 5), Body.linearVelocity);
    }

    [Fact]
    public void DashesItsDistanceThenStops()
    {
        // The loop waits for the dash to stop, capped at 1000 frames; at speed 25 the dash covers
        // between 4.5 and 5.5 and leaves the cooldown slider at 0.
        Slider slider = Movement.dashCooldownSlider;
        Host.Run(0.05);
        float start = level.player.transform.position.x;
        Tap(KeyCode.Mouse1);
        Assert.Equal(new Vector2(25, 0), Body.linearVelocity);
        for (int i = 0; i < 1000 && Body.linearVelocity != Vector2.zero; i++)
        {
            Host.Frame();
        }
        Assert.InRange(level.player.transform.position.x - start, 4.5f, 5.5f);
        Assert.Equal(0, slider.value);
    }

    [Theory]
    [InlineData("W D", 0.86f, 0.5f)]
    [InlineData("A", -1, 0)]
    public void DashesAlongWasdOrTheWayItFaces(string keys, float x, float y)
    {
        Host.Run(0.05);
        // Every listed key is held through the dash tap: W with D dashes along (0.86, 0.5) times
        // 25, and A alone dashes along -x.
        foreach (string key in keys.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            Host.Press(System.Enum.Parse<KeyCode>(key));
        }
        Tap(KeyCode.Mouse1);
        Assert.True(Vector2.Distance(new Vector2(x, y) * 25, Body.linearVelocity) < 1e-3f);
    }

    [Fact]
    public void NoNewDashBeforeTheCooldown()
    {
        Slider slider = Movement.dashCooldownSlider;
        Host.Run(0.05);
        Tap(KeyCode.Mouse1);
        // 0.5 s after a dash a second tap leaves x velocity at 0; after 0.55 s more the slider is
        // full at 1 and a dash goes out again at 25.
        Host.Run(0.5);
        Tap(KeyCode.Mouse1);
        Assert.Equal(0, Body.linearVelocity.x);
        Host.Run(0.55);
        Assert.Equal(1, slider.value);
        Tap(KeyCode.Mouse1);
        Assert.Equal(25, Body.linearVelocity.x);
    }

    [Fact]
    public void ScanSlowsTimeAndShowsWhatIsNear()
    {
        SpriteRenderer enemy = level.enemy.GetComponent<SpriteRenderer>();
        Host.Frame();
        // The scan scales time to 0.2 and fixedDeltaTime with it, 0.02 * 0.2 = 0.004; because Run
        // counts unscaled time, the slow ends between 1.2 and 1.31 s of real time. The enemy's
        // sprite is on Scanned 0.3 s later and back on Default after 5 s more.
        Tap(KeyCode.E);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(0.004f, Time.fixedDeltaTime, 6);
        Host.Run(1.2);
        Assert.Equal("Default", enemy.sortingLayerName);
        Host.Run(0.11);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Host.Run(0.3);
        Assert.Equal("Scanned", enemy.sortingLayerName);
        Host.Run(5);
        Assert.Equal("Default", enemy.sortingLayerName);
    }
}
