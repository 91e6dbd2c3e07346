using UnityEngine;
using Xunit;

// The stairs, the results, death, the pause menu, and the timer, music, footsteps and sprites.
public class EndTests
{
    /// <summary>
    /// Stands on the stairs cell (object 1), checks the advice text is up, then uses it and waits
    /// out the change of level.
    /// </summary>
    static void TakeStairs()
    {
        Play.MoveTo(Level1.Find(obj: 1));
        Assert.True(Main.pl_g.advice_text.activeSelf);
        Play.Do("press Use", "wait 12");
    }

    [Fact]
    public void StairsLeadToTheNextLevelAndAfterTheLastToTheResults()
    {
        Play.Start();
        // One step up from the default sets three levels, so the third use of the stairs opens the
        // results.
        Play.Do("click MainMenu.EnterNewGameMenu", "click MainMenu.LevelCountSlider true", "click MainMenu.StartNewGame 0.03", "wait 9");
        TakeStairs();
        // After the first stairs: level index 1, score 100 and four bombs.
        Assert.Equal((1, 100, 4), (Main.level.id_level, Main.pd.score, Main.pd.bomb));
        Assert.Equal("Level 2", Main.pl_g.map.level_text.text);
        Assert.True(Main.pl.canmove);
        TakeStairs();
        // The clock is set so the results read minutes then seconds: M 1 and T 5 give "Time 1:5".
        Main.level.T = 5; Main.level.M = 1;
        Play.MoveTo(Level1.Find(obj: 1));
        Play.Do("press Use", "wait 6");
        Assert.True(Main.main_menu.Result_gui.activeSelf);
        // Score 300 is 100 for each of the three uses of the stairs.
        Assert.Equal(("Time 1:5", "Score 300", "3 HARD"), (Main.main_menu.t_r.text, Main.main_menu.sc_r.text, Main.main_menu.c_r.text));
        // Reaching the results saves completion and the record in the prefs.
        Assert.Equal((1, 300), (PlayerPrefs.GetInt("complete_game"), PlayerPrefs.GetInt("max_record")));
        // The results play the menu clip again.
        Assert.Same(Main.music_c.main_clip, Main.music_c.as_music.clip);
        Play.Do("click MainMenu.ExitFromResults");
        Assert.True(Main.main_menu.Main_menu.activeSelf);
    }

    [Fact]
    public void DeathWithASpareLifeTeleportsToALightElseBackToTheMenu()
    {
        Play.NewGame(seed: 3);
        string clock = Main.pl_g.Timer_t.text;
        // Five units below the player kills; the first death spends the one spare life, leaving
        // count_live 0 and hp back at 100.
        Play.MoveTo(Main.pl.transform.position + new Vector3(0, -5, 0));
        Play.Do("wait 7");
        Assert.Equal((0, 100), (Main.pd.count_live, Main.pd.hp));
        Vector3 at = Main.pl.transform.position;
        // The respawn is one unit above the parent of one of the level's lights.
        Assert.Contains(Main.level.light_pos, l => Vector3.Distance(l.parent.position + Vector3.up, at) < 0.01f);
        Assert.True(Main.pl.canmove);
        Play.Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
        Assert.True(Vector3.Distance(at, Main.pl.transform.position) > 1);
        // A second death has no spare life, so the sprites hide and one decal stays.
        Play.MoveTo(Main.pl.transform.position + new Vector3(0, -5, 0));
        Assert.False(Main.pl.Sprites_obj.activeSelf);
        Assert.Single(Main.All_decals);
        Play.Do("wait 8");
        Assert.True(Main.main_menu.Main_menu.activeInHierarchy);
        Assert.False(Main.pl_g.gameObject.activeSelf);
        // Going back to the menu empties the spawner list.
        Assert.Empty(Main.level.spawns);
        Play.Do("click MainMenu.StartNewGame 0.02", "wait 9");
        // A new game's clock reads the same as the first one did, so the timer starts again from
        // zero.
        Assert.Equal(clock, Main.pl_g.Timer_t.text);
    }

    [Fact]
    public void PauseStopsTimeOpensSoundAndInputAndResumesOrLeaves()
    {
        Play.NewGame();
        Play.Do("press Menu");
        // Pausing stops time and the player.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Main.pl.canmove);
        Play.Do("click PlayerGUI.OnSoundMini", "set Mini_master_slider -10");
        Assert.Equal(-10f, Main.v_master);
        Play.Do("click PlayerGUI.BaclMiniMenu Pause_sound", "click PlayerGUI.OnMiniInput", "set Mini_sensitivity_slider 8");
        Assert.Equal(8f, Main.pl.cam_speed);
        Play.Do("click PlayerGUI.BaclMiniMenu Pause_input", "click PlayerGUI.OffMiniMenu");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Main.pl.canmove);
        Play.Do("press Menu", "click PlayerGUI.BackMainMenu", "wait 6");
        Assert.True(Main.main_menu.Main_menu.activeInHierarchy);
        // Leaving from the pause menu doesn't mark the game complete.
        Assert.Equal(0, PlayerPrefs.GetInt("complete_game"));
    }

    [Fact]
    public void TimerMusicFootstepsAndSpritesFacingTheCamera()
    {
        Play.Start();
        Assert.Same(Main.music_c.main_clip, Main.music_c.as_music.clip);
        Play.Do("click MainMenu.StartNewGame 0.01", "wait 9");
        Main.level.T = 58;
        // T 58 plus two seconds rolls over to one minute: "Time 1:0".
        Play.Do("wait 2");
        Assert.Equal("Time 1:0", Main.pl_g.Timer_t.text);
        var steps = Main.pl.Sprites_obj.GetComponent<PlayerSound>();
        Assert.False(steps.legs_0.isPlaying || steps.legs_1.isPlaying);
        // Turning the camera starts both footstep sources with a clip from the steps list.
        Play.Do("axis Mouse X 1", "wait 0.5", "axis Mouse X 0", "wait 1");
        Assert.Contains(steps.legs_0.clip, steps.steps);
        Assert.True(steps.legs_0.isPlaying && steps.legs_1.isPlaying);
        Vector3 to_camera = Main.pl.cam_obj.transform.position - Main.pl.Sprites_obj.transform.position;
        Vector3 facing = Main.pl.Sprites_obj.transform.rotation * Vector3.forward;
        // Only the horizontal direction counts; a dot above 0.99 keeps the sprites within about 8
        // degrees of facing the camera.
        Assert.True(Vector3.Dot(new Vector3(to_camera.x, 0, to_camera.z).normalized, facing) > 0.99f);
    }
}
