/*
 * Callbacks for options UI controls, each passing a slider value or toggle state to the matching
 * static setting method on Main.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionGUI : MonoBehaviour
{

    public void ChangeSensitivityGUI(Slider sld)
    {
        Main.ChangeSensitivity(sld.value);
    }
    public void ChangeFullscreenGUI(Toggle tg)
    {
        Main.FullscreenMode(tg.isOn);
    }
    public void ChangeVsync(Toggle tg)
    {
        // Maps the toggle to the integer Main.ChangeVsync takes: 1 when on, 0 when off.
        int v = 0;
        if (tg.isOn==true)
        {
            v = 1;
        }
        else
        {
            v = 0;
        }
        Main.ChangeVsync(v);
    }
    public void ChangeVolumeMaster(Slider sld)
    {
        Main.ChangeMasterVolume(sld.value);

    }
    public void ChangeVolumeMusic(Slider sld)
    {
        Main.ChangeMusicVolume(sld.value);

    }
    public void ChangeVolumeEffects(Slider sld)
    {
        Main.ChangeEffectsVolume(sld.value);

    }

}
