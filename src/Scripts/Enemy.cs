/*
 * Runs an enemy that uses a NavMeshAgent to chase its target, either the player or a random light
 * position. While the agent is enabled, it redraws a vision triangle each frame whose length comes
 * from a raycast. Enabling and disabling nma acts as the movement switch, and the knockout,
 * cant-attack, bomb and death paths turn it off. The coroutines coordinate through the knockout,
 * dead, can_attack and iamlost flags and the TimerForReturn counter. SetRandom must run first,
 * since it sets speed, hp, the body's yaw and the Level raycast mask. On death the enemy drops
 * items and a blood decal, then after four seconds restarts its Spawner.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Collections;

public class Enemy : MonoBehaviour
{
    public NavMeshAgent nma;
    public Rigidbody rgb;
    public Transform target;
    public Vector3 dir;
    public Spawner mother;
    public List<GameObject> Spawned_items;
    public int hp;
    public float starter_speed;
    public int max_hp;
    public int attack;
    public bool suicide;
    public MeshFilter mf;
    public BoxCollider bc;
    RaycastHit hit;
    /// <summary>
    /// Length of the vision triangle: the distance to the nearest Level hit along dir, up to 15.
    /// </summary>
    float triangle;
    public GameObject Enemy_field;
    int mask;
    public bool pl_on_field;
    public bool iamlost;
    public GameObject[] Remove_after_dead;
    public CapsuleCollider cc;
    public ParticleSystem blood_anim;
    public GameObject blood_prefabs;
    public bool dead;
    public bool knockout;
    /// <summary>
    /// Recovery counter shared by KnockoutEnemy and ReturnNormal; the enemy recovers when it
    /// reaches 4.
    /// </summary>
    public int TimerForReturn;
    public Animator anim;
    public GameObject bomb_prefabs;

    GameObject create_obj;
    Vector3 dir_knockout;

    public SpritesData spr_data;
    public bool can_attack;


    private void Update()
    {
        
        // Movement and the vision cone update only while the agent is enabled; otherwise dir is
        // zeroed.
        if (nma.enabled == true)
        {
            if (target != null)
            {
                
                nma.SetDestination(target.position);
                anim.SetBool("Move", true);
                dir = nma.velocity;
                // Within 5 units of a non-player target, the enemy picks a new random light, while
                // a player target is followed without stopping.
                if (nma.remainingDistance < 5)
                {
                    if (target.tag != "Player")
                    {
                        SetRandomPoint();
                    }
                }
            }
            else if(target == null)
            {
                SetRandomPoint();
            }
      
            // Casts along the current velocity against the Level layer only, out to 15 units. With
            // no hit, the full length of 15 is used.
            if (Physics.Raycast(this.transform.position, dir, out hit, 15, mask))
            {
                if (hit.transform.gameObject)
                {
                    triangle = Vector3.Distance(this.transform.position, hit.point);
                }
               
            }
            else
            {
                
                triangle = 15;
            }
            // The apex is at the origin and the far edge lies at z = triangle, with a width of
            // triangle/2. For example, triangle 15 puts the far corners at (-3.75, 0, 15) and
            // (3.75, 0, 15).
            createdTrinagle(new Vector3(0, 0, 0), new Vector3(-triangle/4, 0, triangle), new Vector3(triangle/4, 0, triangle));
            // With the body held at the 90° yaw set in SetRandom, and agent rotation updates
            // turned off there, this angle turns the triangle's +Z toward dir. For dir (1,0,0),
            // Atan2(0,1) gives 0°, and the field faces world +X.
            Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(-dir.z, dir.x) * Mathf.Rad2Deg, Vector3.up);
            Enemy_field.transform.localRotation = Quaternion.Slerp(Enemy_field.transform.localRotation, q, 10 * Time.deltaTime);
            // Keeps the box trigger in step with the drawn triangle, centred halfway along its
            // length.
            bc.size = new Vector3(triangle/2, 5, triangle);
            bc.center = new Vector3(0, 0, triangle / 2);
        }
        else
        {
            dir = new Vector3(0, 0, 0);
        }
        // An enemy that falls below y = -10 dies once; the dead check stops Die from running
        // again.
        if(this.transform.position.y <= -10)
        {
            if (!dead)
            {
                Die();
            }
        }
        if(dir.x != 0 || dir.z != 0)
        {
            anim.SetBool("Move", true);
        }else
        if(dir.x == 0 && dir.z == 0)
        {
            anim.SetBool("Move", false);
        }
    }
    /// <summary>
    /// Starts a lost timer: if iamlost is still set after about eight seconds, the enemy picks a
    /// random light and clears the flag. Clearing iamlost earlier cancels the timer at its next
    /// check.
    /// </summary>
    public void StartLost()
    {
        iamlost = true;
        StartCoroutine(Ilostpl());
    }

    /// <summary>
    /// Stops the agent, drops hp to 1 and places a kinematic bomb at the enemy's position.
    /// StartBomb then begins that bomb's countdown.
    /// </summary>
    public void CreateBomb()
    {
        anim.SetBool("Boom", true);
        nma.enabled = false;
        hp = 1;
        create_obj = Instantiate(bomb_prefabs, this.transform.position, Quaternion.Euler(new Vector3(45, 0, 0)));
        Bomb bomb = create_obj.GetComponent<Bomb>();
        bomb.rgb.isKinematic = true;
        bomb.StartBomb();
    }

    IEnumerator Ilostpl()
    {
        for (int i = 0; i < 10; i++)
        {
            if (!iamlost)
            {
                yield break;
            }
            if (i == 8)
            {
                SetRandomPoint();
                iamlost = false;
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
    public void SetRandomPoint()
    {
        // Main.level.light_pos must not be empty, because the index is drawn from 0 up to Count -
        // 1.
        target = Main.level.light_pos[Random.Range(0, Main.level.light_pos.Count)];
    }
    void createdTrinagle(Vector3 vertex0, Vector3 vertex1, Vector3 vertex2)
    {
        Mesh mesh = new Mesh();

        mesh.vertices = new Vector3[]
         {
            vertex0,
            vertex1,
            vertex2
         };
        mesh.triangles = new int[]
        {
           0, 1, 2
        };
        // For the vision triangle, with v1 (-a,0,t) and v2 (a,0,t), the cross product is (0, 2at,
        // 0), so the normal points up.
        Vector3 normal = Vector3.Cross(vertex1 - vertex0, vertex2 - vertex0).normalized;
        mesh.normals = new Vector3[]
        {
            normal, normal, normal
        };

        mesh.uv = new Vector2[]
        {
            new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1)
        };

        // A new mesh is built every Update, so the old one is destroyed first to release it.
        Destroy(mf.sharedMesh);
        mf.mesh = mesh;
    }
    public void SetRandom()
    {
        
        // Speed rises with difficulty and level. For example, starter_speed 3, difficult 0.1 and
        // id_level 2 give 3 + 0.12 × 3 = 3.36.
        nma.speed = starter_speed + (0.02f + Main.difficult) * (Main.level.id_level+1);
        anim.SetFloat("Speed", 0.95f + (0.02f + Main.difficult) * (Main.level.id_level+1));
        nma.updateRotation = false;
        // With difficult 0.1, id_level 2 and max_hp 10, the range runs from 2 to 12, and the
        // result is truncated to an int.
        hp = (int)Random.Range((1 + (Main.difficult*5 * Main.level.id_level)), max_hp + (Main.difficult*5) * Main.level.id_level + 1);
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        mask = LayerMask.GetMask("Level");
    }
    public void SpawnItems()
    {
        // Gives a one-in-four chance, since the integer range yields 0 to 3.
        if (Random.Range(0, 4) == 1)
        {
            int rnd;
            if (!Main.pl_g.map.CheakCompleteMap())
            {
                rnd = Random.Range(0, Spawned_items.Count);
            }
            else
            {
                // Once the map is complete, the last entry of Spawned_items can no longer drop.
                rnd = Random.Range(0, Spawned_items.Count - 1);
            }
            if (Main.OneLifeMode)
            {
                if (rnd == 0)
                {
                    rnd = 1;
                }
            }
            GameObject instanted = Instantiate(Spawned_items[rnd], new Vector3(this.transform.position.x, this.transform.position.y + 1, this.transform.position.z), Quaternion.identity);
            instanted.GetComponent<Item>().StartItem();
            instanted.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);
        }
    }
    /// <summary>
    /// Switches the enemy to physics and pushes it away from the bomb with y fixed at 1. An enemy
    /// at (3,0,0) hit by a bomb at the origin gets an impulse of (15, 5, 0). If it is already
    /// knocked out, the counter drops by 5, which extends the running recovery instead of starting
    /// a second one.
    /// </summary>
    public void KnockoutEnemy(Transform pos)
    {
        nma.enabled = false;
        rgb.isKinematic = false;
        rgb.useGravity = true;
        if (pos != null)
        {
            dir_knockout = this.transform.position - pos.position;
            dir_knockout = new Vector3(dir_knockout.x, 1, dir_knockout.z);
            rgb.AddForce(dir_knockout * 5, ForceMode.Impulse);
        }
        if (!knockout)
        {
            TimerForReturn = 0;
        }
        else
        {
            TimerForReturn -= 5;
        }
        if (!knockout)
        {
            StartCoroutine(ReturnNormal());
        }
    }
    /// <summary>
    /// Counts once per second while the player is not frozen. From 0, the counter goes 1, 2, 3, 4,
    /// so the agent is restored about three seconds later. A dead enemy is left in physics mode.
    /// </summary>
    IEnumerator ReturnNormal()
    {
        knockout = true;
        while (TimerForReturn < 5)
        {
            if (!Main.pl.freeze)
            {
                TimerForReturn++;
            }
            if (TimerForReturn == 4)
            {
                if (!dead)
                {
                    if (!Main.pl.freeze)
                    {
                        rgb.isKinematic = true;
                        rgb.useGravity = false;
                        nma.enabled = true;
                        knockout = false;
                    }
                }
                else
                {
                    yield break;
                }
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Adds this enemy to the bomb's list only once, however many times its triggers enter.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bomb")
        {
            Bomb bomb = other.GetComponent<Bomb>();
            bool inList = false;
            for(int i = 0; i < bomb.list_for_bomb.Count; i ++)
            {
                if(bomb.list_for_bomb[i] == this.gameObject)
                {
                    inList = true;
                }
            }
            if (!inList)
            {
                bomb.list_for_bomb.Add(this.gameObject);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Bomb")
        {
            other.GetComponent<Bomb>().RemoveFromList(this.gameObject);
        }
    }
    /// <summary>
    /// Stops movement and attacks for about one second (two 0.5 s waits). A knockout or death
    /// during that time ends the coroutine without restoring either.
    /// </summary>
    public void StartCantAttack()
    {
        StartCoroutine(cantattacl());
    }
    IEnumerator cantattacl()
    {
        can_attack = false;
        nma.enabled = false;
        anim.SetBool("Move", false);
        for(int i = 0; i < 3; i++)
        {
            if (knockout || dead)
            {
                yield break;
            }
            if (i == 2)
            {
                can_attack = true;
                nma.enabled = true;
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Order matters: the agent stops and dead is set before items spawn. The blood decal goes on
    /// the Level surface below, or 1 unit under the enemy if the ray finds nothing.
    /// </summary>
    public void Die()
    {
        nma.enabled = false;
        target = null;
        dead = true;
        SpawnItems();
        cc.enabled = false;
        rgb.isKinematic = false;

        for(int i = 0; i < Remove_after_dead.Length; i ++)
        {
            Remove_after_dead[i].SetActive(false);
        }
        blood_anim.Play();
        RaycastHit hit_else;
        Vector3 pose_blood_dec = new Vector3(this.transform.position.x, this.transform.position.y - 1, this.transform.position.z);
        if (Physics.Raycast(this.transform.position, Vector3.down, out hit_else, Mathf.Infinity, mask))
        {
            if (hit_else.transform)
            {
                pose_blood_dec = new Vector3(hit_else.point.x, hit_else.point.y + 0.1f, hit_else.point.z);
            }
        }
        GameObject created_dec = Instantiate(blood_prefabs, pose_blood_dec, Quaternion.identity);
        created_dec.GetComponent<Decal>().StartDecal();

        StartCoroutine(DieTimer());
    }
    /// <summary>
    /// After about four seconds it frees the spawner's slot, restarts the spawner, and then
    /// destroys this enemy.
    /// </summary>
    IEnumerator DieTimer()
    {
        for (int i = 0; i <= 5; i++)
        {
            if (i == 4)
            {
                mother.Spawned = null;
                mother.StartSpawner();
                Destroy(this.gameObject);
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

}
