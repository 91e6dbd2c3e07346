/*
 * Each frame, smoothly turns this object toward the main camera, keeping only the rotation's y and
 * w parts so it turns about the vertical axis.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    Vector3 dir;

    void Update()
    {
        dir = Camera.main.transform.position - transform.position;
        Quaternion rot = Quaternion.LookRotation(dir);
        rot.z = 0;
        rot.x = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 10);
    }
}
