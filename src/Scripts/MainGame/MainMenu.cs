/*
 * Drives the main menu screens. Each open or close method activates one panel and deactivates the
 * one it came from, and when a gamepad is connected it moves the EventSystem selection to that
 * panel's first button so the menu can be used without a mouse. Awake stores this menu and the
 * audio mixer in Main, and Start hands over the fade animator. Option panels are filled from
 * Main's current settings when opened, and changes go back through Main's Change methods. Costume
 * choice, mode toggles and the level-count selector write straight into Main.pl and Main.level,
 * and OnResults shows a finished run's stats and updates the saved best score.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class MainMenu : MonoBehaviour
{
    //Переключатели на главные меню
    public GameObject Main_menu;
    /// <summary>
    /// Panels switched on and off by the navigation methods below; each has a matching first button
    /// in the f_ fields.
    /// </summary>
    public GameObject selectNewGame_menu, option_menu, sound_option, input_option, credits, graphic_option, costume_select;



    //Переключатели на 2D кнопки, которые нужны в управлении геймпада
    public GameObject f_main_menu, f_select_new_game, f_option, f_sound_op, f_input_option, f_result_b, f_credits, f_graphic, f_costume_select;
    /// <summary>
    /// Used only to set the selected button when a gamepad is present.
    /// </summary>
    public EventSystem es; //Основная система для работы с Event
    /// <summary>
    /// Passed to Main.Hide_panel in Start so Main.HideScreen can drive it.
    /// </summary>
    public Animator hide_panel_anim; //Основная анимация
    
    



    //Переключатель на результаты
    public GameObject Result_gui;
    public TextMeshProUGUI t_r, sc_r, c_r; //Время, очки и количество пройденный уровней
    //-------------------------------

    
    //Ссылки на элементы в настройках
    public Slider Sensitivity_slider; //Скорость
    public Toggle fl_screen; //Полный экран, включить/выключить
    public Toggle vsync_tg; //Вертикальная синхронизация включить/выключить

    //Ссылки на основные настройки разрешения
    public ResolutionOptionGUI res_op_gui; //Настройка разрешения
    /// <summary>
    /// Frame-rate selector, filled only on Android when the graphics panel opens.
    /// </summary>
    public MaxFrameRate max_Frame_Rate;

    //Звуковые настройки: Микшер и Ползунок
    public AudioMixer mx;
    /// <summary>
    /// Filled from Main's stored volumes each time the sound panel opens.
    /// </summary>
    public Slider slider_master, slider_music, slider_effects;
    //
    public TextMeshProUGUI score_menu_text; //Ниже написанные TMP_Text отвечают за тексты в меню
    public TextMeshProUGUI count_level_text;

    public GameObject BigBoom_mode_obj; //Новый режим. Разблокировывается только после прохождения игры
    //!!!Внимание! Этот параметр и параметр ниже должны быть ВМЕСТЕ в GameObject обязательно!!!!
    public GameObject OneLife_move_obj; //Новый режим

    //Выбор уровня
    public int[] count_level;
    /// <summary>
    /// Index into count_level; LevelCountSlider wraps it at both ends.
    /// </summary>
    public int select_level_id = 0;

    //------------------Костюмы (ЭФФЕКТЫ TM)-------------//
    public GameObject[] Pl_skins;
    /// <summary>
    /// Indexed in parallel with Pl_skins, so one costume id selects both a skin and its glasses
    /// object.
    /// </summary>
    public GameObject[] Glass_obj;
    //-------------------------------------//

    public void OpenCostumeSelect()
    {
        // Replaces the new-game panel with the costume panel.
        costume_select.SetActive(true);
        selectNewGame_menu.SetActive(false);
        if(Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_costume_select);
        }
    }

    public void SelectCostume(int id)
    {
        // Costume 0 is always available, while 1 and 2 need a best score of at least 10000 and
        // 20000; a locked or unknown id changes nothing. A chosen costume hides every skin and
        // glasses object, shows its skin, points the player's animator and sprite object at it,
        // and makes its glasses the player's Glass_prefabs, shown only while BigBoomMode is on.
        switch(id)
        {
            case 0:
                for(int i=0;i<Pl_skins.Length;i++)
                {
                    Pl_skins[i].SetActive(false);
                }
                Pl_skins[id].SetActive(true);
                Main.pl.anim = Pl_skins[id].GetComponent<Animator>();
                Main.pl.Sprites_obj = Pl_skins[id];
                for(int i=0;i<Glass_obj.Length;i++)
                {
                    Glass_obj[i].SetActive(false);
                }
                Main.pl.Glass_prefabs = Glass_obj[id];
                if(Main.BigBoomMode)
                {
                    Main.pl.Glass_prefabs.SetActive(true);
                }
                break;
            case 1:
                // For example, with max_record 15000 id 1 is applied but id 2 is ignored.
                if(Main.max_record >= 10000)
                {
                    for (int i = 0; i < Pl_skins.Length; i++)
                    {
                        Pl_skins[i].SetActive(false);
                    }
                    Pl_skins[id].SetActive(true);
                    Main.pl.anim = Pl_skins[id].GetComponent<Animator>();
                    Main.pl.Sprites_obj = Pl_skins[id];

                    for (int i = 0; i < Glass_obj.Length; i++)
                    {
                        Glass_obj[i].SetActive(false);
                    }
                    Main.pl.Glass_prefabs = Glass_obj[id];
                    if (Main.BigBoomMode)
                    {
                        Main.pl.Glass_prefabs.SetActive(true);
                    }
                }
                break;
            case 2:
                if(Main.max_record >= 20000)
                {
                    for (int i = 0; i < Pl_skins.Length; i++)
                    {
                        Pl_skins[i].SetActive(false);
                    }
                    Pl_skins[id].SetActive(true);
                    Main.pl.anim = Pl_skins[id].GetComponent<Animator>();
                    Main.pl.Sprites_obj = Pl_skins[id];

                    for (int i = 0; i < Glass_obj.Length; i++)
                    {
                        Glass_obj[i].SetActive(false);
                    }
                    Main.pl.Glass_prefabs = Glass_obj[id];
                    if (Main.BigBoomMode)
                    {
                        Main.pl.Glass_prefabs.SetActive(true);
                    }
                }
                break;
        }
    }

    public void ExitCostumeSelect()
    {
        costume_select.SetActive(false);
        selectNewGame_menu.SetActive(true);
        // The mode toggles are shown again only once the game has been completed.
        if(Main.complete_game==1)
        {
            BigBoom_mode_obj.SetActive(true);
            OneLife_move_obj.SetActive(true);
        }
        score_menu_text.text = "Max score " + Main.max_record.ToString();
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_select_new_game);
        }
    }

    public void LevelCountSlider(bool plus)
    {
        // Steps through count_level and wraps: with three entries, plus from index 2 goes to 0 and
        // minus from 0 goes to 2. The chosen count is shown and written into
        // Main.level.count_level.
        if(plus)
        {
            select_level_id += 1;
            if(select_level_id >= count_level.Length)
            {
                select_level_id = 0;
            }
        }
        else
        {
            select_level_id -= 1;
            if(select_level_id<0)
            {
                select_level_id = count_level.Length - 1;
            }
        }
        count_level_text.text = count_level[select_level_id].ToString();
        Main.level.count_level = count_level[select_level_id];
    }

    public void OpenGraphic()
    {
        graphic_option.SetActive(true);
        option_menu.SetActive(false);
        // Resolution, fullscreen and vsync controls are synced only in the Windows player, and the
        // frame-rate selector only on Android; on other platforms neither set is refreshed.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            res_op_gui.CheakMaxRes();
            res_op_gui.SetID();
            if (Main.fullscreen == 0)
            {
                fl_screen.isOn = false;
            }
            else
            {
                fl_screen.isOn = true;
            }

            if (Main.vsync == 0)
            {
                vsync_tg.isOn = false;
            }
            else
            {
                vsync_tg.isOn = true;
            }
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            max_Frame_Rate.SetId(Main.max_frame_rate);
        }
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_graphic);
        }
    }

    public void OnResults()
    {
        Result_gui.SetActive(true);
        //Takes player stats
        t_r.text = Main.pl_g.Timer_t.text;
        sc_r.text = Main.pl_g.score_T.text;
        string difficult_st = "";
        // Matches the exact float difficulty: 0.02 shows "NORMAL", and any other value leaves the
        // label empty.
        switch (Main.difficult)
        {
            case 0.01f:
                difficult_st = "EASY";
                break;
            case 0.02f:
                difficult_st = "NORMAL";
                break;
            case 0.03f:
                difficult_st = "HARD";
                break;
        }
        c_r.text = Main.level.count_level + " " + difficult_st;
        Main_menu.SetActive(false);

        // Only a strictly higher score replaces the best score, which is saved at once.
        if(Main.pd.score > Main.max_record)
        {
            Main.max_record = Main.pd.score;
            PlayerPrefs.SetInt("max_record", Main.max_record);

        }
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_result_b);
        }
    }

    public void OpenCredits()
    {
        credits.SetActive(true);
        //close a Main menu
        Main_menu.SetActive(false);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_credits);
        }
    }

    public void ReturnFromCredits()
    {
        credits.SetActive(false);
        Main_menu.SetActive(true);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
    }

    public void ExitFromResults()
    {
        Result_gui.SetActive(false);
        Main_menu.SetActive(true);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
    }

    private void Awake()
    {
        // Main.CheakStartOption reads main_menu.res_op_gui and the mixer through these, so they
        // must be set before it runs.
        Main.main_menu = this;
        Main.am = mx;
    }

    // Start is called before the first frame update
    void Start()
    {
        Main.Hide_panel = hide_panel_anim;
        if(Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
    }

    public void BigBoomModeChange(Toggle tgl)
    {
        // Shows or hides the glasses of whichever costume is current.
        Main.BigBoomMode = tgl.isOn;
        Main.pl.Glass_prefabs.SetActive(tgl.isOn);
    }

    public void OneLifeMode(Toggle tgl)
    {
        Main.OneLifeMode = tgl.isOn;
    }

    public void OpenInputOption()
    {
        input_option.SetActive(true);
        option_menu.SetActive(false);
        // The slider starts at the current camera speed.
        Sensitivity_slider.value = Main.pl.cam_speed;
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_input_option);
        }
    }

    public void EnterNewGameMenu()
    {
        Main_menu.SetActive(false);
        selectNewGame_menu.SetActive(true);
        if(Main.complete_game == 1)
        {
            BigBoom_mode_obj.SetActive(true);
            OneLife_move_obj.SetActive(true);
        }
        score_menu_text.text = "Max score " + Main.max_record.ToString();
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_select_new_game);
        }
    }

    public void ReturnMainMenufromNewGame()
    {
        Main_menu.SetActive(true);
        selectNewGame_menu.SetActive(false);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
    }

    public void OpenOption()
    {
        option_menu.SetActive(true);
        Main_menu.SetActive(false);
        if(Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_option);
        }
    }

    public void CloseOption()
    {
        option_menu.SetActive(false);
        Main_menu.SetActive(true);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
    }

    public void StartNewGame(float id)
    {
        // Fades the screen and starts the loader, stores the chosen difficulty, and resets to the
        // first level. It then hides the whole menu object before generating the level; the level
        // count is whatever LevelCountSlider last set.
        Main.HideScreen(true, true);
        Main.hide_scripts.StartLoader(3, 0);
        Main.difficult = id;
        Main.level.id_level = 0; //Самый первый уровень
        selectNewGame_menu.SetActive(false);
        gameObject.SetActive(false);
        Main.level.StartGenerate();
    }

    public void TestSecondLocation(float id)
    {
        // Follows the same path as StartNewGame, but with a fixed count of 6 and starting at level
        // index 2.
        Main.HideScreen(true, true);
        Main.hide_scripts.StartLoader(3, 0);
        Main.difficult = id;
        Main.level.count_level = 6;
        Main.level.id_level = 2;
        selectNewGame_menu.SetActive(false);
        gameObject.SetActive(false);
        Main.level.StartGenerate();
    }

    public void OpenSoundOption()
    {
        sound_option.SetActive(true);
        option_menu.SetActive(false);
        slider_effects.value = Main.v_effects;
        slider_master.value = Main.v_master;
        slider_music.value = Main.v_music;
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_sound_op);
        }
    }

    public void ReturnInOption(GameObject obj)
    {
        // obj is the sub-panel being closed.
        option_menu.SetActive(true);
        obj.SetActive(false);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_option);
        }
    }

    public void ExitFromGame()
    {
        Application.Quit();
    }

    public void ReturnInMainMenu()
    {
        if(Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_main_menu);
        }
        // Reactivates the menu object that StartNewGame deactivated, along with the main panel,
        // and shows the cursor.
        gameObject.SetActive(true);
        Main_menu.SetActive(true);
        Cursor.visible = true;
    }
}
