/*
 * Registers itself as Main.music_c on Awake and starts main_clip at once. SetRandomMusic switches
 * to a random clip from Random_music.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public AudioSource as_music;
    public AudioClip main_clip;
    public AudioClip[] Random_music;

    private void Awake()
    {
        Main.music_c = this;
        SetMainClip();
    }
    public void SetMainClip()
    {
        as_music.clip = main_clip;
        as_music.Play();
    }

    public void SetRandomMusic()
    {
        // Range's upper bound is exclusive, so any index is valid, but the array needs at least
        // one clip.
        as_music.clip = Random_music[Random.Range(0, Random_music.Length)];
        as_music.Play();
    }
}
