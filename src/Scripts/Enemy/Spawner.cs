/*
 * Spawns one random enemy prefab at this spawner after a random countdown, with a teleport
 * animation shortly before. StartSpawner picks the countdown and starts a one-shot coroutine. The
 * new enemy gets this spawner as its mother, a random point and a path on the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public class Spawner : MonoBehaviour
{
    public List<GameObject> Spawned_prefabs;
    public GameObject Spawned;
    private int max_timer;
    public Animator anim;
    public void StartSpawner()
    {
        // Integer Range excludes the upper bound, so at level 4 the countdown is 11 to 45 ticks;
        // higher levels shorten the longest wait.
        max_timer = UnityEngine.Random.Range(11,50 - Main.level.id_level);
        StartCoroutine(TimerForSpawn());
    }
    private IEnumerator TimerForSpawn()
    {
        // One tick per second: with max_timer 11 the animation starts at tick 8 and the spawn
        // comes at tick 10, nine seconds in.
        for (int i = 1; i <= max_timer; i++)
        {
            
            if (i == max_timer - 3)
            {
                anim.SetBool("tp",true);
            }
            if (i == max_timer - 1)
            {
                // Keeps one enemy per spawner; in Unity a destroyed object also compares equal to
                // null.
                if (Spawned == null)
                {
                    GameObject new_spawn = Instantiate(Spawned_prefabs[UnityEngine.Random.Range(0, Spawned_prefabs.Count)], transform.position, Quaternion.identity);
                    Enemy new_enemy = new_spawn.GetComponent<Enemy>();
                    new_enemy.SetRandomPoint();
                    new_enemy.mother = this;
                    new_enemy.SetRandom();
                    Spawned = new_spawn;
                    // While the player's freeze is on, a fresh enemy starts knocked out and iced
                    // like the rest.
                    if ( Main.pl.freeze)
                    {
                        new_enemy.KnockoutEnemy(null);
                        new_enemy.spr_data.SwitchMaterial(new_enemy.spr_data.ice_mat);
                    }
                    Main.pl_g.map.CreateEnemyWay(new_spawn);
                }
                anim.SetBool("tp",false);
                
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
