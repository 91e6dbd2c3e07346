/*
 * Runs a bomb that counts down from Time_BOOM seconds, shows the count in timer_t, and keeps a
 * flat circle mesh on the ground straight below it. When the count reaches zero, it damages every
 * live object in list_for_bomb. The Box and Enemy trigger callbacks add objects to that list and
 * take them out again, so the blast only hits what is inside the bomb's trigger at that moment.
 * After the blast the bomb hides its children and collider, plays its sound and particles, and
 * destroys itself about seven seconds later. StartBomb must be called to build the circle and
 * start the countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System.Collections;

public class Bomb : MonoBehaviour
{
    /// <summary>
    /// Objects currently in blast range, filled and emptied by other scripts' trigger callbacks.
    /// During the blast, destroyed entries are set to null rather than removed, so the list keeps
    /// its length while the loop indexes it.
    /// </summary>
    public List<GameObject> list_for_bomb;
    public TextMeshPro timer_t;
    public Rigidbody rgb;
    public MeshFilter mf_circle;
    public GameObject Sprite_obj;
    /// <summary>
    /// Reused by Update every frame to hold the result of the downward ray.
    /// </summary>
    RaycastHit hit;
    public AudioSource as_bomb;
    public GameObject[] childs;
    public BoxCollider bc;
    public ParticleSystem ps_boom;
    /// <summary>
    /// Length of the countdown in whole seconds; the timer text shows this value first.
    /// </summary>
    public int Time_BOOM;
    public void StartBomb()
    {
        // The integer overload of Random.Range excludes its maximum, so the sprite's Z tilt is a
        // whole number from -45 to 44 degrees.
        Sprite_obj.transform.localRotation =  Quaternion.Euler(new Vector3(45f, 180f, Random.Range(-45, 45)));
        if (Main.BigBoomMode)
        {
            transform.localScale = new Vector3(2, 2, 2);
        }

        StartCoroutine(TimerForBoom());
        // Builds a circle of radius 5 with 10 rim vertices.
        createdCircle(5, 10);
    }
    void Update()
    {
        // The ray has no length limit; if nothing is below, the circle stays where it was last
        // placed.
        if (Physics.Raycast(transform.position, Vector3.down, out hit))
        {
            // Puts the circle 0.1 units above the hit point so it sits on top of the surface
            // instead of level with it.
            mf_circle.gameObject.transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, hit.point.z);
        }
    }
    /// <summary>
    /// Builds a filled polygon in the local XY plane as a triangle fan. Vertex i sits at angle
    /// 2πi/vert, measured from +Y. For rad 5 and vert 10, vertex 0 is (0, 5, 0) and vertex 1 is
    /// (5·sin36°, 5·cos36°), about (2.94, 4.05).
    /// </summary>
    void createdCircle(float rad, int vert)
    {
        Mesh mesh_circle = new Mesh();
        List<Vector3> list_vector3 = new List<Vector3>();
        float x;
        float z;
        for (int i = 0; i < vert; i++)
        {
            x = rad * Mathf.Sin((2 * Mathf.PI * i) / vert);
            z = rad * Mathf.Cos((2 * Mathf.PI * i) / vert);
            list_vector3.Add(new Vector3(x, z, 0));
        }
        Vector3[] createdVertex = list_vector3.ToArray();
        List<int> new_list = new List<int>();
        // Each triangle shares vertex 0, which gives vert-2 triangles: for vert 10 they run
        // (0,1,2) through (0,8,9), 8 in all. A vert below 3 gives no triangles.
        for (int j = 0; j < vert-2; j ++)
        {
            new_list.Add(0);
            new_list.Add(j + 1);
            new_list.Add(j + 2);
        }
        int[] createdTriangles = new_list.ToArray();
        List<Vector3> list_vector3_new = new List<Vector3>();
        for(int k = 0; k < createdVertex.Length; k ++)
        {
            // Every normal points along local -Z, one per vertex, so the normals array matches the
            // vertices array in length.
            list_vector3_new.Add(-Vector3.forward);
        }
        Vector3[] createdNormals = list_vector3_new.ToArray();
        mesh_circle.vertices = createdVertex;
        mesh_circle.triangles = createdTriangles;
        mesh_circle.normals = createdNormals;
        mf_circle.mesh = mesh_circle;
    }
    /// <summary>
    /// Waits one second per step and shows the remaining count. For Time_BOOM 3 the text reads 3,
    /// 2, 1, 0, and the blast comes three seconds after the start. With Time_BOOM of zero or less
    /// the loop body never runs, so no blast happens.
    /// </summary>
    IEnumerator TimerForBoom()
    {
        int t = Time_BOOM;
        timer_t.text = $"{t}";
        while (t > 0)
        {
            yield return new WaitForSeconds(1);
            t--;
            timer_t.text = $"{t}";
            if(t == 0)
            {
                if(list_for_bomb.Count > 0)
                {
                    for (int k = 0; k < list_for_bomb.Count; k++)
                    {
                        
                        // Skips entries nulled earlier in this loop; Unity's == also treats
                        // destroyed objects as null.
                        if (list_for_bomb[k] != null)
                        {
                            switch (list_for_bomb[k].tag)
                            {
                                
                                case "Player":
                                    // The player takes damage only while Main.pl.canmove is true
                                    // and the shield is off. The bomb takes 25 hp: hp 40 drops to
                                    // 15, and hp 25 drops to 0, which calls Die. OneLifeMode
                                    // forces hp to 0 on any hit.
                                    if (Main.pl.canmove)
                                    {
                                        Player local_p = list_for_bomb[k].GetComponent<Player>();
                                        if (!local_p.shield)
                                        {
                                            local_p.GoKnockout(this.transform, 2.5f);
                                            Main.pd.hp -= 25;
                                            if (Main.OneLifeMode)
                                            {
                                                Main.pd.hp = 0;
                                            }
                                            if (Main.pd.hp <= 0)
                                            {
                                                local_p.Die();
                                            }
                                            Main.pl_g.UpdateHPtext();
                                        }
                                    }
                                    break;
                                case "Ai":
                                    // An enemy that is not already dead loses 50 hp. Starting at
                                    // 60 it keeps 10 and is knocked away from the bomb. Starting
                                    // at 50 it reaches 0, leaves Main.mc.en_fears if it was listed
                                    // there, scores 100 and dies.
                                    Enemy local_e = list_for_bomb[k].GetComponent<Enemy>();
                                    if (!local_e.dead)
                                    {
                                        local_e.hp -= 50;
                                        if (local_e.hp <= 0)
                                        {
                                            if (Main.mc.HaveEnemy(local_e))
                                            {
                                                Main.mc.en_fears.Remove(local_e);
                                                Main.mc.UpdateFear();
                                            }
                                            Main.pd.score += 100;
                                            Main.pl_g.ScoreUpdate();
                                            local_e.Die();
                                            // Nulled so this dead enemy is not processed again.
                                            list_for_bomb[k] = null;
                                        }
                                        else
                                        {
                                            local_e.KnockoutEnemy(this.transform);
                                        }
                                    }
                                    break;
                                case "Box":
                                    Box box = list_for_bomb[k].GetComponent<Box>();
                                    // Each blast costs a box one point of durability. At zero or
                                    // below it scores 50 and drops its items; otherwise it
                                    // switches to the broken material.
                                    box.durability--;
                                    if (box.durability <= 0)
                                    {
                                        Main.pd.score += 50;
                                        Main.pl_g.ScoreUpdate();
                                        box.SpawnAndDestroy();
                                        list_for_bomb[k] = null;
                                    }
                                    else
                                    {
                                        box.ChangeTextures();
                                    }
                                    break;
                            }
                        }
                    }
                   
                }
                as_bomb.Play();
                ps_boom.Play();
                // With gravity off and the collider disabled, the bomb stays in place while the
                // sound and particles play.
                rgb.useGravity = false;
                for (int j = 0; j < childs.Length; j++)
                {
                    childs[j].SetActive(false);
                }
                bc.enabled = false;
                // Ends the countdown coroutine; DestroyBomb now owns the rest of the bomb's
                // lifetime.
                StartCoroutine(DestroyBomb());
                yield break;
            }
        }

    }
    /// <summary>
    /// Waits one second for each of i = 0 to 6, then destroys at i = 7, which comes to about seven
    /// seconds. The circle's mesh was made with new Mesh(), which Unity does not free along with
    /// the GameObject, so it is destroyed separately first.
    /// </summary>
    IEnumerator DestroyBomb()
    {
        for (int i = 0; i < 9; i++)
        {
            if(i == 7)
            {
                Destroy(mf_circle.sharedMesh);
                Destroy(this.gameObject);
                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Removes only the first matching entry; an object that is not in the list leaves the list
    /// unchanged.
    /// </summary>
    public void RemoveFromList(GameObject obj)
    {
        bool inList = false;
        for (int i = 0; i < list_for_bomb.Count; i++)
        {
            if (list_for_bomb[i] == obj)
            {
                inList = true;
                break;
            }
        }
        if (inList)
        {
            list_for_bomb.Remove(obj);
        }
    }
}
