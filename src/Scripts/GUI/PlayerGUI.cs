/*
 * Pushes player and flashlight values into HUD sliders and texts, and runs the pause menu with its
 * sound and input sub-panels. Other code calls the matching Update method after changing a value,
 * while SetDefault fills every widget at once. Opening the menu freezes time and the player. When
 * a gamepad is detected, focus moves to the first button of each panel so a controller can
 * navigate it.
 */
using SimpleInputNamespace;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PlayerGUI : MonoBehaviour
{
    public TextMeshProUGUI bomb_t, bomb_timer, invisible_t, shield_t, battery_t,freeze_t,detector_t;
    public Slider hp_t, stamina_t , energy_t , mind_t;
    public PlayerData pd;
    public Flashlight flashlight;
    public Map map;
    public GameObject mini_menu , f_mini_b , main_mini_menu , sound_mini_menu , input_mini_menu , f_sound_mini_menu , f_input_mini_menu;
    public Slider slider_master,slider_music,slider_effects,Sensitivity_slider;
    public GameObject invisible_obj,shield_obj,freeze_obj,detector_obj;
    public EventSystem es;
    public TextMeshProUGUI score_T,Timer_t;
    public GameObject advice_text;
    public GameObject Android_input;
    public Image Heart_img;
    public Sprite[] Heart_sprites;
    public void SetHeartSprite(int id)
    {
        Heart_img.sprite = Heart_sprites[id];
    }
    public void ScoreUpdate()
    {
        score_T.text = "Score " + pd.score.ToString();
    }
    public void TimerUpdate(int t,int m)
    {
        // Neither part is zero-padded: m 1 and t 5 show as Time 1:5.
        Timer_t.text = "Time " + m.ToString() + ":" + t.ToString();
    }
    public void UpdateInvisibleTimer(int t)
    {
        invisible_t.text = t.ToString();
    }
    public void UpdateFreezeTimer(int t)
    {
        freeze_t.text = t.ToString();
    }
    public void UpdateDetectorTimer(int t)
    {
        detector_t.text = t.ToString();
    }
    public void UpdateShieldTimer(int t)
    {
        shield_t.text = t.ToString();
    }
    public void UpdateBombTimerBonus(int t)
    {
        bomb_timer.text = t.ToString();
    }
    public void OnMiniMenu()
    {
        // Scale 0 pauses physics, animation and WaitForSeconds coroutines until OffMiniMenu or
        // BackMainMenu sets it back to 1.
        Time.timeScale = 0;
        Cursor.visible = true;
        mini_menu.SetActive(true);
        // Always reopens on the main panel, even if a sub-panel was showing when the menu was last
        // closed.
        main_mini_menu.SetActive(true);
        sound_mini_menu.SetActive(false);
        input_mini_menu.SetActive(false);
        Main.pl.StopPlayer();
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_mini_b);
        }
    }
    /// <summary>
    /// obj is the sub-panel being left; the main panel is shown again and gamepad focus returns to
    /// its first button.
    /// </summary>
    public void BaclMiniMenu(GameObject obj)
    {
        obj.SetActive(false);
        main_mini_menu.SetActive(true);
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_mini_b);
        }
    }
    public void OnSoundMini()
    {
        sound_mini_menu.SetActive(true);
        main_mini_menu.SetActive(false);
        // Sliders are reloaded from the stored volumes each time the panel opens, so they match
        // the current settings.
        slider_effects.value = Main.v_effects;
        slider_master.value = Main.v_master;
        slider_music.value = Main.v_music;
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_sound_mini_menu);
        }

    }
    public void OnMiniInput()
    {
        input_mini_menu.SetActive(true);
        main_mini_menu.SetActive(false);
        // The sensitivity slider shows the player's current camera speed.
        Sensitivity_slider.value = Main.pl.cam_speed;
        if (Main.CheakGamepad())
        {
            es.SetSelectedGameObject(f_input_mini_menu);
        }
    }
    public void ShowAdvice()
    {
        advice_text.SetActive(true);
    }
    public void OffAdvice()
    {
        advice_text.SetActive(false);
    }
    public void BackMainMenu()
    {

        // Time is restored before NextLevel so scaled-time code after the level change does not
        // start paused.
        Time.timeScale = 1;
        mini_menu.SetActive(false);
        Main.level.NextLevel(true);
    }
    public void OffMiniMenu()
    {
        Time.timeScale = 1;
        mini_menu.SetActive(false);
        // Lets the player move again and hides the cursor that OnMiniMenu showed.
        Main.pl.canmove = true;
        Cursor.visible = false;

    }


    public void UpdateHPtext()
    {
        hp_t.value = pd.hp;
        hp_t.maxValue = pd.max_hp;
    }
    public void UpdateStaminatext()
    {
        // Float stamina is truncated for display, e.g. 7.9 shows as 7.
        stamina_t.value = (int)pd.stamina;
        stamina_t.maxValue = pd.max_stamina;


    }
    public void UpdateBombtext()
    {
        // With infinite bombs the count is replaced by an infinity sign.
        if (!Main.pl.infinity_bomb)
        {
            
            bomb_t.text = pd.bomb.ToString();
        }
        else
        {
            bomb_t.text = "∞";
        }
    }
    public void UpdateEnergytext()
    {
        energy_t.value = (int)flashlight.energy;
        energy_t.maxValue = flashlight.max_energy;

    }
    public void UpdateBatterytext()
    {
        battery_t.text = flashlight.battery.ToString();
    }
    public void UpdateMindtext()
    {
        mind_t.value = (int)pd.mind;
        mind_t.maxValue = pd.max_mind;
    }
    /// <summary>
    /// Writes every HUD widget from current data without the infinity-bomb check; the timer starts
    /// at 0:0 and the heart uses sprite 1.
    /// </summary>
    public void SetDefault()
    {
        hp_t.value = pd.hp;
        stamina_t.value = (int)pd.stamina;
        bomb_t.text = pd.bomb.ToString();
        energy_t.value = (int)flashlight.energy;
        battery_t.text = flashlight.battery.ToString();
        mind_t.value = (int)pd.mind;
        mind_t.maxValue = pd.max_mind;
        energy_t.maxValue = flashlight.max_energy;
        stamina_t.maxValue = pd.max_stamina;
        hp_t.maxValue = pd.max_hp;
        score_T.text = "Score " + pd.score.ToString();
        Timer_t.text = "Time 0:0";
        Heart_img.sprite = Heart_sprites[1];

    }
    
}
