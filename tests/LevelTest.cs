using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in holds one scene: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's level and plays it through the host, reading what the game logs
public abstract class LevelTest : IDisposable
{
    protected readonly Level level = Level.Build();
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Captured before the constructor redirects output, so Dispose can restore it.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected LevelTest()
    {
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// The piece after the last newline is kept, because later output may continue it.
    /// </summary>
    protected string[] Logged => log.ToString().Split(Environment.NewLine);
    protected Rigidbody2D Body => level.player.GetComponent<Rigidbody2D>();

    protected void Place(float x, float y) => level.player.transform.position = new Vector3(x, y, 0);

    // Presses the key for one frame
    protected static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        // Released after the frame, so the key is down for exactly that one frame.
        Host.Release(key);
    }
}
