/*
 * Adds a spawned item to Main.All_items and gives its sprite a random Z tilt of -45 to 44 degrees
 * when StartItem is called, which Box and Enemy do right after Instantiate.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public int id_item;
    public GameObject Sprite_obj;
    public void StartItem()
    {
        Main.All_items.Add(this);
        Sprite_obj.transform.localRotation = Quaternion.Euler(new Vector3(45f, 180f, Random.Range(-45, 45)));
    }
}
