/*
 * Reacts once to a trigger according to id_trap. Type 0 hides a part, plays a break sound and
 * disables the trap three seconds later. Type 1 drops a started bomb five units above and disables
 * the trap at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap : MonoBehaviour
{
    public GameObject Used_obj;
    public AudioSource as_broke;
    public bool used;
    public int id_trap;
    public void UseTrigger()
    {
        if (!used)
        {
            // Other ids fall through and do nothing.
            switch (id_trap)
            {
                case 0:
                    Used_obj.SetActive(false);
                    as_broke.Play();
                    StartCoroutine(TimerForOff());
                    break;

                case 1:
                    used = true;
                    GameObject new_b = Instantiate(Used_obj, new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), Quaternion.identity);
                    new_b.GetComponent<Bomb>().StartBomb();
                    gameObject.SetActive(false);

                    break;
            }
            
        }
    }
    private IEnumerator TimerForOff()
    {
        // Set before the first yield, so it takes effect within the same UseTrigger call and
        // blocks repeat triggers.
        used = true;
        // Waits at ticks 1 to 3, then disables at tick 4: three seconds in all.
        for (int i = 1; i <= 5; i++)
        {
            if (i == 4)
            {
                gameObject.SetActive(false);
                yield break;

            }
            yield return new WaitForSeconds(1);
        }
    }
}
