/*
 * Checks the level's start-up and presentation through the host: the frame rate Start sets, tile
 * alignment, the camera's eased follow, the grayscale image pass, the lines the post-processing
 * check logs and the gizmos in the scene view. Tests run frames and then read transforms,
 * RenderTexture.active, the captured log or Host.gizmos. Check builds a new level for each setup,
 * so each setup is logged by its own Start.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

// Start-up, the camera and the scene view
public class SceneTests : LevelTest
{
    [Fact]
    public void StartSetsTheFrameRateAndFramesLastOneMillisecond()
    {
        // The first frame runs Start, which sets 1000 frames a second, so the second frame lasts
        // 0.001 s.
        Host.Frame();
        Assert.Equal(1000, Application.targetFrameRate);
        Host.Frame();
        Assert.Equal(0.001f, Time.deltaTime, 6);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TilesLineUpAtStart(bool horizontally)
    {
        // Set before the first frame, so that Start places the four children 1.5 apart along the
        // chosen axis, in child order.
        level.tiles.GetComponent<AutoAlignSprites>().alignHorizontally = horizontally;
        Host.Frame();
        int index = 0;
        foreach (Transform tile in level.tiles.transform)
        {
            float along = index++ * 1.5f;
            Assert.Equal(horizontally ? new Vector3(along, 0, 0) : new Vector3(0, along, 0), tile.localPosition);
        }
        Assert.Equal(4, index);
    }

    [Fact]
    public void CameraMovesAnEighthOfTheWayTowardThePlayerWithinItsBounds()
    {
        Transform camera = level.mainCamera.transform;
        // Each frame moves an eighth of the way: from y = 1 toward 0.5 + 1 = 1.5 gives 1.0625.
        Host.Frame();
        // From (0, 1) toward the player (0, 0.5) plus the offset (0, 1)
        Assert.Equal(new Vector3(0, 1.0625f, -10), camera.position);
        // With the player at (100, -100) the bounds limit the target to (10, 0), and each axis
        // moves 0.125 of the way toward it.
        Place(100, -100);
        Host.Frame();
        Assert.Equal(new Vector3(10 * 0.125f, 1.0625f - 1.0625f * 0.125f, -10), camera.position);
        // With no player set the camera stays where it was.
        level.mainCamera.GetComponent<CameraMovement>().player = null;
        Vector3 before = camera.position;
        Host.Frame();
        Assert.Equal(before, camera.position);
    }

    [Fact]
    public void CameraImageGoesToTheScreenThroughTheGrayscaleMaterial()
    {
        GrayscaleEffect effect = level.mainCamera.GetComponent<GrayscaleEffect>();
        // The camera's image reaches the material's main texture through OnRenderImage, and the
        // active render texture is null afterwards, also when the material is null.
        Host.Frame();
        Assert.IsType<RenderTexture>(effect.grayscaleMaterial.mainTexture);
        Assert.Null(RenderTexture.active);
        effect.grayscaleMaterial = null;
        Host.Frame();
        Assert.Null(RenderTexture.active);
    }

    [Fact]
    public void PostProcessingCheckLogsWhatIsMissing()
    {
        Assert.Equal(new[] { "PostProcessLayer is present on the Main Camera.", "PostProcessVolume is correctly assigned and global." }, Check(d => { }));
        Assert.Contains("Error: PostProcessLayer is missing on the Main Camera!", Check(d => d.mainCamera = new GameObject("Bare").AddComponent<Camera>()));
        Assert.Contains("Error: PostProcessVolume is not assigned or missing in the scene!", Check(d => d.postProcessVolume = null));
        Assert.Contains("Warning: PostProcessVolume is not set to Global. Make sure it covers the area you want.", Check(d => d.postProcessVolume.isGlobal = false));
    }

    // The lines the check logs at start in a new level, set up as a scene might be
    string[] Check(Action<PostProcessingDebugger> setup)
    {
        // Logged ends with an empty piece after the last newline, so skipping before - 1 starts at
        // the first line written during the frame, and only lines mentioning PostProcess are kept.
        Level level = Level.Build();
        setup(level.game.GetComponent<PostProcessingDebugger>());
        int before = Logged.Length;
        Host.Frame();
        return Logged.Skip(before - 1).Where(line => line.Contains("PostProcess")).ToArray();
    }

    [Fact]
    public void SceneViewDrawsTheGizmos()
    {
        Host.Frame();
        // After the door is raised by 1 and selected, the four green bounds lines come first, then
        // a cyan sphere of radius 3 at (-4, 1.5), the door's starting place rather than its raised
        // one.
        Vector3 enemy = level.enemy.transform.position, player = level.player.transform.position;
        level.door.transform.position += new Vector3(0, 1, 0);
        Host.DrawSceneView(level.door);
        Assert.Equal(new[]
        {
            (new Vector3(-6, 0, 0), new Vector3(10, 0, 0), 0f, Color.green), (new Vector3(-6, 6, 0), new Vector3(10, 6, 0), 0f, Color.green),
            (new Vector3(-6, 0, 0), new Vector3(-6, 6, 0), 0f, Color.green), (new Vector3(10, 0, 0), new Vector3(10, 6, 0), 0f, Color.green),
            (new Vector3(-4, 1.5f, 0), new Vector3(-4, 1.5f, 0), 3f, Color.cyan)
        }, Host.gizmos);
        // The first four gizmos stay the same; selecting the enemy adds its red sphere of radius
        // 10 and a green line from its shooting point to the player.
        Host.DrawSceneView(level.enemy);
        Assert.Equal(new[] { (enemy, enemy, 10f, Color.red), (level.enemy.GetComponent<EnemyLaserShooter>().shootingPoint.position, player, 0f, Color.green) }, Host.gizmos.Skip(4));
        // Selecting the game object draws a cyan sphere of radius 10 at the player; selecting the
        // light cone draws two lines, ending near (-7.071, 10.071) and (-7.071, -4.071).
        Host.DrawSceneView(level.game);
        Assert.Equal((player, player, 10f, Color.cyan), Host.gizmos[4]);
        Host.DrawSceneView(level.lightCone);
        Assert.Equal(2, Host.gizmos.Count - 4);
        Assert.True(Vector3.Distance(new Vector3(-7.071f, 10.071f, 0), Host.gizmos[4].to) < 0.01f);
        Assert.True(Vector3.Distance(new Vector3(-7.071f, -4.071f, 0), Host.gizmos[5].to) < 0.01f);
    }
}
