/*
 * Checks the drop rules by making a box or an enemy drop again and again and collecting the item
 * ids. Drops makes a box 50 units ahead of the start, clears the item list so its first entry is
 * the new drop, and breaks the box.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on: what boxes and enemies drop, and lives.
public class RuleTests
{
    static int Drops(int id_box)
    {
        var box = Object.Instantiate(Main.level.Prefabs_Boxs[id_box], Main.pl.start_pos + new Vector3(0, 0, 50), Quaternion.identity);
        Main.All_items.Clear();
        box.GetComponent<Box>().SpawnAndDestroy();
        // Assumes the box dropped at least one item; an empty list throws here.
        return Main.All_items[0].id_item;
    }

    [Fact]
    public void BoxesGiveBombsOrBatteriesWhenShortAndNoHealthInOneLife()
    {
        Play.NewGame();
        Main.pd.bomb = 1;
        // With one bomb, box 0 drops item 2 and box 1 drops item 7. With three bombs and one
        // battery they drop items 3 and 8.
        Assert.Equal((2, 7), (Drops(0), Drops(1)));
        Main.pd.bomb = 3; Main.flashlight.battery = 1;
        Assert.Equal((3, 8), (Drops(0), Drops(1)));
        Main.flashlight.battery = 3;
        Main.OneLifeMode = true;
        var seen = new HashSet<int>();
        // Sixty breaks per box give the random choice room to show that items 0 and 9, which raise
        // hp, never appear in One Life.
        for (int i = 0; i < 60; i++) { seen.Add(Drops(0)); seen.Add(Drops(1)); }
        Assert.DoesNotContain(0, seen);
        Assert.DoesNotContain(9, seen);
        Assert.Contains(1, seen);
    }

    [Fact]
    public void EnemiesDropNoMapOnceItIsOpenAndNoHealthInOneLife()
    {
        Play.NewGame();
        var enemy = Level1.FirstEnemy();
        Main.pl_g.map.OpenAllMap();
        Main.OneLifeMode = true;
        var seen = new HashSet<int>();
        // Two hundred rolls are made because an enemy may drop nothing, and only rolls that drop
        // something are counted.
        for (int i = 0; i < 200; i++)
        {
            Main.All_items.Clear();
            enemy.SpawnItems();
            if (Main.All_items.Count > 0) seen.Add(Main.All_items[0].id_item);
        }
        Assert.DoesNotContain(16, seen);
        Assert.DoesNotContain(0, seen);
        Assert.Contains(15, seen);
    }

    [Fact]
    public void AnAttackThatEndsTheLastLifeKillsAndOneLifeKillsAtOnce()
    {
        Play.NewGame();
        var enemy = Level1.FirstEnemy();
        enemy.suicide = false;
        Main.OneLifeMode = true;
        Main.pd.count_live = 0;
        // Touching the enemy in One Life with no lives left ends the player at once.
        Play.MoveTo(enemy.transform.position);
        Assert.Equal(0, Main.pd.hp);
        Assert.False(Main.pl.Sprites_obj.activeSelf);
        Assert.True(Main.pl.blood_anim.isPlaying);
    }
}
