// The game's start, doing the Unity player's part: it registers the two scenes (Scenes.cs), loads "Title",
// reads typed commands from standard input, runs the frames at 60 a second of game time and prints the
// screen after each frame that shows something new, with the sounds, loads and Game Center calls between.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Game
{
    static TextWriter output;
    static string lastScreen;

    // The first argument, if any, names the platform: Android, IPhonePlayer, ...
    public static void Main(string[] args)
    {
        Open(args.Length > 0 ? args[0] : "LinuxPlayer", Console.Out);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Command(line);
    }

    public static void Open(string platform, TextWriter writer)
    {
        output = writer;
        lastScreen = null;
        Engine.Reset();
        Engine.platform = Enum.Parse<RuntimePlatform>(platform, true);
        Engine.Reported = text => output.WriteLine(text);
        Engine.AddScene("Title", Scenes.Title);
        Engine.AddScene("Stage", Scenes.Stage);
        Engine.Load("Title");
        Run(1);
    }

    // click X Y, key NAME [S], touch X Y, tilt X Y Z, wait S: a click or a touch is seen by the next frame,
    // and the one after shows what it did
    public static void Command(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (word.Length == 0 ? "" : word[0])
            {
                case "click": Engine.click = new Vector2(Number(word[1]), Number(word[2])); Run(2); break;
                case "touch": Engine.touch = new Vector2(Number(word[1]), Number(word[2])); Run(2); break;
                case "tilt": Engine.tilt = new Vector3(Number(word[1]), Number(word[2]), Number(word[3])); break;
                case "wait": Run(Frames(Number(word[1]))); break;
                case "key":
                    var key = Enum.Parse<KeyCode>(word[1], true);
                    Engine.keys.Add(key);
                    Engine.keysDown.Add(key);
                    Run(word.Length > 2 ? Frames(Number(word[2])) : 1);
                    Engine.keys.Remove(key);
                    break;
                case "": break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("bad command: " + line);
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds * Engine.FramesPerSecond)); }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
            string screen = ScreenText();
            if (screen != lastScreen) output.WriteLine(lastScreen = screen);
        }
    }

    // The scene, then what it shows, one thing a line, counted when repeated.
    static string ScreenText()
    {
        var lines = Engine.shown.GroupBy(s => string.Join(" / ", s.Split('\n', StringSplitOptions.RemoveEmptyEntries)))
            .Select(g => "  " + g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
        return "[" + Engine.shownLevel + "]\n" + string.Join("\n", lines);
    }
}
