// Builds the scene as the example does, with its own prefs folder, and plays it with the
// example's commands.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs");

    // A first start: no saved settings, the statics as a new process has them.
    public static void Start(bool android = false, int seed = 1, bool keep_prefs = false)
    {
        if (!keep_prefs && Directory.Exists(Prefs)) Directory.Delete(Prefs, true);
        Application.persistentDataPath = Prefs;
        Main.BigBoomMode = Main.OneLifeMode = Main.mobile = false;
        Main.difficult = 0;
        Program.Start(android, seed);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Assert.Equal("", Program.Execute(line));
    }

    // A level up: the new game clicked and its loading waited out.
    public static void NewGame(string difficulty = "0.02", bool android = false, int seed = 1)
    {
        Start(android, seed);
        Do("click MainMenu.StartNewGame " + difficulty, "wait 9");
        Assert.True(Main.pl.canmove);
    }

    // Puts the player on the trigger where walking there would take long.
    public static void MoveTo(Vector3 position)
    {
        Main.pl.transform.position = position;
        Engine.Step();
    }
}
