/*
 * Plays runs from a new game: loading, building the first level, the controls and the flashlight,
 * with bomb fights in FightTests. Most tests begin with Play.NewGame, which starts fresh, clicks a
 * new game at difficulty 0.02 and waits out the loading, so the player is free to move on the
 * first level.
 */
using UnityEngine;
using Xunit;

// A run from a new game to the results or to death.
public class RunTests
{
    [Fact]
    public void NewGameLoadsGeneratesAndBuildsTheFirstLevel()
    {
        Play.Start();
        Play.Do("click MainMenu.StartNewGame 0.01");
        // Right after the click the hide panel covers the screen and the menu is gone. After the
        // 9-second wait the panel is lifted.
        Assert.True(Main.Hide_panel.GetBool("Hide"));
        Assert.False(Main.main_menu.gameObject.activeSelf);
        Play.Do("wait 9");
        Assert.False(Main.Hide_panel.GetBool("Hide"));
        // All of the run's level data is generated before play starts, 9 entries here.
        Assert.Equal(9, Main.level.leveldatas.Count);
        var ld = Level1.Data;
        int spawners = 0;
        // 40 is the grid size. A floor plane exists for exactly the cells whose floor value is
        // nonzero.
        for (int x = 0; x < 40; x++)
            for (int y = 0; y < 40; y++)
            {
                Assert.Equal(ld.main_block[x, y] != 0, Main.level.Planes[x, y] != null);
                if (ld.object_block[x, y] == 2) spawners++;
            }
        Vector3 p = Main.pl.transform.position;
        // World units divide by 5 into cells, since Level1.Cell lays cells 5 apart: x = 47.5 falls
        // in cell 9.
        Assert.Equal(1, ld.main_block[(int)p.x / 5, (int)p.z / 5]);
        // There is one spawner for each object 2 and one light for each object 4, of which
        // LevelTests counts 16.
        Assert.Equal((spawners, 16), (Main.level.spawns.Count, Main.level.light_pos.Count));
        Assert.Contains(Main.music_c.as_music.clip, Main.music_c.Random_music);
        Assert.True(Main.flashlight.on && Main.pl_g.map.st_map && Main.pl_g.gameObject.activeSelf && Main.pl.canmove);
        Assert.Equal("Level 1", Main.pl_g.map.level_text.text);
        // T counts whole seconds of play, so a two-second wait adds 2.
        int t = Main.level.T;
        Play.Do("wait 2");
        Assert.Equal(t + 2, Main.level.T);
    }

    [Fact]
    public void TestSecondLocationStartsAtTheThirdOfSixLevels()
    {
        Play.Start();
        Play.Do("click MainMenu.TestSecondLocation 0.02", "wait 9");
        // The second location starts at index 2 of six levels and is labelled Level 3.
        Assert.Equal((6, 2), (Main.level.leveldatas.Count, Main.level.id_level));
        Assert.Equal("Level 3", Main.pl_g.map.level_text.text);
        Assert.True(Main.pl.canmove);
    }

    [Fact]
    public void ControlsMoveTurnRunTireAndSetTheCamera()
    {
        Play.NewGame();
        Vector3 start = Main.pl.transform.position;
        Play.Do("axis Vertical 1", "axis Horizontal 1", "wait 0.5", "axis Vertical 0", "axis Horizontal 0");
        // Walk speed 2 for 0.5 s gives about 1 unit, and the range leaves some slack.
        Assert.InRange(Vector3.Distance(start, Main.pl.transform.position), 0.9f, 1.2f);
        Play.Do("axis Mouse X 1", "axis Mouse X 0");
        // One frame of Mouse X at 1 turns by the default sensitivity of 3.
        Assert.Equal(3f, Main.pl.RotX);
        Play.Do("hold Run", "wait 1");
        Assert.Equal(3f, Main.pl.speed);
        // After a second of running, stamina sits near 95.
        Assert.InRange(Main.pd.stamina, 94f, 96f);
        Main.pd.stamina = 0.01f;
        Play.Do("wait 0.1");
        Assert.Equal(2f, Main.pl.speed);
        // Near-empty stamina drops the player to walking, and pressing Run again at once does not
        // resume running. After 4 s of rest, holding Run runs again.
        Play.Do("release Run", "press Run");
        Assert.Equal(2f, Main.pl.speed);
        Play.Do("wait 4", "hold Run");
        Assert.Equal(3f, Main.pl.speed);
        Play.Do("axis Mouse ScrollWheel 1", "axis Mouse ScrollWheel 0");
        // One scroll step puts the camera at local (0, 4, -2). Select then sets the camera height
        // to 3.
        Assert.Equal(new Vector3(0, 4, -2), Main.pl.cam_obj.transform.localPosition);
        Play.Do("press Select");
        Assert.Equal(3, Main.pl.height_camera);
        // F1 hides the HUD object, and a second press shows it again.
        Play.Do("key F1");
        Assert.False(Main.pl_g.gameObject.activeSelf);
        Play.Do("key F1");
        Assert.True(Main.pl_g.gameObject.activeSelf);
    }

