// Builds the scene as the example does, with its own prefs folder, and plays it with the
// example's commands.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// One folder for every test; the assembly runs tests one at a time, so each Start may wipe it.
    /// </summary>
    public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs");

    // A first start: no saved settings, the statics as a new process has them.
    public static void Start(bool android = false, int seed = 1, bool keep_prefs = false)
    {
        // Deleting the folder makes the start see no saved settings.
        if (!keep_prefs && Directory.Exists(Prefs)) Directory.Delete(Prefs, true);
        Application.persistentDataPath = Prefs;
        // These statics outlive a Start in the same process, so they are reset here.
        Main.BigBoomMode = Main.OneLifeMode = Main.mobile = false;
        Main.difficult = 0;
        Program.Start(android, seed);
    }

    public static void Do(params string[] lines)
    {
        // Every command must return an empty string; any other text fails the test and shows as
        // the actual value.
        foreach (var line in lines) Assert.Equal("", Program.Execute(line));
    }

    // A level up: the new game clicked and its loading waited out.
    public static void NewGame(string difficulty = "0.02", bool android = false, int seed = 1)
    {
        Start(android, seed);
        // Nine seconds cover the loading.
        Do("click MainMenu.StartNewGame " + difficulty, "wait 9");
        Assert.True(Main.pl.canmove);
    }

    // Puts the player on the trigger where walking there would take long.
    public static void MoveTo(Vector3 position)
    {
        Main.pl.transform.position = position;
        // One step so the triggers at the new place run.
        Engine.Step();
    }
}

public static class Level1
{
    public static Level.leveldata Data => Main.level.leveldatas[Main.level.id_level];

    /// <summary>
    /// Cells are 5 units wide: cell (2, 3) gives (12.5, 1, 17.5).
    /// </summary>
    public static Vector3 Cell(int x, int y) => new Vector3(5 * x + 2.5f, 1, 5 * y + 2.5f);

    // The centre of the first cell of the level whose floor or object is the value.
    public static Vector3 Find(int floor = -1, int obj = -1)
    {
        // x outer and y inner, so the first match is the lowest x; -1 matches only a cell holding
        // -1.
        for (int x = 0; x < Main.level.size; x++)
            for (int y = 0; y < Main.level.size; y++)
                if (Data.main_block[x, y] == floor || Data.object_block[x, y] == obj) return Cell(x, y);
        throw new System.Exception("not in this level");
    }

    /// <summary>
    /// Inactive objects are left out.
    /// </summary>
    public static System.Collections.Generic.List<GameObject> Tagged(string tag) =>
        new System.Collections.Generic.List<GameObject>(System.Linq.Enumerable.Where(Engine.SceneObjects, o => o.tag == tag && o.activeInHierarchy));

    // The item prefab with the id, from the boxes' lists.
    public static GameObject ItemPrefab(int id)
    {
        foreach (var box in Main.level.Prefabs_Boxs)
            foreach (var item in box.GetComponent<Box>().Prefabs_item)
                if (item.GetComponent<Item>().id_item == id) return item;
        throw new System.Exception("no item " + id);
    }

    // An item dropped where the player stands, as a broken box drops it.
    public static void Drop(int id)
    {
        var item = Object.Instantiate(ItemPrefab(id), Main.pl.transform.position, Quaternion.identity);
        item.GetComponent<Item>().StartItem();
        Engine.Step();
    }

    // Waits until a spawner's timer has run out and its enemy is out.
    public static Enemy FirstEnemy()
    {
        // Up to 60 one-second runs.
        for (int i = 0; i < 60; i++)
        {
            foreach (var s in Main.level.spawns) if (s.Spawned != null) return s.Spawned.GetComponent<Enemy>();
            Engine.Run(1);
        }
        throw new System.Exception("no enemy came out");
    }
}
