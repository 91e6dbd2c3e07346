/*
 * Empty component; it holds no data and has no behaviour.
 */
using UnityEngine;
public class PlayerSprites : MonoBehaviour
{
    

}
