/*
 * Checks the level generator through Generate, which restarts the game with a seed and a
 * difficulty and then builds a fresh list of level data up to the wanted index. One test checks
 * where objects sit and how many there are, against formulas in difficulty and index. The other
 * flood-fills the floor from the first room to show that every room can be reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Builds earlier_levels + 1 levels into an empty list and returns the last one, so the index
    /// the formulas see equals earlier_levels: Generate(0.03f, 5) makes six levels and returns the
    /// sixth.
    /// </summary>
    static Level.leveldata Generate(float difficult, int earlier_levels, int seed = 1)
    {
        Play.Start(seed: seed);
        Main.difficult = difficult;
        Main.level.leveldatas = new System.Collections.Generic.List<Level.leveldata>();
        for (int i = 0; i <= earlier_levels; i++) Main.level.GenerateLevelData();
        return Main.level.leveldatas[earlier_levels];
    }

    static int Count(int[,] grid, int value) => grid.Cast<int>().Count(v => v == value);

    [Theory]
    [InlineData(0.01f, 0)]
    [InlineData(0.03f, 5)]
    public void LevelDataPutsEveryObjectOnFloorInTheNumbersOfItsFormulas(float difficult, int index)
    {
        var ld = Generate(difficult, index);
        int size = Main.level.size;
        int stairs_x = -1, stairs_y = -1;
        for (int x = 0; x < size; x++)
            for (int y = 0; y < size; y++)
            {
                if (ld.object_block[x, y] != 0) Assert.Equal(1, ld.main_block[x, y]);
                if (ld.object_block[x, y] == 1) { stairs_x = x; stairs_y = y; }
            }
        // Reads all eight neighbours of the object-1 cell, so it relies on that cell never lying
        // on the grid's edge.
        for (int x = stairs_x - 1; x <= stairs_x + 1; x++)
            for (int y = stairs_y - 1; y <= stairs_y + 1; y++)
                Assert.NotEqual(0, ld.main_block[x, y]);
        Assert.Equal(1, Count(ld.object_block, 1));
        // For 0.03 at index 5, (0.15 + 0.3) × 5 = 2.25 truncates to 2, giving 4 cells. At index 0
        // every formula falls back to its base count of 2, 60 or 1.
        Assert.Equal(2 + (int)((0.15f + difficult * 10f) * index), Count(ld.object_block, 2));
        Assert.Equal(60 - (int)((0.4f + difficult * 5f) * index), Count(ld.object_block, 3));
        Assert.Equal(16, Count(ld.object_block, 4));
        // Floor value 2 and object 5 share one count. For 0.03 at index 5, (0.2 + 0.15) × 5 = 1.75
        // truncates to 1, giving 2 in total.
        Assert.Equal(1 + (int)((0.2f + difficult * 5f) * index), Count(ld.main_block, 2) + Count(ld.object_block, 5));
    }

    [Fact]
    public void EveryRoomIsJoinedToTheOthersAlsoWhenItLiesLeftOfTheLastOnTheSameRow()
    {
        var ld = Generate(0, 0, seed: 59);
        var seen = new bool[Main.level.size, Main.level.size];
        var open = new System.Collections.Generic.Stack<(int x, int y)>();
        open.Push((ld.room_data[0].x, ld.room_data[0].y));
        while (open.Count > 0)
        {
            var (x, y) = open.Pop();
            // Neighbours are pushed without a bounds check, so the fill relies on floor never
            // touching the grid's edge; a step past it would index outside the array.
            if (ld.main_block[x, y] == 0 || seen[x, y]) continue;
            seen[x, y] = true;
            open.Push((x + 1, y)); open.Push((x - 1, y)); open.Push((x, y + 1)); open.Push((x, y - 1));
        }
        Assert.All(ld.room_data, r => Assert.True(seen[r.x, r.y]));
    }
}
