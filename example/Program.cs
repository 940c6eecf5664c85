/*
 * Builds the level, caches the objects it reports on, then reads commands until input ends,
 * something quits or the scene changes. A line starting with a number runs that many frames
 * holding the listed keys, with an optional "mouse x y" that stays for later lines. A line
 * starting with ui calls a menu method and runs one frame. Each line ends with one status line.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: builds the level, then runs the commands read on standard input, as README.md tells.
public static class Program
{
    public static void Main()
    {
        Level.Build();
        var player = Level.Find("Player").GetComponent<PlayerController>();
        var light = Level.Find("Player light").GetComponent<Light>();
        var timer = Level.Find("Timer").GetComponent<Image>();
        var menu = Level.Find("Menu").GetComponent<UIController>();
        var shown = new[] { "Lives", "Cat", "Main Camera", "Cursor" }.Select(name => Level.Find(name).transform).ToArray();
        // The centre of the 800 x 600 screen that the camera uses.
        var mouse = new Vector3(400, 300, 0);
        var quit = false;
        Application.quitting += () => quit = true;

        for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var frames = 1;
            var keys = new KeyCode[0];
            if (words.Length == 0)
                continue;
            if (words[0] != "ui")
            {
                frames = int.Parse(words[0]);
                var mouseAt = Array.IndexOf(words, "mouse");
                // For "20 D Space mouse 600 300": 20 frames, keys D and Space, mouse at (600,
                // 300).
                if (mouseAt > 0)
                    mouse = new Vector3(float.Parse(words[mouseAt + 1]), float.Parse(words[mouseAt + 2]), 0);
                // Key names must be exactly A, D, E or Space, or Enum.Parse throws.
                keys = words.Skip(1).TakeWhile(word => word != "mouse").Select(Enum.Parse<KeyCode>).ToArray();
            }
            else if (words[1] == "LoadScene")
                menu.LoadScene(words[2]);
            else if (words[1] == "QuitGame")
                menu.QuitGame();
            else
            {
                // Any other ui command toggles the root object named by its third word, as in "ui
                // toggle PauseMenu".
                var target = Level.Find(words[2]);
                menu.ToggleGameObject(target);
                Console.WriteLine($"{target.name} active {target.activeSelf}");
            }

            // A menu button is clicked within a frame, so its scene load lands at that frame's end.
            for (var i = 0; i < frames && SceneManager.GetActiveScene().name == Level.SceneName; i++)
                Engine.Frame(mouse, keys);
            Console.WriteLine($"t {Time.time:F2} player {player.transform.position} grounded {player.isGrounded} " +
                $"life {player.life} icons {shown[0].childCount} canMove {player.canMove} light {light.intensity:F2} " +
                $"timer {timer.fillAmount:F2} cat {shown[1].position} camera {shown[2].position} " +
                $"cursor {shown[3].position} scene {SceneManager.GetActiveScene().name}");
            // Loading clears every object, so the cached ones no longer belong to a scene and the
            // run ends.
            if (quit || SceneManager.GetActiveScene().name != Level.SceneName)
            {
                Console.WriteLine(quit ? "quit" : $"loaded {SceneManager.GetActiveScene().name}");
                return;
            }
        }
    }
}
