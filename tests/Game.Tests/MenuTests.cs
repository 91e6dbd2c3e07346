/*
 * Drives the main menu through Play's text commands and checks both what is shown and what is
 * saved. Play.Start wipes the prefs folder unless keep_prefs is set, so a second Start with
 * keep_prefs reads back what the first one wrote; several tests use that order. Gamepad focus is
 * read from the EventSystem's selected object, and the resolution test calls the resolution GUI
 * directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The start, the menus, the options, Android, costumes, level count and modes.
public class MenuTests
{
    static GameObject Obj(string name) => GameObject.Find(name);
    /// <summary>
    /// The object the EventSystem has selected, which is where gamepad focus sits; it is null when
    /// nothing is selected.
    /// </summary>
    static GameObject Selected => ((EventSystem)Object.FindObjectOfType(typeof(EventSystem))).currentSelectedGameObject;

    [Fact]
    public void StartWritesTheDefaultsAndTheNextStartReadsThemBack()
    {
        Play.Start();
        Assert.True(Main.main_menu.Main_menu.activeInHierarchy);
        // A fresh start saves these defaults at once, so they can be read before any menu is
        // touched.
        Assert.Equal(3f, PlayerPrefs.GetFloat("sensitivity"));
        Assert.Equal(1, PlayerPrefs.GetInt("fullscreen"));
        Assert.Equal(4, PlayerPrefs.GetInt("resolution"));
        Assert.Equal(0, PlayerPrefs.GetInt("vsync"));
        Assert.True(PlayerPrefs.HasKey("master") && PlayerPrefs.HasKey("music") && PlayerPrefs.HasKey("effects"));
        Assert.True(PlayerPrefs.HasKey("max_record"));
        // These values are written between the two starts to show that Start loads saved prefs
        // rather than writing the defaults over them.
        PlayerPrefs.SetFloat("sensitivity", 7);
        PlayerPrefs.SetInt("max_record", 12000);
        Play.Start(keep_prefs: true);
        // The saved sensitivity comes back as the camera turn speed.
        Assert.Equal(7f, Main.pl.cam_speed);
        Assert.Equal(12000, Main.max_record);
    }

    [Fact]
    public void MenusOpenAndCloseWithTheFirstButtonSelectedOnAGamepad()
    {
        Play.Start();
        // With a gamepad present, each menu that opens is expected to move focus to its first
        // button.
        Input.SetJoysticks("Gamepad");
        Play.Do("click MainMenu.EnterNewGameMenu");
        // Fresh prefs give a record of 0.
        Assert.Equal("Max score 0", Main.main_menu.score_menu_text.text);
        Assert.Same(Main.main_menu.f_select_new_game, Selected);
        Play.Do("click MainMenu.OpenCostumeSelect");
        Assert.Same(Main.main_menu.f_costume_select, Selected);
        Play.Do("click MainMenu.ExitCostumeSelect", "click MainMenu.ReturnMainMenufromNewGame", "click MainMenu.OpenOption");
        Assert.Same(Main.main_menu.f_option, Selected);
        foreach (var (open, panel) in new[] { ("OpenSoundOption", "Sound_option"), ("OpenInputOption", "Input_option"), ("OpenGraphic", "Graphic_option") })
        {
            Play.Do("click MainMenu." + open);
            Assert.True(Obj(panel).activeSelf);
            Assert.False(Main.main_menu.option_menu.activeSelf);
            // Return takes the open panel's name, closes it, and selects the options page's first
            // button again.
            Play.Do("click MainMenu.ReturnInOption " + panel);
            Assert.Same(Main.main_menu.f_option, Selected);
        }
        Play.Do("click MainMenu.CloseOption", "click MainMenu.OpenCredits");
        Assert.Same(Main.main_menu.f_credits, Selected);
        Play.Do("click MainMenu.ReturnFromCredits");
        Assert.Same(Main.main_menu.f_main_menu, Selected);
        Play.Do("click MainMenu.ExitFromGame");
        // Exit asks the application to quit, and the flag records that request.
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void OptionsGoIntoTheMixerAndPrefsAndLastToTheNextStart()
    {
        Play.Start();
        // Slider values go straight into the mixer, so -30 on the music slider reads back as -30.
        Play.Do("click MainMenu.OpenOption", "click MainMenu.OpenSoundOption", "set Master_slider -20", "set Music_slider -30", "set Effects_slider -40");
        Main.am.GetFloat("Music", out float music);
        Assert.Equal(-30f, music);
        Play.Do("click MainMenu.ReturnInOption Sound_option", "click MainMenu.OpenInputOption", "set Sensitivity_slider 6");
        Play.Do("click MainMenu.ReturnInOption Input_option", "click MainMenu.OpenGraphic", "set Fullscreen_toggle false", "set Vsync_toggle true");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.vSyncCount);
        // One step down from the default id 4 gives id 3, which shows as 1600x900 and sets the
        // screen height to 900.
        Play.Do("click ResolutionOptionGUI.AddId -1");
        Assert.Equal("1600x900", Obj("Resolution_text").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(900, Screen.height);
        Play.Start(keep_prefs: true);
        Main.am.GetFloat("Master", out float master);
        Main.am.GetFloat("Effects", out float effects);
        // After a restart with kept prefs, the mixer levels, the sensitivity, fullscreen off,
        // vsync on and resolution id 3 all return.
        Assert.Equal((-20f, -40f, 6f, 0, 1, 3), (master, effects, Main.pl.cam_speed, Main.fullscreen, Main.vsync, Main.id_res));
    }

    /// <summary>
    /// Each row gives a start-up screen size, the index fitted to it, and the highest index the
    /// arrows may reach. 1024x600 fits index 0, so the arrows never leave it.
    /// </summary>
    [Theory]
    [InlineData(1920, 1080, 4, 4)]
    [InlineData(1440, 900, 2, 2)]
    [InlineData(1600, 900, 3, 3)]
    [InlineData(3840, 2160, 7, 7)]
    [InlineData(1024, 600, 0, 0)]
    public void ResolutionFitsTheScreenAndTheArrowsStopAtItsSize(int width, int height, int fitted, int highest)
    {
        Play.Start();
        Main.YourHeighStartScreen = height;
        Main.YourWidhtStartScreen = width;
        var res = Main.main_menu.res_op_gui;
        // YourResolution takes the height before the width.
        Assert.Equal(fitted, res.YourResolution(height, width));
        // Caps the arrows at the fitted size before any stepping starts.
        res.CheakMaxRes();
        res.Set_id = 0;
        // Nine steps up are more than any row needs, so the loop ends pinned at the cap; 1920x1080
        // stops at 4.
        for (int i = 0; i < 9; i++) res.AddId(1);
        Assert.Equal(highest, Main.id_res);
        // Nine steps down likewise end pinned at 0.
        for (int i = 0; i < 9; i++) res.AddId(-1);
        Assert.Equal(0, Main.id_res);
    }

    [Fact]
    public void AndroidHasFrameRateArrowsJoysticksAndScreenButtons()
    {
        // The android flag brings in the frame-rate arrows and the on-screen controls.
        Play.Start(android: true);
        Play.Do("click MainMenu.OpenOption", "click MainMenu.OpenGraphic", "click MaxFrameRate.AddId 1");
        // The first step up from fresh prefs sets 30 fps and saves index 1. The next step gives
        // 60, and stepping back shows 30 again.
        Assert.Equal((30, 1), (Application.targetFrameRate, PlayerPrefs.GetInt("MaxFrameRate")));
        Play.Do("click MaxFrameRate.AddId 1");
        Assert.Equal(60, Application.targetFrameRate);
        Play.Do("click MaxFrameRate.AddId -1");
        Assert.Equal("30", Main.main_menu.max_Frame_Rate.text.text);
        // StartNewGame takes the difficulty, and the 9-second wait covers the loading.
        Play.Do("click MainMenu.ReturnInOption Graphic_option", "click MainMenu.CloseOption", "click MainMenu.StartNewGame 0.02", "wait 9");
        Assert.True(Main.pl_g.Android_input.activeInHierarchy);
        Vector3 start = Main.pl.transform.position;
        Play.Do("axis Mouse X 1", "axis Mouse X 0");
        Assert.NotEqual(0f, Main.pl.RotX);
        // Half a second of forward input moves the player, and pressing Bomb spends one bomb,
        // leaving 2.
        Play.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0", "press Bomb");
        Assert.NotEqual(start, Main.pl.transform.position);
        Assert.Equal(2, Main.pd.bomb);
    }

    /// <summary>
    /// Rows give the max score, the costume picked and which of the three skins ends up shown. With
    /// 9999 and pick 1 skin 0 is still shown, because costume 1 needs 10000 and costume 2 needs
    /// 20000.
    /// </summary>
    [Theory]
    [InlineData(0, 0, true, false, false)]
    [InlineData(9999, 1, true, false, false)]
    [InlineData(10000, 1, false, true, false)]
    [InlineData(20000, 2, false, false, true)]
    public void CostumesUnlockWithTheMaxScoreAndWearGlassesUnderBigBoom(int record, int pick, bool skin0, bool skin1, bool skin2)
    {
        Play.Start();
        Main.max_record = record;
        // A completed game makes the BigBoom toggle available.
        Main.complete_game = 1;
        Play.Do("click MainMenu.EnterNewGameMenu", "set BigBoom true", "click MainMenu.OpenCostumeSelect", "click MainMenu.SelectCostume " + pick);
        Assert.Equal(new[] { skin0, skin1, skin2 }, System.Array.ConvertAll(Main.main_menu.Pl_skins, s => s.activeSelf));
        // With BigBoom on, the glasses show over any costume, and the player's animator is the one
        // on the sprite object.
        Assert.True(Main.pl.Glass_prefabs.activeSelf);
        Assert.Same(Main.pl.Sprites_obj.GetComponent<Animator>(), Main.pl.anim);
    }

    [Fact]
    public void LevelCountArrowsWrapAndModesShowOnceTheGameIsCompleted()
    {
        Play.Start();
        Play.Do("click MainMenu.EnterNewGameMenu");
        Assert.False(Main.main_menu.BigBoom_mode_obj.activeSelf);
        // One press with true sets the count to 3.
        Play.Do("click MainMenu.LevelCountSlider true");
        Assert.Equal((3, "3"), (Main.level.count_level, Main.main_menu.count_level_text.text));
        Play.Do("click MainMenu.LevelCountSlider false");
        // From 3, two presses with false end on 6, which only a wrap can give.
        Play.Do("click MainMenu.LevelCountSlider false");
        Assert.Equal(6, Main.level.count_level);
        // The modes stay hidden until complete_game is saved and read back by a new start.
        PlayerPrefs.SetInt("complete_game", 1);
        Play.Start(keep_prefs: true);
        Play.Do("click MainMenu.EnterNewGameMenu", "set BigBoom true", "set OneLife true");
        Assert.True(Main.main_menu.OneLife_move_obj.activeSelf);
        Assert.True(Main.BigBoomMode && Main.OneLifeMode);
    }
}
