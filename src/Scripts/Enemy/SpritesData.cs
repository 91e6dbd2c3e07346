/*
 * Applies one material to every listed sprite renderer, such as swapping an enemy between its
 * normal and ice look.
 */
using UnityEngine;

public class SpritesData : MonoBehaviour
{
    public SpriteRenderer[] sprite_renders;
    public Material normal_mat , ice_mat;

    public void SwitchMaterial(Material mat)
    {
        for (int i = 0; i < sprite_renders.Length; i++)
        {
            sprite_renders[i].material = mat;
        }
    }
}
