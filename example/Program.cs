// The start: loads the level, plays a short scripted run on the stand-in for Unity, and prints what happened.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    // Each half second: the keys and mouse buttons pressed (+) and released (-) as it begins
    static readonly string[] script =
    {
        "", "+A", "+Space", "-Space -A +D +Space", "-Space", "-D", "+D", "-D +Mouse0", "-Mouse0 +Space", "+Space",
        "-Space +E", "-E", "", "+Mouse1", "-Mouse1", ""
    };

    public static void Main()
    {
        Level level = Level.Build();
        TextWriter console = Console.Out;
        // Each entry is one half-second step, so sixteen entries run eight seconds, and step i
        // ends at (i + 1) * 0.5 s.
        for (int i = 0; i < script.Length; i++)
        {
            foreach (string token in script[i].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // The first character is the sign, and the rest must name a KeyCode, or Enum.Parse
                // throws.
                KeyCode key = Enum.Parse<KeyCode>(token.Substring(1));
                if (token[0] == '+')
                {
                    // The just-pressed mark lasts one frame, but the key stays held until a '-'
                    // token releases it.
                    Host.Press(key);
                }
                else
                {
                    Host.Release(key);
                }
            }
            StringWriter logged = new StringWriter();
            // Output from the scripts during the step is captured and then restored, so their
            // lines print below the step's summary.
            Console.SetOut(logged);
            Host.Run(0.5);
            Console.SetOut(console);
            // level.enemy == null is also true once the enemy is destroyed, which prints
            // "destroyed" instead of reading its components.
            Console.WriteLine($"{(i + 1) * 0.5:F1}s {script[i],-20} player at {(Vector2)level.player.transform.position}, door at " +
                $"{(Vector2)level.door.transform.position}, time scale {Time.timeScale}, enemy {(level.enemy == null ? "destroyed" : "health " +
                level.enemy.GetComponent<EnemyHealth>().health + ", sorting layer " + level.enemy.GetComponent<SpriteRenderer>().sortingLayerName)}");
            // Repeated lines print once with their count, in the order they first appeared.
            foreach (var line in logged.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).GroupBy(l => l))
            {
                Console.WriteLine($"    {line.Key} (x{line.Count()})");
            }
        }
    }
}