    [Fact]
    public void FlashlightTogglesChangesModeDrainsAndChangesBattery()
    {
        Play.NewGame();
        Play.Do("press Flashlight");
        Assert.False(Main.flashlight.flash_light.gameObject.activeSelf);
        // A one-second hold changes the mode, with range 25, and leaves the light off instead of
        // toggling it.
        Play.Do("hold Flashlight", "wait 1", "release Flashlight");
        Assert.Equal((1, 25f), (Main.flashlight.mode, Main.flashlight.flash_light.range));
        Assert.False(Main.flashlight.on);
        Play.Do("press Flashlight");
        float energy = Main.flashlight.energy;
        Play.Do("wait 2");
        // The light drains about 1 energy per second while on.
        Assert.InRange(Main.flashlight.energy, energy - 2.2f, energy - 1.8f);
        Main.flashlight.energy = 0.05f;
        Play.Do("wait 0.2");
        // An empty charge with a battery left uses that battery: the battery count goes to 0, the
        // maximum stays 100 and energy refills above 99. The next empty charge, with no battery
        // left, turns the light off.
        Assert.Equal((0, 100f), (Main.flashlight.battery, Main.flashlight.max_energy));
        Assert.True(Main.flashlight.energy > 99);
        Main.flashlight.energy = 0.05f;
        Play.Do("wait 0.2");
        Assert.False(Main.flashlight.on || Main.flashlight.flash_light.gameObject.activeSelf);
    }
}

/// <summary>
/// Bomb checks on a level from Play.NewGame. BoxWith picks the first active box with the given
/// durability and returns null when there is none.
/// </summary>
public class FightTests
{
    static GameObject BoxWith(int durability) =>
        Level1.Tagged("Box").Find(b => b.GetComponent<Box>().durability == durability);

    [Fact]
    public void BombIsThrownCountsDownAndHurtsThePlayerAndBreaksBoxes()
    {
        Play.NewGame();
        var strong = BoxWith(2);
        Play.MoveTo(strong.transform.position);
        Play.Do("press Bomb");
        var bomb = Level1.Tagged("Bomb")[0].GetComponent<Bomb>();
        // The HUD shows 2 bombs left, and the new bomb's countdown shows 3.
        Assert.Equal(("2", "3"), (Main.pl_g.bomb_t.text, bomb.timer_t.text));
        Play.Do("wait 3");
        // At 3 s the blast leaves the player at 75 hp, takes one durability from the box, switches
        // it to the broken material and stuns the player for about 2 s.
        Assert.Equal((75, 1), (Main.pd.hp, strong.GetComponent<Box>().durability));
        Assert.Same(strong.GetComponent<Box>().broken, strong.GetComponent<Box>().mr.material);
        Assert.False(Main.pl.canmove);
        Play.Do("wait 2");
        Assert.True(Main.pl.canmove);
        int boxes = Level1.Tagged("Box").Count, score = Main.pd.score;
        Play.Do("press Bomb", "wait 3.1");
        // A destroyed Unity object is not a C# null, so the conditional uses Unity's bool test to
        // turn it into one.
        Assert.Null(strong ? strong : null);
        // Each box that is gone adds 50 to the score.
        Assert.Equal(score + 50 * (boxes - Level1.Tagged("Box").Count), Main.pd.score);
        Assert.NotEmpty(Level1.Tagged("Item"));
        Play.Do("wait 7");
        // Bombs stay in the scene for a while after they explode and are gone within 10 s.
        Assert.Empty(Level1.Tagged("Bomb"));
    }

    [Fact]
    public void BombSparesAShieldKillsInOneLifeAndGrowsInBigBoom()
    {
        Play.NewGame();
        Main.pl.shield = true;
        Play.Do("press Bomb", "wait 3.1");
        // A shield blocks all bomb damage.
        Assert.Equal(100, Main.pd.hp);
        Main.pl.shield = false;
        Main.OneLifeMode = true;
        Main.BigBoomMode = true;
        Play.Do("press Bomb");
        // Index 1 is used because the first bomb is still in the scene. BigBoom doubles the bomb's
        // size.
        Assert.Equal(new Vector3(2, 2, 2), Level1.Tagged("Bomb")[1].transform.localScale);
        Play.Do("wait 3.1");
        Assert.Equal(0, Main.pd.hp);
        Assert.False(Main.pl.Sprites_obj.activeSelf);
    }

    [Fact]
    public void BombKnocksAStrongEnemyAndKillsAWeakOneForScore()
    {
        Play.NewGame();
        var enemy = Level1.FirstEnemy();
        enemy.hp = 80;
        Main.pl.shield = true;
        Play.MoveTo(enemy.transform.position);
        Play.Do("press Bomb", "wait 3.1");
        // The blast takes 50 from 80, leaving 30, and turns off the nav agent as a knockback. The
        // shield keeps the player unhurt.
        Assert.Equal(30, enemy.hp);
        Assert.False(enemy.nma.enabled);
        Play.MoveTo(enemy.transform.position);
        Play.Do("press Bomb", "wait 3.1");
        Assert.True(enemy.dead);
        Assert.Equal(100, Main.pd.score);
        Play.Do("wait 4");
        Assert.Null(enemy ? enemy : null);
        // The spawner's slot is cleared once its enemy is removed.
        Assert.Null(enemy.mother.Spawned);
    }
}
