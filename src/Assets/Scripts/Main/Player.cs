/*
 * Runs the player character each frame. Update reads keyboard and mouse, or the two on-screen
 * joysticks on mobile, moves the CharacterController relative to the current facing, turns it by
 * accumulated yaw, and handles running and stamina, the flashlight, bombs, camera height and the
 * menu. Trigger callbacks react to tagged colliders: enemy zones go into Main.mc.en_fears, enemy
 * hits cost HP and start a physics knockback, and items change PlayerData, the flashlight or start
 * timed bonuses. Coroutines share flags with Update: knockout, stamina lockout, one countdown per
 * bonus, and stepped teleport and death sequences. Awake stores this instance and the GUI in
 * static Main fields before Start runs.
 */
using SimpleInputNamespace;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Gates all input and movement in Update. StopPlayer, GoKnockout, a lost life and Die clear
    /// it; the knockout and teleport coroutines set it again.
    /// </summary>
    public bool canmove;
    public float speed;
    /// <summary>
    /// Speed used while Run is held. Item 5 raises it by 0.05 each time.
    /// </summary>
    public float run_speed;
    /// <summary>
    /// Impulse multiplier kept from the last GoKnockout call.
    /// </summary>
    public float speed_knockout;
    public float cam_speed;
    /// <summary>
    /// Walking speed copied from speed in Awake, and restored whenever running stops or is cut off.
    /// </summary>
    float old_speed;

    public Animator anim;

    /// <summary>
    /// Input direction in local space; GoKnockout also reuses it for the knockback vector.
    /// </summary>
    Vector3 dir = Vector3.zero;
    CharacterController cc;
    Rigidbody rgb;

    Vector3 move;
    float x;
    float y;
    /// <summary>
    /// Yaw in degrees, summed from mouse or joystick input and never wrapped. It is applied as a
    /// Y-axis Euler rotation each frame.
    /// </summary>
    public float RotX;

    /// <summary>
    /// NextLevel trigger the player is standing in. OnTriggerEnter sets it, OnTriggerExit clears
    /// it, and the Use button reads it.
    /// </summary>
    GameObject trigger_obj;

    PlayerData pl_d_local;
    Flashlight flashlight;
    public PlayerGUI pl_g;

    bool run;
    /// <summary>
    /// Set when stamina hits zero; blocks running until lockrun clears it about four seconds later.
    /// </summary>
    bool tired;

    public GameObject Bomb_prefabs;
    GameObject create_obj;
    /// <summary>
    /// True while the knockout coroutine runs. It stops input from rebuilding dir and blocks
    /// starting a run.
    /// </summary>
    bool knockout_pl;

    /// <summary>
    /// Camera distance step, kept in 2..4 by Update and started at 3 in Awake. ChangeCamera turns
    /// it into a position.
    /// </summary>
    public int height_camera;
    public GameObject cam_obj;
    public GameObject Sprites_obj;

    public bool invisible;
    public bool shield;
    public bool infinity_bomb;
    public bool freeze;
    public bool found_enemy;
    public SpriteRenderer[] pl_sprites;
    public GameObject Shield;

    /// <summary>
    /// Seconds left on each timed bonus. Picking up the same bonus while it is active adds to its
    /// counter instead of starting a second coroutine.
    /// </summary>
    public int t_shield;
    public int t_invisible;
    public int t_infinity;
    public int t_freeze;
    public int t_found_enemy;

    public ParticleSystem blood_anim;
    public GameObject Blood_prefabs;
    public Vector3 start_pos;
    /// <summary>
    /// Half-second ticks counted by the knockout coroutine; control returns when it reaches 4.
    /// </summary>
    public int timer_for_knockout;

    public CapsuleCollider capsule;

    public Joystick js_move;
    public Joystick js_rotate;

    /// <summary>
    /// Looks up the sibling components. It also stores this player and its GUI in Main and resets
    /// Main's item and decal lists, so later scripts find them in place.
    /// </summary>
    void Awake()
    {       
        cc = GetComponent<CharacterController>();
        pl_d_local = GetComponent<PlayerData>();
        flashlight = GetComponent<Flashlight>();
        rgb = GetComponent<Rigidbody>();
        Main.pl = this;
        Main.pl_g = pl_g;
        old_speed = speed;
        height_camera = 3;
        Main.All_items = new List<Item>();
        Main.All_decals = new List<GameObject>();
    }

    void Start()
    {
        Main.CheakStartOption();
    }          

    void Update()
    {
        if (canmove)
        {
            // While knocked out, dir keeps its last value instead of being read from input.
            if(!knockout_pl)
            {
                if (!Main.mobile)
                {
                    x = Input.GetAxis("Horizontal");
                    y = Input.GetAxis("Vertical");
                    RotX += Input.GetAxis("Mouse X") * cam_speed;
                }
                else
                {
                    x = js_move.xAxis.value;
                    y = js_move.yAxis.value;
                    RotX += js_rotate.xAxis.value * cam_speed;
                    
                }
       

                // The sign of x picks the facing animation. A zero x leaves the last facing as it
                // was.
                if(x > 0)
                {
                    anim.SetBool("Right", true);
                    anim.SetBool("Left", false);
                }
                else if(x < 0)
                {
                    anim.SetBool("Right", false);
                    anim.SetBool("Left", true);
                }
                // When standing still, horizontal mouse movement picks the facing instead, so
                // turning in place still flips the sprite.
                if (x == 0 && y == 0 && Input.GetAxis("Mouse X") > 0)
                {
                    anim.SetBool("Right", true);
                    anim.SetBool("Left", false);
                }
                else if (x == 0 && y == 0 && Input.GetAxis("Mouse X") < 0)
                {
                    anim.SetBool("Right", false);
                    anim.SetBool("Left", true);
                }


                // Any stick or mouse movement plays the walk animation, including turning in
                // place.
                if (x != 0 || y != 0 || Input.GetAxis("Mouse X") != 0)
                {
                    anim.SetBool("Move", true);
                }
                else if(x == 0 && y == 0 && Input.GetAxis("Mouse X") == 0)
                {
                    anim.SetBool("Move", false);
                }

                dir = new Vector3(x, 0, y);
            }   
            // Normalising makes diagonals no faster than straight moves. Input (1,0,1) becomes
            // about (0.707,0,0.707), so speed 5 gives about 3.54 per axis instead of 5. A zero
            // vector stays zero.
            dir = Vector3.Normalize(dir);
            
            move.x = dir.x * speed;
            move.z = dir.z * speed;

            // Not an accumulating gravity: the airborne fall speed is a constant 9.8 units per
            // second downward.
            if (cc.isGrounded)
            {
                move.y = 0;
            }
            else
            {
                move.y = -9.8f;
            }

            // Turns the local input into world space so forward follows the facing. The rotation
            // used is last frame's, since the new yaw is set just below.
            move = transform.TransformDirection(move);

            cc.Move(move * Time.deltaTime); 

            Quaternion angles = Quaternion.Euler(0, RotX, 0);
            transform.localRotation = angles;

            // Use only does something inside a NextLevel trigger, where it advances the level.
            if (Input.GetButtonDown("Use") || SimpleInput.GetButtonDown("Use"))
            {
                if (trigger_obj != null)
                {
                    if (trigger_obj.tag == "NextLevel")
                    {
                        Main.level.NextLevel(false);
                    }
                }
            }

            // A run starts only with stamina left, no lockout and no knockout. Pressing Run
            // switches to run_speed, holding it drains stamina, and releasing it restores the
            // walking speed.
            if (pl_d_local.stamina > 0 && tired == false && knockout_pl == false)
            {
                if (Input.GetButtonDown("Run") || SimpleInput.GetButtonDown("Run"))
                {
                    speed = run_speed;
                    anim.SetFloat("Speed_legs", 2f);
                    run = true;
                }
                if (Input.GetButton("Run") || SimpleInput.GetButton("Run"))
                {
                    // At 5 per second, a full 100 stamina lasts 20 seconds of running.
                    pl_d_local.stamina -= 5 * Time.deltaTime;
                }
                if (Input.GetButtonUp("Run") || SimpleInput.GetButtonUp("Run"))
                {
                    speed = old_speed;
                    anim.SetFloat("Speed_legs", 1.2f);
                    run = false;
                }
            }
            else if (pl_d_local.stamina <= 0 && tired == false)
            {
                run = false;
                speed = old_speed;
                tired = true;
                anim.SetFloat("Speed_legs", 1.2f);
                StartCoroutine(lockrun());
            }

            // Stamina regains 3 per second whenever not running, also during the lockout, clamped
            // at max_stamina. Going from 0 to 100 takes about 33 seconds.
            if (run == false)
            {
                if (pl_d_local.stamina < pl_d_local.max_stamina)
                {
                    pl_d_local.stamina += 3 * Time.deltaTime;
                    if (pl_d_local.stamina >= pl_d_local.max_stamina)
                    {
                        pl_d_local.stamina = pl_d_local.max_stamina;
                    }
                }
            }
            pl_g.UpdateStaminatext();

            // Press starts the hold timer in ChangeFlashLightMode. On release,
            // flashlight_was_changed tells whether that timer already switched the mode. If it
            // did, the release only resets the flag. If not, clearing flashlight_change makes the
            // waiting coroutine quit without switching.
            if (Input.GetButtonDown("Flashlight") || SimpleInput.GetButtonDown("Flashlight"))
            {
                StartCoroutine(ChangeFlashLightMode()); // длительное нажатие - режим фонарика
            }
            if (Input.GetButtonUp("Flashlight") || SimpleInput.GetButtonUp("Flashlight"))
            {
                if(flashlight_was_changed == false)
                {
                    flashlight.OnOffFlashlight(true); // отпускание кнопки быстро переключает на фонарик
                    flashlight_change = false;
                }
                else
                {
                    flashlight_was_changed = false;
                }             
            }     

            // The bomb spawns one unit above the player, tilted 45 degrees, and gets an upward
            // impulse of 5 before StartBomb. The count drops only without the infinite-bomb bonus.
            if (Input.GetButtonDown("Bomb") || SimpleInput.GetButtonDown("Bomb"))
            {
                if (pl_d_local.bomb > 0 || infinity_bomb)
                {
                    create_obj = Instantiate(Bomb_prefabs, new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), Quaternion.Euler(45f, 0, 0));
                    Bomb bm = create_obj.GetComponent<Bomb>();
                    bm.rgb.AddForce(Vector3.up * 5f, ForceMode.Impulse);
                    bm.StartBomb();
                    if (!infinity_bomb)
                    {
                        pl_d_local.bomb--;
                    }                
                    pl_g.UpdateBombtext();
                }               
            }

            // Scrolling up moves the camera closer and scrolling down moves it farther, clamped to
            // steps 2..4.
            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {
                height_camera--;
                if (height_camera < 2) height_camera = 2;
                ChangeCamera();
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                height_camera++;
                if (height_camera > 4) height_camera = 4;
                ChangeCamera();
            }

            // Select cycles the height 2 → 3 → 4 → 2 for input without a scroll wheel.
            if (Input.GetButtonDown("Select") || SimpleInput.GetButtonDown("Select"))
            {
                height_camera++;
                if (height_camera > 4) height_camera = 2;
                ChangeCamera();
            }

            if (Input.GetButtonDown("Menu") || SimpleInput.GetButtonDown("Menu"))
            {
                pl_g.OnMiniMenu();
            }


            // Falling below y = -10 puts the player back at start_pos.
            if (transform.position.y <= -10)
            {
                transform.position = start_pos;
            }
        }

        // Outside the canmove check, so F1 toggles the GUI even while frozen, knocked out or dead.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (Main.pl_g.gameObject.activeSelf == true)
            {
                Main.pl_g.gameObject.SetActive(false);
            }
            else
            {
                Main.pl_g.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Set while a Flashlight press is waiting to become a long press; clearing it early cancels
    /// the mode switch.
    /// </summary>
    bool flashlight_change;
    /// <summary>
    /// Tells the Flashlight release handler that the long press already switched the mode.
    /// </summary>
    bool flashlight_was_changed;

    /// <summary>
    /// On the first pass it waits 0.5 s. On the second pass it switches the mode only if the button
    /// is still held, meaning flashlight_change was not cleared. So a hold of at least half a
    /// second changes the mode.
    /// </summary>
    IEnumerator ChangeFlashLightMode()
    {
        flashlight_change = true;
        for(int i = 0;i < 2; i++)
        {
            if (flashlight_change == false) yield break;
            if(i == 1)
            {
                flashlight.SwitchModeFlashLight();
                flashlight_was_changed = true;
                flashlight_change = false;
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
        
    }

    /// <summary>
    /// True tints every player sprite to half grey, the invisibility look; false sets them back to
    /// white.
    /// </summary>
    public void SwitchMaterials(bool tf)
    {
        for(int i = 0;i < pl_sprites.Length;i++)
        {
            if (tf == true)
            {
                pl_sprites[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            else
            {
                pl_sprites[i].color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    public void StopPlayer()
    {
        canmove = false;
        anim.SetBool("Move", false);
    }

    /// <summary>
    /// Places the camera at (0, 2h, -h) from the player. h = 3 gives (0, 6, -3) and h = 4 gives (0,
    /// 8, -4), so the viewing angle stays the same while the distance scales.
    /// </summary>
    public void ChangeCamera()
    {
        cam_obj.transform.localPosition = new Vector3(0, height_camera * 2, height_camera * -1);
    }

    public GameObject Glass_prefabs;

    /// <summary>
    /// Swaps the CharacterController for Rigidbody physics and the capsule collider, then pushes
    /// the player away from pos. The push has a fixed upward component of 1. An enemy 2 units along
    /// +x with speed 5 gives dir (-2, 1, 0) and an impulse of (-10, 5, 0). The horizontal push is
    /// not normalised, so it grows with distance.
    /// </summary>
    public void GoKnockout(Transform pos, float speed)
    {
        speed_knockout = speed;
        anim.SetBool("Close", true);
        canmove = false;
        cc.enabled = false;
        rgb.isKinematic = false;
        rgb.useGravity = true;
        capsule.enabled = true;
        dir = pos.position - transform.position;
        dir = new Vector3(-dir.x, 1, -dir.z);
        rgb.AddForce(dir * speed_knockout, ForceMode.Impulse);
        anim.SetBool("Move", false);
        // A hit during a knockout subtracts 3 ticks, adding about 1.5 s, and does not start
        // another coroutine. A fresh knockout starts counting from 0.
        if (knockout_pl == true)
        {
            timer_for_knockout = timer_for_knockout - 3;
        }
        else
        {
            timer_for_knockout = 0;
        }
        
        if (knockout_pl == false)
        {
            StartCoroutine(knockout());
        }
    }

    /// <summary>
    /// Ticks every 0.5 s. From 0, the count reaches 1, 2, 3 and then 4 after about 1.5 s, when it
    /// switches back from Rigidbody to CharacterController. Movement returns only if HP is left;
    /// otherwise a lost life or Die handles the player.
    /// </summary>
    IEnumerator knockout()
    {
        knockout_pl = true;
        while(timer_for_knockout < 5)
        {
            timer_for_knockout++;
            if(timer_for_knockout == 4)
            {               
                // A run that was active when the hit landed would otherwise keep run_speed after
                // recovery.
                if (run)
                {
                    run = false;
                    speed = old_speed;
                    anim.SetFloat("Speed_legs", 1.2f);
                }
                
                rgb.isKinematic = true;
                rgb.useGravity = false;
                capsule.enabled = false;
                cc.enabled = true;
                knockout_pl = false;
                if(pl_d_local.hp > 0)
                {
                    anim.SetBool("Close", false);
                    canmove = true;
                }               
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Waits one second on each of passes 0 to 3 and clears tired on pass 4, so the run lockout
    /// lasts about four seconds.
    /// </summary>
    IEnumerator lockrun()
    {
        for (int i = 0; i < 6; i++)
        {
            
            if(i == 4)
            {
                tired = false;               
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Dispatches on the tag of the collider entered; each case handles one kind of object.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {     
        switch (other.tag)
        {
            case "NextLevel":
                trigger_obj = other.gameObject;
                pl_g.ShowAdvice();
                break;
            case "Bomb":
                // Adds the player to the bomb's list once; the scan keeps repeated entries out.
                Bomb bomb_local = other.GetComponent<Bomb>();
                bool have_in_list = false;
                for(int i = 0;i < bomb_local.list_for_bomb.Count; i++)
                {
                    if(bomb_local.list_for_bomb[i] == gameObject)
                    {
                        have_in_list = true;
                    }
                }
                if (!have_in_list)
                {
                    bomb_local.list_for_bomb.Add(gameObject);
                }                          
                break;
            // The Enemy component sits on the trigger's parent. While invisible, the enemy is not
            // alerted and not added to the fear list.
            case "Enemy":
                
                Enemy enemy_local = other.transform.parent.GetComponent<Enemy>();
                if (invisible) { break; }
                enemy_local.pl_on_field = true;
                enemy_local.target = transform;
                if(enemy_local.iamlost == true)
                {
                    enemy_local.iamlost = false;
                }
                // HaveEnemy keeps each enemy in en_fears at most once before the fear value is
                // updated.
                if (!Main.mc.HaveEnemy(enemy_local))
                {
                    Main.mc.en_fears.Add(enemy_local);
                    Main.mc.UpdateFear();
                }
                break;
            case "Ai":
                // No damage while already frozen or knocked out, so one contact cannot hit again
                // during the knockback.
                if (canmove == false || knockout_pl == true) break;
                
                Enemy enemy_local2 = other.transform.parent.GetComponent<Enemy>();
                // With the shield up, the enemy is knocked back instead of the player.
                if (shield == false)
                {
                    // Enemies flagged suicide create a bomb instead of attacking directly.
                    if (enemy_local2.suicide == false)
                    {
                        if (!enemy_local2.can_attack) break;
                        pl_d_local.hp = pl_d_local.hp - enemy_local2.attack;
                        // In one-life mode any hit is fatal.
                        if (Main.OneLifeMode)                     
                            pl_d_local.hp = 0;                      
                        pl_g.UpdateHPtext();
                        // At zero HP a spare life is spent and the player is teleported back at
                        // full health; with no lives left, Die runs. The knockback below still
                        // runs either way.
                        if (pl_d_local.hp <= 0)
                        {
                            if(pl_d_local.count_live > 0)
                            {
                                Main.pl.canmove = false;
                                anim.SetBool("Close", true);
                                pl_d_local.count_live--;
                                Main.pl_g.SetHeartSprite(0);
                                Teleport();
                            }
                            else
                            {
                                Die();
                            }
                        }
                        if (enemy_local2.target != transform)
                        {
                            enemy_local2.target = transform;
                        }
                        GoKnockout(other.gameObject.transform, 5f);
                        enemy_local2.StartCantAttack();
                    }
                    else
                    {
                        enemy_local2.CreateBomb();
                    }
                }
                else
                {
                    enemy_local2.KnockoutEnemy(transform);
                }
                
                
                break;
            // Applies the item by id_item; the pickup is destroyed afterwards for any id, known or
            // not.
            case "Item":
                Item item = other.GetComponent<Item>();
                switch (item.id_item)
                {
                    case 0:
                        pl_d_local.hp = pl_d_local.hp + 25;
                        if (pl_d_local.hp > pl_d_local.max_hp)
                        {
                            pl_d_local.hp = pl_d_local.max_hp;
                        }
                        pl_g.UpdateHPtext();
                        break;
                    case 1:
                        pl_d_local.stamina = pl_d_local.stamina + 50;
                        if (pl_d_local.stamina > pl_d_local.max_stamina)
                        {
                            pl_d_local.stamina = pl_d_local.max_stamina;
                        }
                        pl_g.UpdateStaminatext();
                        break;
                    case 2:
                        pl_d_local.bomb = pl_d_local.bomb + 2;
                        pl_g.UpdateBombtext();
                        break;
                    case 3:
                        // An extra battery is handed straight to ChangeBattery only when the
                        // flashlight is off and fully drained; otherwise it is just counted.
                        if (flashlight.battery == 0 && flashlight.on == false && flashlight.energy <= 0)
                        {
                            flashlight.battery++;
                            flashlight.ChangeBattery();
                        }
                        else
                        {
                            flashlight.battery++;
                            pl_g.UpdateBatterytext();
                        }
                        break;
                    case 4:
                        pl_d_local.max_hp = pl_d_local.max_hp + 25;
                        pl_d_local.hp = pl_d_local.max_hp;
                        pl_g.UpdateHPtext();
                        break;
                    // Raises max stamina by 25 and refills it. Walk and run speeds both rise by
                    // 0.05, and speed follows whichever one is in use. Walk 3 and run 5 become
                    // 3.05 and 5.05.
                    case 5:
                        pl_d_local.max_stamina = pl_d_local.max_stamina + 25;
                        pl_d_local.stamina = pl_d_local.max_stamina;
                        if (run)
                        {
                            run_speed += 0.05f;
                            speed = run_speed;
                            old_speed += 0.05f;
                        }
                        else
                        {
                            speed = speed + 0.05f;
                            run_speed += 0.05f;
                            old_speed += 0.05f;
                        }
                        pl_g.UpdateStaminatext();
                        break;
                    case 6:
                        flashlight.max_energy = flashlight.max_energy + 25;
                        flashlight.energy = flashlight.max_energy;
                        pl_g.UpdateEnergytext();
                        break;
                    case 7:
                        pl_d_local.bomb = pl_d_local.bomb + 3;
                        pl_g.UpdateBombtext();
                        break;
                    case 8:
                        if (flashlight.battery == 0 && flashlight.on == false && flashlight.energy <= 0)
                        {
                            flashlight.battery+=2;
                            flashlight.ChangeBattery();
                        }
                        else
                        {
                            flashlight.battery+=2;
                            pl_g.UpdateBatterytext();
                        }
                        break;
                    case 9:
                        pl_d_local.hp = pl_d_local.hp + 50;
                        if (pl_d_local.hp > pl_d_local.max_hp)
                        {
                            pl_d_local.hp = pl_d_local.max_hp;
                        }
                        pl_g.UpdateHPtext();
                        break;
                    case 10:
                        pl_d_local.stamina = pl_d_local.stamina + 100;
                        if (pl_d_local.stamina > pl_d_local.max_stamina)
                        {
                            pl_d_local.stamina = pl_d_local.max_stamina;
                        }
                        pl_g.UpdateStaminatext();
                        break;
                    // Timed bonuses 11 to 15 start their countdown on first pickup and extend it
                    // on repeat pickups: +60 s, or +30 s for freeze.
                    case 11:
                        if (infinity_bomb == false)
                        {
                            infinity_bomb = true;
                            StartCoroutine(TimerForBombBonus());
                            pl_g.UpdateBombtext();
                        }
                        else
                        {
                            t_infinity = t_infinity + 60;
                        }
                        break;
                    case 12:
                        if (invisible == false)
                        {
                            invisible = true;
                            SwitchMaterials(true);                           
                            StartCoroutine(TimerForInvisibleBonus());
                        }
                        else
                        {
                            t_invisible = t_invisible + 60;
                        }
                        break;
                    case 13:
                        if (shield == false)
                        {
                            shield = true;                           
                            StartCoroutine(TimerForShieldBonus());
                        }
                        else
                        {
                            t_shield = t_shield + 60;
                        }
                        break;
                    case 14:
                        if (freeze == false)
                        {
                            freeze = true;
                            StartCoroutine(TimerForFreezeBonus());
                        }
                        else
                        {
                            t_freeze = t_freeze + 30;
                        }
                        break;
                    case 15:
                        if (found_enemy == false)
                        {
                            found_enemy = true;                           
                            StartCoroutine(TimerForFoundEnemyBonus());
                        }
                        else
                        {
                            t_found_enemy = t_found_enemy + 60;
                        }
                        break;
                    case 16:
                        // Reveals the whole map.
                        Main.pl_g.map.OpenAllMap();
                        break;
                }
                Destroy(other.gameObject);
                break;
            // Entering this zone calls ChangeCount(-2); leaving it calls ChangeCount(+2).
            case "Lighs":
                Main.mc.ChangeCount(-2f);
                break;
            case "Trap":
                other.GetComponent<Trap>().UseTrigger();
                break;
            case "Die":
                // Only acts while canmove is set, so it does not fire again during a teleport or
                // death already in progress. Setting HP to 0 always leads into the life-or-death
                // branch below.
                if (Main.pl.canmove == true)
                {
                    pl_d_local.hp = 0;
                    pl_g.UpdateHPtext();

                    if (pl_d_local.hp <= 0)
                    {
                        if(pl_d_local.count_live > 0)
                        {
                            Main.pl.canmove = false;
                            anim.SetBool("Close", true);
                            pl_d_local.count_live--;
                            Main.pl_g.SetHeartSprite(0);
                            Teleport();
                        }
                        else
                        {
                            Die();
                        }


                    }
                }
                break;
        }
    }

    /// <summary>
    /// Clears every bonus flag and the run. Bonus coroutines still running see their flag off on
    /// their next one-second tick and hide their GUI, and freeze also unfreezes enemies then.
    /// </summary>
    public void OffAllEffects()
    {
        shield = false;
        invisible = false;
        infinity_bomb = false;
        found_enemy = false;
        freeze = false;
        run = false;
        speed = old_speed;
        Main.mc.shake_camera = false;
        Main.flashlight.OffFlashlight();
    }

    /// <summary>
    /// The pattern below is shared by all five bonus timers. The counter drops before each
    /// one-second wait, so from 60 the bonus ends after about 59 seconds. Clearing the flag from
    /// outside ends the timer on its next tick.
    /// </summary>
    IEnumerator TimerForFoundEnemyBonus()
    {
        t_found_enemy = 60;
        Main.pl_g.detector_obj.SetActive(true);
        Main.pl_g.UpdateDetectorTimer(t_found_enemy);
        while (t_found_enemy >= 0)
        {
            t_found_enemy--;
            Main.pl_g.UpdateDetectorTimer(t_found_enemy);
            if (found_enemy == false)
            {              
                Main.pl_g.detector_obj.SetActive(false);
                yield break;
            }
            if (t_found_enemy == 0)
            {
                Main.pl_g.detector_obj.SetActive(false);
                found_enemy = false;                       
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator TimerForFreezeBonus()
    {
        t_freeze = 30;
        // Freezes every enemy at the start; both exit paths unfreeze them.
        Main.StanAllEnemy();
        Main.pl_g.freeze_obj.SetActive(true);
        Main.pl_g.UpdateFreezeTimer(t_freeze);
        while (t_freeze >= 0)
        {
            t_freeze--;
            Main.pl_g.UpdateFreezeTimer(t_freeze);
            if (freeze == false)
            {
                Main.pl_g.freeze_obj.SetActive(false);
                Main.DeStanAllEnemy();
                
                yield break;
            }
            if (t_freeze == 0)
            {
                Main.pl_g.freeze_obj.SetActive(false);
                Main.DeStanAllEnemy();
                freeze = false;
                
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator TimerForShieldBonus()
    {
        t_shield = 60;
        // Shows the shield object on the player along with its GUI timer; both hide on either
        // exit.
        Shield.SetActive(true);
        Main.pl_g.shield_obj.SetActive(true);
        Main.pl_g.UpdateShieldTimer(t_shield);
        while (t_shield >= 0)
        {
            t_shield--;
            Main.pl_g.UpdateShieldTimer(t_shield);
            if (shield == false)
            {
                Main.pl_g.shield_obj.SetActive(false);
                Shield.SetActive(false);
                yield break;
            }
            if (t_shield == 0)
            {
                Main.pl_g.shield_obj.SetActive(false);
                Shield.SetActive(false);
                shield = false;
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator TimerForInvisibleBonus()
    {
        t_invisible = 60;
        Main.pl_g.invisible_obj.SetActive(true);
        Main.pl_g.UpdateInvisibleTimer(t_invisible);
        while (t_invisible >= 0)
        {
            t_invisible--;
            Main.pl_g.UpdateInvisibleTimer(t_invisible);
            if (invisible == false)
            {             
                Main.pl_g.invisible_obj.SetActive(false);
                // Restores the sprite colour on either exit path.
                SwitchMaterials(false);                       
                yield break;
            }
            if (t_invisible == 0)
            {
                Main.pl_g.invisible_obj.SetActive(false);
                SwitchMaterials(false);
                invisible = false;                     
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator TimerForBombBonus()
    {
        t_infinity = 60;
        Main.pl_g.bomb_timer.gameObject.SetActive(true);
        Main.pl_g.UpdateBombTimerBonus(t_infinity);
        while (t_infinity >= 0)
        {
            t_infinity--;
            Main.pl_g.UpdateBombTimerBonus(t_infinity);
            if (infinity_bomb == false)
            {
                // The bomb text is refreshed on either exit so it shows the real count again.
                pl_g.UpdateBombtext();
                Main.pl_g.bomb_timer.gameObject.SetActive(false);                   
                yield break;
            }
            if (t_infinity == 0)
            {
                Main.pl_g.bomb_timer.gameObject.SetActive(false);
                infinity_bomb = false;
                pl_g.UpdateBombtext();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void Teleport()
    {
        StartCoroutine(TimerForTeleport());
    }

    /// <summary>
    /// Runs once per second: step 2 fades the screen out at about 1 s, step 4 moves the player at
    /// about 3 s, and step 7 fades back in at about 6 s. Step 7 also restores control, full HP and
    /// the open animation. The loop ends at that step without a further wait.
    /// </summary>
    IEnumerator TimerForTeleport()
    {
        for (int i = 0; i < 8; i++)
        {

            switch (i+1)
            {
                case 2:
                    Main.HideScreen(true, false);
                    break;
                    
                case 4: 
                    bool change = false;
                    bool new_pos = true;
                    // Picks random light positions until it finds one that no spawned enemy has as
                    // its target. The player is placed one unit above that light's parent.
                    while (change == false)
                    {
                        new_pos = true;
                        int pos = Random.Range(0, Main.level.light_pos.Count);
                        for (int j = 0; j < Main.level.spawns.Count; j++)
                        {
                            if(Main.level.spawns[j].Spawned != null)
                            {
                                if (Main.level.spawns[j].Spawned.GetComponent<Enemy>().target == Main.level.light_pos[pos])
                                {
                                    new_pos = false;
                                }
                            }                           
                        }
                        if(new_pos == true)
                        {
                            transform.position = new Vector3(Main.level.light_pos[pos].parent.position.x, Main.level.light_pos[pos].parent.position.y + 1f, Main.level.light_pos[pos].parent.position.z);
                            change = true;
                        }
                        Debug.Log("tp");
                    }          
                    break;

                case 7:
                    Main.HideScreen(false, false);
                    Main.pl.canmove = true;
                    pl_d_local.hp = pl_d_local.max_hp;
                    pl_g.UpdateHPtext();
                    anim.SetBool("Close", false);
                    break;
            }

            if (i == 6)
            {
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Hides the sprites, plays the blood effect and drops a blood decal. The decal sits 0.1 above
    /// the first Level-layer surface below the player, or one unit below the player if the ray hits
    /// nothing. TimerDie then leaves the level.
    /// </summary>
    public void Die()
    {
        Main.pl.canmove = false;
        Sprites_obj.SetActive(false);
        blood_anim.Play();

        LayerMask mask = LayerMask.GetMask("Level");
        RaycastHit hit;
        Vector3 pos = new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z);
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, mask))
        {
            if (hit.transform)
                pos = new Vector3(hit.point.x, hit.point.y + 0.1f, hit.point.z);
        }

        GameObject local_decal = Instantiate(Blood_prefabs, pos, Quaternion.identity);
        Decal decal = local_decal.GetComponent<Decal>();
        decal.StartDecal();
        StartCoroutine(TimerDie());
    }

    /// <summary>
    /// Steps one second apart for 11 steps and updates the loader on each. At step 4 the screen
    /// fades out. At step 7 the GUI is hidden, sprites are restored, and the level is destroyed
    /// before returning to the main menu with its music; effects are also reset. At step 8 the
    /// screen fades back in.
    /// </summary>
    IEnumerator TimerDie()
    {
        for (int i = 0; i < 11; i++)
        {
            Main.hide_scripts.UpdateLoader(i);
            if (i == 4)
            {
                Main.HideScreen(true, true);
                Main.hide_scripts.StartLoader(9, 5);
            }
            if(i+1 == 8)
            {
                if (Main.mobile)
                    Main.pl_g.Android_input.SetActive(false);
                Main.pl_g.map.st_map = false;
                Main.pl_g.gameObject.SetActive(false);
                Sprites_obj.SetActive(true);        

                Main.level.timer = false;
                Main.level.DestroyLevel();
                Main.main_menu.ReturnInMainMenu();
                Main.music_c.SetMainClip();
                OffAllEffects();
            }
            if (i == 8)
            {
                Main.HideScreen(false, true);
            }          
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Undoes what OnTriggerEnter set for enemy zones, bombs and the counter zone.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Enemy":
                Enemy enemy_local = other.transform.parent.GetComponent<Enemy>();
                enemy_local.pl_on_field = false;
                // The enemy loses the player and leaves the fear list if it was in it.
                enemy_local.StartLost();
                if (Main.mc.HaveEnemy(enemy_local))
                {
                    Main.mc.en_fears.Remove(enemy_local);
                    Main.mc.UpdateFear();
                }
                break;
            case "Bomb":
                other.GetComponent<Bomb>().RemoveFromList(gameObject);
                break;
            case "Lighs":
                Main.mc.ChangeCount(2f);
                break;
        }
        // Leaving the stored NextLevel trigger hides the advice and disables the Use action.
        if(trigger_obj != null && other.gameObject == trigger_obj)
        {
            pl_g.OffAdvice();
            trigger_obj = null;
        }      
    }
}
