// Plays the game as its start does: the start's own scenes and typed commands, a fresh progress file, and
// the scripts' static state as a new run has it.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

sealed class Play
{
    /// <summary>
    /// One progress file per test process, so no other process reads or overwrites it.
    /// </summary>
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".txt");
    readonly StringWriter output = new StringWriter();

    public Play(string platform = "LinuxPlayer", bool keepProgress = false, int highStage = 0)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        if (!keepProgress) File.Delete(prefs);
        if (highStage > 0) PlayerPrefs.SetInt("highStage", highStage);
        // These statics outlive a test, so each one starts from the values a new run has.
        stageControl.PF = 0;
        stageControl.Stage = 1;
        stageControl.bombFlag = false;
        titleControl.State = 0;
        Game.Open(platform, output);
    }

    // Runs typed commands; returns what the start printed meanwhile.
    public string Run(params string[] commands)
    {
        // Only the output after this point is returned.
        int from = output.GetStringBuilder().Length;
        foreach (var command in commands) Game.Command(command);
        return output.ToString().Substring(from);
    }

    // The last screen printed.
    public string Screen
    {
        get
        {
            string all = output.ToString();
            // A screen starts on a line beginning with "[". With none, LastIndexOf gives -1 and
            // the whole output is returned.
            return all.Substring(all.LastIndexOf("\n[", StringComparison.Ordinal) + 1);
        }
    }

    // From the title to stage n's aiming: Play, the stage's button, its story if it has one, the intro.
    public string ToStage(int n)
    {
        // Eight stage buttons to a row, 110 apart. Stage 10 is at column 1, row 1, so the click is
        // at 170 220.
        return Run("click 540 500", "click " + (60 + 110 * ((n - 1) % 8)) + " " + (110 + 110 * ((n - 1) / 8)), "wait 30");
    }
}
