/*
 * Holds the player's health, stamina, bombs, lives and score, which Player reads and changes, and
 * resets them to fixed starting values.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public int hp;
    public int max_hp;
    public float stamina;
    public float max_stamina;
    public float mind;
    public float max_mind;
    public int bomb;
    public int score;

    public float started_speed;
    public float started_run_speed;
    public int count_live;

    public void Start()
    {
        Main.pd = this;
        SetDefault();
    }

    /// <summary>
    /// Also writes the starting walk and run speeds into Main.pl, which Player.Awake must have set
    /// beforehand.
    /// </summary>
    public void SetDefault()
    {
        hp = 100;
        max_hp = 100;
        stamina = 100f;
        max_stamina = 100f;
        bomb = 3;
        mind = 100f;
        max_mind = 100f;
        score = 0;
        count_live = 1;
        Main.pl.speed = started_speed;
        Main.pl.run_speed = started_run_speed;
    }
}
