/*
 * Plays a randomly chosen footstep clip on a separate audio source per leg, so left and right
 * steps can overlap instead of cutting each other off.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class PlayerSound : MonoBehaviour
{
    public AudioSource legs_0, legs_1;
    public AudioClip[] steps;
    public void RightLegs()
    {
        int t = UnityEngine.Random.Range(0, steps.Length);
        legs_0.clip = steps[t];
        legs_0.Play();
    }
    public void LeftLegs()
    {
        int t = UnityEngine.Random.Range(0, steps.Length);
        legs_1.clip = steps[t];
        legs_1.Play();
    }
}
