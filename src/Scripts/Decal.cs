/*
 * Adds the decal's GameObject to Main.All_decals when StartDecal is called.
 */
using UnityEngine;

public class Decal : MonoBehaviour
{
    public void StartDecal()
    {
        Main.All_decals.Add(this.gameObject);
    }
}
