/*
 * Each frame while Main.pl.canmove is true, drains Main.pd.mind and reacts to its level: it caps
 * it at 100, sets the "Fear" animator bool at 50 or below, shakes this object's local position at
 * 25 or below, and calls Main.pl.Die at 0 or below. The drain rate is fear_from_enemy plus count,
 * where fear_from_enemy is rebuilt by UpdateFear from en_fears. Callers editing en_fears must call
 * UpdateFear afterwards, as ClearEnemy does. Update and the shake coroutine share the shake_camera
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MindController : MonoBehaviour
{
    public float count;
    public float fear_from_enemy;
    public bool shake_camera;
    private Vector3 start_pos;
    public List<Enemy> en_fears;

    private void Start()
    {
        Main.mc = this;
        start_pos = transform.localPosition;
    }

    private void Update()
    {
        if (Main.pl.canmove == true)
        {
            // Per-second drain: with count 0, two enemies and deltaTime 0.02, mind drops by 0.04.
            // A negative count makes mind rise.
            Main.pd.mind -= (fear_from_enemy + count) * Time.deltaTime;
            // The cap is applied after subtracting, so mind never stays above 100 at the end of a
            // frame.
            if (Main.pd.mind > 100f)
            {
                Main.pd.mind = 100f;
            }
            if (Main.pd.mind <= 50)
            {
                Main.pl.anim.SetBool("Fear", true);
            }
            else
            {
                Main.pl.anim.SetBool("Fear", false);
            }
            if (Main.pd.mind <= 25f)
            {
                // The flag keeps a second coroutine from starting while one is running.
                if (shake_camera==false)
                {
                    StartCoroutine(shakecamera());
                }
            }
            else if (Main.pd.mind >= 25f)
            {
                // Clearing the flag ends the coroutine's loop, which then resets the position.
                shake_camera = false;
            }
            if (Main.pd.mind <= 0f)
            {
                Main.pl.Die();
            }
            Main.pl_g.UpdateMindtext();
        }
    }
    IEnumerator shakecamera()
    {
        shake_camera = true;
        transform.localPosition = start_pos;
        float t = Time.time;
        while (shake_camera)
        {
            transform.localPosition = start_pos;
            float shake_x = Random.Range(-.3f, .3f);
            float shake_y = Random.Range(-.3f, .3f);
            // The blend grows with time and shrinks as mind rises: at mind 20 after 0.5 s it is
            // 0.5/200 = 0.0025.
            transform.localPosition = Vector3.Slerp(transform.localPosition, new Vector3(transform.localPosition.x+ shake_x, transform.localPosition.y+ shake_y, transform.localPosition.z), (Time.time - t)/(Main.pd.mind * 10f));
            if (shake_camera==false)
            {
                yield break;
            }
            yield return new WaitForSeconds(.01f);
        }
        transform.localPosition = start_pos;
    }

    public void ChangeCount(float c)
    {
        count += c;
    }
    public void UpdateFear()
    {
        fear_from_enemy = 0;
        if (en_fears.Count>0)
        {
            // Only non-null entries count, one each, so a duplicated enemy counts twice.
            for (int i = 0; i < en_fears.Count; i++)
            {
                if (en_fears[i]!=null)
                {
                    fear_from_enemy += 1;
                }
            }
        }
    }
    public bool HaveEnemy(Enemy en)
    {
        bool r = false;
        // Scans the whole list with no early exit, returning true if any entry equals en.
        for (int i = 0; i < en_fears.Count; i++)
        {
            if (en_fears[i]== en)
            {
                r = true;
            }
        }
        return r;
    }
    public void ClearEnemy()
    {
        en_fears.Clear();
        UpdateFear();
    }
}
