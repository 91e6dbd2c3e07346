/*
 * Drives the loading screen, showing a progress slider and a random advice line. It registers
 * itself as Main.hide_scripts in Awake, so other code can call StartLoader once and then
 * UpdateLoader as loading advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class HideScripts : MonoBehaviour
{
    public Slider Loader;
    public TextMeshProUGUI load_advice;
    public List<string> load_advice_texts;

    public void Awake()
    {
        Main.hide_scripts = this;
    }
    public void StartLoader(int max_value, int min_value)
    {
        Loader.minValue = min_value;
        Loader.value = min_value;
        Loader.maxValue = max_value;
        // The integer Random.Range excludes Count, so any advice line can be shown.
        // load_advice_texts must not be empty.
        load_advice.text = load_advice_texts[Random.Range(0, load_advice_texts.Count)];
    }

    public void UpdateLoader(int value)
    {
        Loader.value = value;
    }
}
