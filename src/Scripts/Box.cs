/*
 * Handles a breakable box that registers with nearby bombs through its trigger and, when a blast
 * breaks it, spawns items and destroys itself. The item prefab starts as a random index. It is
 * then overridden in turn: first by the player's bomb count, else by flashlight battery, then by
 * the enemy count, then by OneLifeMode. Every spawned copy uses the same chosen prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class Box : MonoBehaviour
{
    public List<GameObject> Prefabs_item;
    public int durability;
    public int id_box;
    public int count_item;
    public Material broken;
    public MeshRenderer mr;
    public void SpawnAndDestroy()
    {
        // The integer Random.Range excludes Prefabs_item.Count, so any prefab index can be picked.
        int random_prefabs = Random.Range(0, Prefabs_item.Count);
        // The bomb check comes before the battery check, so when both are low only the bomb
        // override applies. It sends box 0 to index 2 and box 1 to index 1; other boxes keep their
        // random index.
        if (Main.pd.bomb <= 1)
        {
            switch (id_box)
            {
                case 0:
                    random_prefabs = 2;
                    break;
                case 1:
                    random_prefabs = 1;
                    break;
            }
        }
        else if(Main.flashlight.battery <= 1)
        {
            switch (id_box)
            {
                case 0:
                    random_prefabs = 3;
                    break;
                case 1:
                    random_prefabs = 0;
                    break;
            }
        }
        // Box 2 replaces index 3 with index 4 when Main.CheakCountEnemy() returns zero.
        if((id_box == 2) && (random_prefabs == 3) && (Main.CheakCountEnemy() == 0))
        {
            random_prefabs = 4;
        }

        // In OneLifeMode, box 0 never spawns index 0 (it becomes 1), and box 1 never spawns index
        // 2 (it becomes 3).
        if (Main.OneLifeMode)
        {
            switch (id_box)
            {
                case 0:
                    if (random_prefabs == 0)
                    {
                        random_prefabs = 1;
                    }
                    break;
                case 1:
                    if (random_prefabs == 2)
                    {
                        random_prefabs = 3;
                    }
                    break;
            }
        }

        // Spawns count_item copies. Destroy is deferred until the end of the frame, so the loop
        // still completes. A count_item of zero spawns nothing and leaves the box in place.
        for (int i = 0; i < count_item; i++)
        {
            GameObject instanted = Instantiate(Prefabs_item[random_prefabs], this.transform.position, Quaternion.identity);
            instanted.GetComponent<Item>().StartItem();
            instanted.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);
            Destroy(this.gameObject);
        }
    }
    public void ChangeTextures()
    {
        mr.material = broken;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bomb")
        {
            // Adds this box to the bomb's blast list with no duplicate check; OnTriggerExit
            // removes one occurrence.
            other.GetComponent<Bomb>().list_for_bomb.Add(this.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Bomb")
        {
            other.GetComponent<Bomb>().RemoveFromList(this.gameObject);
        }
    }
}
