/*
 * Runs the player's flashlight. Its energy drains every 0.1 s while the light is on, spare
 * batteries refill it when it runs out, and the light switches off when none remain. It registers
 * itself as Main.flashlight in Start, and each switch on or off calls Main.mc.ChangeCount with -1
 * or +1.
 */
using UnityEngine;
using System.Collections;

public class Flashlight : MonoBehaviour
{
    public bool on;
    public float energy;
    public float max_energy;
    public float cost_energy;
    public int battery;
    public Light flash_light;
    public PlayerGUI pl_g;
    public int mode;
    public AudioSource flash_light_as;
    public void Start()
    {
        Main.flashlight = this;
        SetDefault();
        StartCoroutine(Flashlight_energy());
    }
    public void SetDefault()
    {
        on = false;
        energy = 100;
        max_energy = 100;
        battery = 1;
    }
    /// <summary>
    /// Toggles from the light object's active state rather than from the on field.
    /// </summary>
    public void OnOffFlashlight(bool withsound)
    {
        if (flash_light.gameObject.activeSelf == true)
        {
            OffFlashlight();
        }
        else
        {
            OnFlashlight();
        }
        if (withsound)
        {
            flash_light_as.Play();
        }
    }
    /// <summary>
    /// Cycles mode between 0 (range 15, angle 60) and 1 (range 25, angle 45).
    /// </summary>
    public void SwitchModeFlashLight()
    {
        mode++;
        if(mode == 2)
        {
            mode = 0;
        }
        switch (mode)
        {
            case 0:
                flash_light.range = 15;
                flash_light.spotAngle = 60;
                break;
            case 1:
                flash_light.range = 25;
                flash_light.spotAngle = 45;
                break;
        }
        flash_light_as.Play();
    }
    public void OnFlashlight()
    {
        flash_light.gameObject.SetActive(true);
        on = true;
        Main.mc.ChangeCount(-1f);
    }
    public void OffFlashlight()
    {
        flash_light.gameObject.SetActive(false);
        on = false;
        Main.mc.ChangeCount(1f);
    }
    public bool CheakOnOff()
    {
        return flash_light.gameObject.activeSelf;
    }
    /// <summary>
    /// Uses up one battery, refills energy to max_energy, and turns the light on. With no batteries
    /// it does nothing.
    /// </summary>
    public void ChangeBattery()
    {
        if (battery >= 1)
        {
            battery--;
            energy = max_energy;
            if (!on)
            {
                OnFlashlight();
            }
            pl_g.UpdateBatterytext();
        }
    }
    /// <summary>
    /// Removes cost_energy/10 every 0.1 s, which is cost_energy per second. With cost 5, a full 100
    /// lasts 20 seconds. Resetting i at 360 keeps the loop running forever.
    /// </summary>
    IEnumerator Flashlight_energy()
    {
        for (int i = 0; i < 361; i++)
        {
            if (on)
            {
                energy -= cost_energy / 10;
                if (energy <= 0)
                {
                    if (battery == 0)
                    {
                        OffFlashlight();
                    }
                    else
                    {
                        ChangeBattery();
                    }
                }
                pl_g.UpdateEnergytext();
            }

            if (i == 360)
            {
                i = 0;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
