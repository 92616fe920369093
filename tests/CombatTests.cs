/*
 * Plays the level's combat through the host: the katana's swing and the rule for restarting it,
 * melee damage and the hit flash, the enemy's sight and its lasers, which layers stop a laser, the
 * door that lifts near the player and the light cone's rays. Each test places objects or taps
 * keys, runs frames with Host.Frame or Host.Run, then reads component fields, transforms,
 * Host.lines or the captured log. Host.Run counts real time in frames, so once Start has set the
 * frame rate each frame adds about one millisecond.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The katana, the enemy's lasers, the door and the light cone
public class CombatTests : LevelTest
{
    [Fact]
    public void KatanaSwingsDownAndBack()
    {
        Transform katana = level.katana.transform;
        // The first frame runs Start, so rest is the rotation the swing comes back to, and later
        // Run calls step one millisecond per frame.
        Host.Frame();
        Quaternion rest = katana.localRotation;
        Tap(KeyCode.Mouse0);
        // Partway through the swing the blade sits 45 degrees below rest, and 0.5 s more brings it
        // back to within 0.1 degree of rest.
        Host.Run(0.15);
        Assert.True(Quaternion.Angle(rest * Quaternion.Euler(0, 0, -45), katana.localRotation) < 1);
        Host.Run(0.5);
        Assert.True(Quaternion.Angle(rest, katana.localRotation) < 0.1f);
        // Called directly, outside any frame, RotateKatana turns the blade to rest plus the given
        // angle.
        level.katana.GetComponent<KatanaSwing>().RotateKatana(30);
        Assert.True(Quaternion.Angle(rest * Quaternion.Euler(0, 0, 30), katana.localRotation) < 0.01f);
    }

    [Fact]
    public void SwingRestartsOnlyOnceSeventyPercentBack()
    {
        KatanaSwing swing = level.katana.GetComponent<KatanaSwing>();
        Host.Frame();
        Tap(KeyCode.Mouse0);
        // 0.4 s after the first tap the blade is still on its way back, so the second tap is
        // refused; 0.12 s later it has come far enough back for a third tap to start a swing.
        Host.Run(0.4);
        Tap(KeyCode.Mouse0);
        Assert.False(swing.isSwinging);
        Host.Run(0.12);
        Tap(KeyCode.Mouse0);
        Assert.True(swing.isSwinging);
    }

    [Fact]
    public void KatanaHitFlashesTheEnemyAndKillsItAtZero()
    {
        EnemyHealth health = level.enemy.GetComponent<EnemyHealth>();
        SpriteRenderer sprite = level.enemy.GetComponent<SpriteRenderer>();
        // With the player at x = 6 a swing reaches the enemy: one hit takes health from 50 to 40
        // and turns the sprite red, and it is white again 0.6 s later.
        Place(6, 0.5f);
        Host.Run(0.05);
        Tap(KeyCode.Mouse0);
        Host.Run(0.1);
        Assert.Equal(40, health.health);
        Assert.Equal(Color.red, sprite.color);
        Host.Run(0.6);
        Assert.Equal(Color.white, sprite.color);
        // At 10 health the next 10-point hit reaches zero and destroys the enemy; the test relies
        // on a destroyed object comparing equal to null.
        health.health = 10;
        Tap(KeyCode.Mouse0);
        Host.Run(0.1);
        Assert.True(level.enemy == null);
    }

    [Theory]
    [InlineData(false, 50)]
    [InlineData(true, 40)]
    public void KatanaDamagesOnlyWhileSwinging(bool swinging, int health)
    {
        // Start runs first, then the enemy is put 1.2 above the katana so the two overlap, and
        // only the swinging case loses 10 health.
        Host.Frame();
        level.katana.GetComponent<KatanaSwing>().isSwinging = swinging;
        level.enemy.transform.position = level.katana.transform.position + new Vector3(0, 1.2f, 0);
        Host.Run(0.05);
        Assert.Equal(health, level.enemy.GetComponent<EnemyHealth>().health);
    }

    [Fact]
    public void EnemyShootsAtThePlayerItSees()
    {
        EnemyLaserShooter shooter = level.enemy.GetComponent<EnemyLaserShooter>();
        // At 1.9 s the enemy has seen the player but not fired; by 2.05 s one laser flies left at
        // speed 10, turned 180 degrees.
        Host.Run(1.9);
        Assert.True(shooter.playerDetected);
        Assert.Null(Object.FindObjectOfType<Laser>());
        Host.Run(0.15);
        Laser laser = Object.FindObjectOfType<Laser>();
        Assert.True(Vector2.Distance(new Vector2(-10, 0), laser.GetComponent<Rigidbody2D>().linearVelocity) < 0.05f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, 180), laser.transform.rotation) < 1);
        // The next leaves a shootingInterval later and lasts laserLifetime
        shooter.laserSpeed = 0;
        Host.Run(1);
        // With zero speed the new laser stays where it spawned: it is still there after 1.9 s more
        // and gone after another 0.2 s.
        Laser next = Object.FindObjectOfType<Laser>();
        Assert.NotSame(laser, next);
        Host.Run(1.9);
        Assert.True(next != null);
        Host.Run(0.2);
        Assert.True(next == null);
    }

    [Fact]
    public void NoShotThroughAWall()
    {
        // With the wall moved to (3, 2) the enemy neither detects the player nor fires within 2.5
        // s.
        level.wall.transform.position = new Vector3(3, 2, 0);
        Host.Run(2.5);
        Assert.False(level.enemy.GetComponent<EnemyLaserShooter>().playerDetected);
        Assert.Null(Object.FindObjectOfType<Laser>());
    }

    [Fact]
    public void LaserBreaksOnItsLayersOnly()
    {
        Host.Frame();
        // Both lasers fly left at 10: the one from (-2, 1) meets the door and survives, the one
        // from (2, 0.5) meets the player and is destroyed, and the log names layer 0 and the
        // player's layer.
        GameObject atDoor = Shoot(new Vector3(-2, 1, 0));
        GameObject atPlayer = Shoot(new Vector3(2, 0.5f, 0));
        Host.Run(0.5);
        Assert.True(atDoor != null);
        Assert.True(atPlayer == null);
        Assert.Contains("0", Logged);
        Assert.Contains(Level.PlayerLayer.ToString(), Logged);
    }

    GameObject Shoot(Vector3 from)
    {
        // Instantiate puts a copy of the prefab into the scene at the given point, and only that
        // copy gets the velocity.
        GameObject laser = Object.Instantiate(level.laserPrefab, from, Quaternion.identity);
        laser.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(-10, 0);
        return laser;
    }

    [Fact]
    public void DoorLiftsWhileThePlayerIsNear()
    {
        Transform door = level.door.transform;
        Host.Frame();
        // Standing at x = -2 the door rises from 1.5 to about 3 in 0.25 s and rests at 4.5 after 1
        // s more; at x = 3 it goes back down to 1.5, and the open clip plays once, then the close
        // clip once.
        Place(-2, 0.5f);
        Host.Run(0.25);
        Assert.Equal(3, door.position.y, 1);
        Host.Run(1);
        Assert.Equal(4.5f, door.position.y);
        Place(3, 0.5f);
        Host.Run(1);
        Assert.Equal(1.5f, door.position.y);
        Assert.Equal(new[] { "Door Open", "Door Close" }, level.door.GetComponent<AudioSource>().played.Select(clip => clip.name));
    }

    [Fact]
    public void LightConeRaysStopAtTheWall()
    {
        // One frame draws the cone's 20 debug rays from its position: 7 red rays stop at the
        // wall's face at x = -7.5, and 13 yellow rays reach their full length of 10. Host.lines
        // holds only the last frame's lines.
        Host.Frame();
        Vector3 cone = level.lightCone.transform.position;
        var rays = Host.lines.FindAll(line => line.from.Equals(cone));
        Assert.Equal(20, rays.Count);
        Assert.Equal(7, rays.Count(ray => ray.color.Equals(Color.red) && System.Math.Abs(ray.to.x + 7.5f) < 1e-3f));
        Assert.Equal(13, rays.Count(ray => ray.color.Equals(Color.yellow) && System.Math.Abs(Vector3.Distance(cone, ray.to) - 10) < 1e-3f));
        Assert.Contains("Hit: Wall", Logged);
    }
}
