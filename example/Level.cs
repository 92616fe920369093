// The start's level: what Unity's scene loader would make of the game's scene, built from the real scripts.
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class Level
{
    /// <summary>
    /// Layer numbers double as bit positions in the masks built below. Ground, player and wall give
    /// 1 &lt;&lt; 6 | 1 &lt;&lt; 7 | 1 &lt;&lt; 8 = 64 + 128 + 256 = 448, and the enemy alone gives
    /// 1 &lt;&lt; 9 = 512.
    /// </summary>
    public const int GroundLayer = 6, PlayerLayer = 7, WallLayer = 8, EnemyLayer = 9;
    /// <summary>
    /// Build fills these so callers can reach the built objects afterwards; Main reads player, door
    /// and enemy after each half second.
    /// </summary>
    public GameObject player, katana, wall, door, enemy, laserPrefab, mainCamera, lightCone, tiles, game;

    // Loads the level into a fresh scene, setting the fields a scene file would
    public static Level Build()
    {
        // Clearing first empties the scene, pending destroys, held keys and time, so nothing left
        // from an earlier Build takes part in this one.
        Host.Clear();
        Level level = new Level();

        GameObject ground = Make("Ground", new Vector3(0, 0, 0), "Ground", GroundLayer);
        // A collider without a Rigidbody2D is a fixed solid that bodies get pushed out of. This
        // edge runs along y = 0 from x = -12 to 30.
        ground.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-12, 0), new Vector2(30, 0) };

        // At y 0.5, the default 1 by 1 box puts the player's bottom edge at y 0, right on the
        // ground.
        level.player = Make("Player", new Vector3(0, 0.5f, 0), "Player", PlayerLayer);
        level.player.AddComponent<Rigidbody2D>();
        level.player.AddComponent<BoxCollider2D>();
        level.player.AddComponent<PlayerMovement>().dashCooldownSlider = Make("Dash Cooldown", new Vector3(0, 0, 0)).AddComponent<Slider>();

        // The katana points up from the player's side and swings down in front of it
        level.katana = Make("Katana", new Vector3(0.3f, 0.1f, 0), parent: level.player.transform);
        // The blade sits under the player, so its attachedRigidbody is the player's body too.
        // Pairs sharing one body are skipped, so the blade never reports touching the player.
        BoxCollider2D blade = level.katana.AddComponent<BoxCollider2D>();
        blade.isTrigger = true;
        blade.size = new Vector2(0.2f, 1.2f);
        // Height 1.2 with offset 0.6 spans local y 0 to 1.2, so the box grows up from the katana's
        // pivot. At the start it covers world y 0.6 to 1.8.
        blade.offset = new Vector2(0, 0.6f);
        level.katana.AddComponent<KatanaSwing>().swingAngle = 90;
        level.katana.AddComponent<KatanaDamage>();

        level.wall = Make("Wall", new Vector3(-8, 2, 0), "Wall", WallLayer);
        // Size 1 by 4 at (-8, 2) covers x -8.5 to -7.5 and y 0 to 4, so the wall stands on the
        // ground as a fixed solid.
        level.wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);

        level.door = Make("Door", new Vector3(-4, 1.5f, 0));
        // The door covers y 0 to 3 at x -4, between the player's start and the wall, and keeps
        // layer 0 and the Untagged tag.
        level.door.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 3);
        DoorLiftController doorLift = level.door.AddComponent<DoorLiftController>();
        doorLift.detectionRadius = 3;
        doorLift.liftSpeed = 6;
        doorLift.audioSource = level.door.AddComponent<AudioSource>();
        doorLift.openSound = new AudioClip { name = "Door Open" };
        doorLift.closeSound = new AudioClip { name = "Door Close" };

        level.laserPrefab = Make("Laser", new Vector3(0, 0, 0));
        level.laserPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        level.laserPrefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.1f);
        // Set writes the private field by name through reflection, here with the mask 448. A name
        // that matches no private instance field makes GetField return null and the call throw.
        Set(level.laserPrefab.AddComponent<Laser>(), "destroyOnLayers", (LayerMask)(1 << GroundLayer | 1 << PlayerLayer | 1 << WallLayer));
        // Out of the scene, the template itself is never updated or hit; copies made by
        // Instantiate join the scene.
        Host.MakePrefab(level.laserPrefab);

        level.enemy = Make("Enemy", new Vector3(7, 0.5f, 0), "Enemy", EnemyLayer);
        level.enemy.AddComponent<BoxCollider2D>();
        level.enemy.AddComponent<SpriteRenderer>();
        level.enemy.AddComponent<EnemyHealth>();
        EnemyLaserShooter shooter = level.enemy.AddComponent<EnemyLaserShooter>();
        shooter.laserPrefab = level.laserPrefab;
        // At local x -0.8, the shooting point sits at world (6.2, 0.5), just left of the enemy's
        // box, which starts at x 6.5.
        shooter.shootingPoint = Make("Shooting Point", new Vector3(-0.8f, 0, 0), parent: level.enemy.transform).transform;
        shooter.player = level.player.transform;
        shooter.obstacleLayers = 1 << GroundLayer | 1 << PlayerLayer | 1 << WallLayer;

        level.mainCamera = Make("Main Camera", new Vector3(0, 1, -10), "MainCamera");
        level.mainCamera.AddComponent<Camera>();
        CameraMovement follow = level.mainCamera.AddComponent<CameraMovement>();
        follow.player = level.player.transform;
        follow.offset = new Vector2(0, 1);
        follow.minBounds = new Vector2(-6, 0);
        follow.maxBounds = new Vector2(10, 6);
        level.mainCamera.AddComponent<GrayscaleEffect>().grayscaleMaterial = new Material { name = "Grayscale" };
        level.mainCamera.AddComponent<PostProcessLayer>();

        PostProcessVolume volume = Make("Post-process Volume", new Vector3(0, 0, 0)).AddComponent<PostProcessVolume>();
        volume.isGlobal = true;

        // The light cone shines left from above the player, toward the wall
        level.lightCone = Make("Light Cone", new Vector3(0, 3, 0));
        // A 180 degree turn about z sends the local right axis (1, 0, 0) to (-1, 0, 0), so
        // transform.right points left toward the wall.
        level.lightCone.transform.rotation = Quaternion.Euler(0, 0, 180);
        level.lightCone.AddComponent<LightCone>().obstacleLayers = 1 << WallLayer;

        level.tiles = Make("Tiles", new Vector3(-3, 6, 0));
        level.tiles.AddComponent<AutoAlignSprites>().tileWidth = 1.5f;
        for (int i = 0; i < 4; i++)
        {
            Make("Tile " + i, new Vector3(0, 0, 0), parent: level.tiles.transform).AddComponent<SpriteRenderer>();
        }

        level.game = Make("Game", new Vector3(0, 0, 0));
        level.game.AddComponent<GameInitializer>();
        level.game.AddComponent<PostProcessingDebugger>().postProcessVolume = volume;
        ScanEffectManager scan = level.game.AddComponent<ScanEffectManager>();
        // Set is needed because the field is private; 512 selects the enemy layer only.
        Set(scan, "scannableLayers", (LayerMask)(1 << EnemyLayer));
        Set(scan, "scannedSortingLayer", "Scanned");
        return level;
    }

    /// <summary>
    /// The new object joins the scene at once. The position is local to the parent, so with no
    /// parent it is the world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, string tag = "Untagged", int layer = 0, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name) { tag = tag, layer = layer };
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    // Sets a private [SerializeField] field, as Unity's loader does
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
