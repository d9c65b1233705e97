using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the game's scene and runs it, one typed command a line (click NAME,
/// key KEYCODE, tap, wait SECONDS, quit), printing the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene scene = GameScene.Start(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"), true);
        Console.WriteLine(scene.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit")
                break;
            if (words[0] == "click")
            {
                if (!Host.Click(arg)) Console.WriteLine("no active button named '" + arg + "'");
                Host.Frame();
            }
            else if (words[0] == "key" && Enum.TryParse(arg, out KeyCode key))
            {
                Host.PressKey(key);
                Host.Frame();
            }
            else if (words[0] == "tap")
            {
                Host.Tap();
                Host.Frame();
            }
            else if (words[0] == "wait" && float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
            {
                Host.Run(seconds);
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim() + " (click NAME, key KEYCODE, tap, wait SECONDS, quit)");
                continue;
            }
            Console.WriteLine(scene.Screen());
        }
        Host.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
    }
}
