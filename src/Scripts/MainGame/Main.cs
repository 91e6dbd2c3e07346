/*
 * Holds the game's shared state as static fields and helpers that other components reach through
 * the class name: references to the player, level, menu and interface objects, plus settings kept
 * in PlayerPrefs. CheakStartOption reads each stored setting. Where a key is missing it writes a
 * default, and either way it applies the value through the same Change methods the option menus
 * call, and these both apply and save it. That call needs pl, main_menu and am assigned first,
 * because sensitivity, the default resolution and the volumes go through them; MainMenu.Awake
 * assigns main_menu and am. Other helpers clear the tracked decals and items, drive the fade
 * animator, and freeze, unfreeze or count the enemies in level.spawns.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Main : MonoBehaviour
{
    public static Player pl;  //Основной класс игрока
    public static Level level; //Основа генерации, уровень
    public static MainMenu main_menu; //Основные ссылки на Главное меню
    public static Flashlight flashlight; //Фонарик игрока
    public static PlayerGUI pl_g;  //Основные ссылки на игровой интерфейс
    public static PlayerData pd; //Основные данные игрока
    public static MindController mc; //Отвечает за преследование игроком врагов
    public static MusicController music_c;// Управляет фоном.Тип: Выполнять по очереди, или случайно
    /// <summary>
    /// Used by MainMenu to start the loader when a new game begins.
    /// </summary>
    public static HideScripts hide_scripts;

    public static Animator Hide_panel; //Анимация затемнение

    /// <summary>
    /// Stored as 1 or 0; ChangeResolution reads it to choose between windowed and fullscreen.
    /// </summary>
    public static int fullscreen; //Полный экран: Включен по дефолту
    /// <summary>
    /// Index into ChangeResolution's table of eight sizes, 0 to 7.
    /// </summary>
    public static int id_res = 0;
    /// <summary>
    /// MainMenu shows the extra mode toggles only when this is 1.
    /// </summary>
    public static int complete_game = 0;
    public static bool first_start = false;

    //----------------DECALS SYSTEM----------------//
    public static System.Collections.Generic.List<Item> All_items;//Все предметы вне инвентаря сохраняются сюда
    public static System.Collections.Generic.List<GameObject> All_decals;//Все кровавые следы сохраняются сюда
    //--------END DECALS AND ITEM SYSTEM------//
    //-----------------Разрешение-------------//
    public static int YourHeighStartScreen = 0; //Auto Resolution
    /// <summary>
    /// The starting screen size, used to pick a default resolution id when none is stored.
    /// </summary>
    public static int YourWidhtStartScreen = 0;
    //---------------------------------------------//
    //Далее настройка звука
    public static AudioMixer am; //Основной аудиомикшер, для настройки звука
    public static float v_master = 0f; //Значения громкости
    public static float v_effects = 0f; //различных групп
    public static float v_music = 0f; //(общ. гром, эффекты, музыка)
    //--------------------------
    //----------- Main progress ------------------//
    public static int max_record;
    //------------------------


    //-------------------Graphic option--------//
    public static bool mobile = false;
    /// <summary>
    /// 0 or 1, copied straight into QualitySettings.vSyncCount by ChangeVsync.
    /// </summary>
    public static int vsync = 0;
    /// <summary>
    /// Set by MainMenu when a game starts; OnResults names only the values 0.01, 0.02 and 0.03.
    /// </summary>
    public static float difficult = 0;
    /// <summary>
    /// 0 caps the frame rate at 60 and 1 caps it at 30; only the mobile branch loads it.
    /// </summary>
    public static int max_frame_rate;
    //---------------------------------------
    //-------------------GAMEPLAY OPTION-------//
    public static bool BigBoomMode = false;
    /// <summary>
    /// Both flags are set from the menu toggles in MainMenu.
    /// </summary>
    public static bool OneLifeMode = false;
    //-----------------------------------------//


    //------------------Global checker-------//
    public static void CheakStartOption()
    {
        // Captured before any resolution change below, so the default resolution is chosen from
        // the starting display size.
        YourHeighStartScreen = Screen.height;
        YourWidhtStartScreen = Screen.width;

        // Android takes the frame-rate branch instead of the fullscreen, resolution and vsync
        // branch.
        if(Application.platform == RuntimePlatform.Android)
        {
            mobile = true;
        }

        //Если игрок уже проходил игру во второй раз, то у него включаются новые опции, включающие новый режим
        if (PlayerPrefs.HasKey("complete_game"))
        {
            complete_game = PlayerPrefs.GetInt("complete_game");
        }
        else
        {
            complete_game = 0;
            PlayerPrefs.SetInt("complete_game", complete_game);
        }

            // With no stored value, the sensitivity defaults to 3, written into pl.cam_speed and
            // saved.
            if (PlayerPrefs.HasKey("sensitivity"))
        {
            ChangeSensitivity(PlayerPrefs.GetFloat("sensitivity"));
        }
        else
        {
            ChangeSensitivity(3);
            PlayerPrefs.SetFloat("sensitivity", pl.cam_speed);
        }

        if(mobile == false)
        {
            if (PlayerPrefs.HasKey("fullscreen"))
            {
                fullscreen = PlayerPrefs.GetInt("fullscreen");
                // A stored 0 means windowed; any other value means fullscreen, at the current
                // width and height.
                bool tf = true;
                if (fullscreen == 0)
                {
                    tf = false;
                }
                Screen.SetResolution(Screen.width, Screen.height, tf);
            }
            else
            {
                fullscreen = 1;
                PlayerPrefs.SetInt("fullscreen", fullscreen);
                Screen.SetResolution(Screen.width, Screen.height, true);
            }

            if (PlayerPrefs.HasKey("resolution"))
            {
                id_res = PlayerPrefs.GetInt("resolution");
                ChangeResolution(id_res);
            }
            else
            {
                // With no stored id, the resolution GUI maps the starting height and width to an
                // id, which is then saved and applied.
                id_res = main_menu.res_op_gui.YourResolution(YourHeighStartScreen, YourWidhtStartScreen);
                PlayerPrefs.SetInt("resolution", id_res);
                ChangeResolution(id_res);
            }

            if (PlayerPrefs.HasKey("vsync"))
            {
                vsync = PlayerPrefs.GetInt("vsync");
                ChangeVsync(vsync);
            }
            else
            {
                vsync = 0;
                PlayerPrefs.SetInt("vsync", vsync);
                ChangeVsync(vsync);
            }
        }
        else
        {
            // The default id 0 gives a 60 frame cap.
            if(PlayerPrefs.HasKey("MaxFrameRate"))
            {
                max_frame_rate = PlayerPrefs.GetInt("MaxFrameRate");
                ChangeMaxFrameRate(max_frame_rate);
            }
            else
            {
                max_frame_rate = 0;
                PlayerPrefs.SetInt("MaxFrameRate", max_frame_rate);
                ChangeMaxFrameRate(max_frame_rate);
            }
        }

            // Each volume defaults to 0 and is sent to the mixer even when nothing was stored.
            if (PlayerPrefs.HasKey("master"))
        {
            v_master = PlayerPrefs.GetFloat("master");
            ChangeMasterVolume(v_master);
        }
        else
        {
            v_master = 0f;
            PlayerPrefs.SetFloat("master", v_master);
            ChangeMasterVolume(v_master);
        }

        if (PlayerPrefs.HasKey("music"))
        {
            v_music = PlayerPrefs.GetFloat("music");
            ChangeMusicVolume(v_music);
        }
        else
        {
            v_music = 0f;
            PlayerPrefs.SetFloat("music", v_music);
            ChangeMusicVolume(v_music);
        }

        if (PlayerPrefs.HasKey("effects"))
        {
            v_effects = PlayerPrefs.GetFloat("effects");
            ChangeEffectsVolume(v_effects);
        }
        else
        {
            v_effects = 0f;
            PlayerPrefs.SetFloat("effects", v_effects);
            ChangeEffectsVolume(v_effects);
            Debug.Log(1);
        }

        // The best score starts at 0; MainMenu.OnResults raises it and compares it against the
        // costume thresholds.
        if (PlayerPrefs.HasKey("max_record"))
        {
            max_record = PlayerPrefs.GetInt("max_record");
        }
        else
        {
            max_record = 0;
            PlayerPrefs.SetInt("max_record", max_record);
        }
    }
    
    /// <summary>
    /// True when Unity reports at least one joystick name; menu methods use it to decide whether to
    /// move the EventSystem selection.
    /// </summary>
    public static bool CheakGamepad()
    {
        bool tf = false; //Начальное значение
        if(Input.GetJoystickNames().Length == 0) //Если нет ни одного джостика
        {
            tf = false; //То возвращает False
        }
        else
        {
            tf = true; //В любом другом случаи True
        }
        return tf;
    }

    //-------------------CLEAR SYSTEM---------------------//
    public static void ClearDecals()//Очищает все сохраненные кровавые следы
    {
        // Entries already destroyed compare equal to null and are skipped; the list is emptied
        // afterwards either way.
        for(int i=0;i<All_decals.Count;i++)
        {
            if(All_decals[i]!=null)
            {
                Destroy(All_decals[i]);
            }
        }
        All_decals.Clear();
    }

    public static void ClearItems()//Очищает все предметы в других местах, кроме инвентаря
    {
        for(int i=0;i<All_items.Count;i++)
        {
            if(All_items[i]!=null)
            {
                // Destroys the item's whole GameObject, not only its Item component.
                Destroy(All_items[i].gameObject);
            }
        }
        All_items.Clear();
    }
    //--------------------END----------------------------//
    //--------------HIDE SYSTEM-----------------//
    public static void HideScreen(bool tf, bool gui)
    {
        // Sets the "Hide" and "GUI" bools on the fade animator that MainMenu.Start assigned.
        Hide_panel.SetBool("Hide", tf);
        Hide_panel.SetBool("GUI", gui);
    }
    //--------------END--------------------//
    //----------------OPTION SYSTEM--------------//
    public static void ChangeSensitivity(float speed)//Когда меняем скорость вращения камеры
    {
        // Needs pl assigned, and saves the value at once, so every slider change is persisted.
        pl.cam_speed = speed;
        PlayerPrefs.SetFloat("sensitivity", pl.cam_speed);//cчитается с помошью слайдера
    }

    public static void FullscreenMode(bool tf)//Когда меняем полный экран
    {
        // Only the fullscreen flag changes; the current width and height are passed back
        // unchanged.
        if(tf)
        {
            fullscreen = 1;
            Screen.SetResolution(Screen.width, Screen.height, tf);
            PlayerPrefs.SetInt("fullscreen", fullscreen);
        }
        else
        {
            fullscreen = 0;
            Screen.SetResolution(Screen.width, Screen.height, tf);
            PlayerPrefs.SetInt("fullscreen", fullscreen);
        }
    }

    public static void ChangeMaxFrameRate(int id)
    {
        // Ids other than 0 and 1 leave the target frame rate as it was but are still stored and
        // saved.
        switch(id)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;
        }

        max_frame_rate = id;
        PlayerPrefs.SetInt("MaxFrameRate", max_frame_rate);
    }

    /// <summary>
    /// Изменение разрешения
    /// </summary>
    /// <param name="id"></param>
    public static void ChangeResolution(int id)
    {
        // The current fullscreen flag is reused so that changing the size does not toggle the
        // display mode.
        bool tf = false;
        if(fullscreen == 0)
        {
            tf = false;
        }
        else
        {
            tf = true;
        }
        // For example id 4 gives 1920x1080; an id outside 0 to 7 matches no case, so the size is
        // left unchanged but the id is still saved.
        switch(id)
        {
            case 0:
                Screen.SetResolution(1280, 720, tf);
                break;
            case 1:
                Screen.SetResolution(1366, 768, tf);
                break;
            case 2:
                Screen.SetResolution(1440, 900, tf);
                break;
            case 3:
                Screen.SetResolution(1600, 900, tf);
                break;
            case 4:
                Screen.SetResolution(1920, 1080, tf);
                break;
            case 5:
                Screen.SetResolution(1920, 1200, tf);
                break;
            case 6:
                Screen.SetResolution(2560, 1440, tf);
                break;
            case 7:
                Screen.SetResolution(3840, 2160, tf);
                break;
        }
        id_res = id;
        PlayerPrefs.SetInt("resolution", id_res);
    }
    //-------------------VOLUME SYSTEM----------------//
    public static void ChangeMasterVolume(float volume)
    {
        v_master = volume;
        // Each volume is passed unchanged to the mixer's exposed parameter of that name and then
        // saved under its own key.
        am.SetFloat("Master", v_master);
        PlayerPrefs.SetFloat("master", v_master);
    }

    public static void ChangeMusicVolume(float volume)
    {
        v_music = volume;
        am.SetFloat("Music", v_music);
        PlayerPrefs.SetFloat("music", v_music);
    }

    public static void ChangeEffectsVolume(float volume)
    {
        v_effects = volume;
        am.SetFloat("Effects", v_effects);
        PlayerPrefs.SetFloat("effects", v_effects);
    }
    //---------------END OF VOLUME---------------//

    public static void ChangeVsync(int id)
    {
        // Only 0 and 1 map to a vSyncCount; any id is still stored and saved.
        switch(id)
        {
            case 0:
                QualitySettings.vSyncCount = 0;
                break;
            case 1:
                QualitySettings.vSyncCount = 1;
                break;
        }
        vsync = id;
        PlayerPrefs.SetInt("vsync", vsync);
    }

    public static void StanAllEnemy()//Станит всех врагов в эффект ледяного глаза
    {
        // For every spawn point whose Spawned object exists, knocks out its Enemy with a null
        // argument and swaps its sprite material to the ice one.
        Enemy ene = null;
        for (int i = 0; i < level.spawns.Count; i++)
        {
            if (level.spawns[i].Spawned != null)
            {
                ene = level.spawns[i].Spawned.GetComponent<Enemy>();
                ene.KnockoutEnemy(null);
                ene.spr_data.SwitchMaterial(ene.spr_data.ice_mat);
            }
        }
    }

    public static void DeStanAllEnemy()//Размарозка врагов
    {
        // Only swaps the material back to normal; it makes no call on the enemy's knockout state.
        Enemy ene = null;
        for (int i = 0; i < level.spawns.Count; i++)
        {
            if (level.spawns[i].Spawned != null)
            {
                ene = level.spawns[i].Spawned.GetComponent<Enemy>();
                ene.spr_data.SwitchMaterial(ene.spr_data.normal_mat);
            }
        }
    }

    public static int CheakCountEnemy()//Возвращает количество существующих врагов
    {
        // Counts spawn points whose Spawned object still exists; a destroyed object compares equal
        // to null and is not counted.
        int count = 0;
        for (int i = 0; i < level.spawns.Count; i++)
        {
            if (level.spawns[i].Spawned != null)
            {
                count++;
            }
        }
        return count;
    }
}
