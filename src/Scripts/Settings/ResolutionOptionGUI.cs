/*
 * Lets the player step through a fixed list of resolution labels, capped at the largest one the
 * starting screen can show.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ResolutionOptionGUI : MonoBehaviour
{
    public int Set_id;
    public List<string> id_text;
    public List<int> last_res;
    public TextMeshProUGUI text;

    public int max_id, max_you_id;
    public void CheakMaxRes()
    {
        int Hei = Main.YourHeighStartScreen;
        int Wid = Main.YourWidhtStartScreen;

        max_you_id = 0;
        // Scans last_res from index 7 down to 1 and keeps the first height the screen reaches.
        // Index 0 is never compared, so it is the fallback, and last_res needs at least eight
        // entries.
        for (int i = 0; i < 7; ++i)
        {
            if (Hei >= last_res[7 - i])
            {
                max_you_id = 7 - i;

                break;
            }
        }
        // Option 3 also needs a width of at least 1600, otherwise it drops to 2.
        if (max_you_id == 3)
        {
            if (Wid < 1600)
            {
                max_you_id = 2;
                
            }
        }
    }
    /// <summary>
    /// Same rule as CheakMaxRes for any height res and width second, returned instead of stored.
    /// </summary>
    public int YourResolution(int res,int second)
    {
        int your_res = 0;
        for (int i = 0; i < 7; ++i)
        {
            if (res >= last_res[7 - i])
            {
                your_res = 7 - i;
                break;
            }
        }
        if (your_res == 3)
        {
            if (second < 1600)
            {
                your_res = 2;
            }
        }
        return your_res;
    }
    public void SetID()
    {
         
        Set_id = Main.id_res;
        text.text = id_text[Set_id];
    }
    public void AddId(int id)
    {
        Set_id += id;
        // Clamps to 0..max_you_id, so with max_you_id 2, stepping +1 from 2 stays at 2 but still
        // reapplies the resolution.
        if (Set_id> max_you_id)
        {
            Set_id = max_you_id;
        }
        if (Set_id< 0)
        {
            Set_id = 0;
        }

        text.text = id_text[Set_id];
        Main.ChangeResolution(Set_id);
        
    }
    
}
