/*
 * Steps an option index through the id_text labels and shows the current one. AddId wraps past
 * either end and applies the index through Main.ChangeMaxFrameRate, while SetId only shows it.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class MaxFrameRate : MonoBehaviour
{
    public int Set_id = 0;
    public List<string> id_text;
    public TextMeshProUGUI text;
    public void SetId(int id)
    {
        Set_id = id;
        text.text = id_text[Set_id];
    }

    public void AddId(int id)
    {
        Set_id += id;
        if(Set_id > id_text.Count-1)
        {
            Set_id = 0;
        }
        if(Set_id < 0)
        {
            Set_id = id_text.Count - 1;
        }
        text.text = id_text[Set_id];
        Main.ChangeMaxFrameRate(Set_id);
    }
}
