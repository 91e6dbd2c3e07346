// What the Unity scene and its prefabs hold: the objects, their components and inspector values,
// wired as the scripts' fields ask. Art is blank. None of the game's logic is here.
using System.Collections.Generic;
using SimpleInputNamespace;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole game world in code before the first frame. Build resets the engine with the
/// seed and sets the platform. It then creates objects in an order that lets later parts take
/// earlier ones: the loading screen and options, the player, bomb, items, enemies and level pieces,
/// then the Level, HUD and main menu. The On Value Changed listeners come last. Objects passed
/// through Prefab are handed to Engine.MakePrefab and stored in the fields and lists that the
/// scripts read as prefabs; the rest stay in the scene. Each helper creates one named object with
/// one component and its values.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A null parent leaves a root object, which is how Program.Show finds MainMenu and HUD by
    /// name; active false gives an object that starts hidden, as most menu pages below do.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Go(name, parent, active).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The range is set before the value because Unity's slider clamps its value into the range.
    /// HP's 100, set against the default range 0..1, would end as 1.
    /// </summary>
    static Slider Slider(string name, Transform parent, float min, float max, float value)
    {
        var s = Go(name, parent).AddComponent<Slider>();
        s.minValue = min; s.maxValue = max; s.value = value;
        return s;
    }

    static Toggle Toggle(string name, Transform parent) => Go(name, parent).AddComponent<Toggle>();

    /// <summary>
    /// Center and size are local to the object. Most boxes here are triggers; only Solid pieces and
    /// the breakable boxes make blocking ones.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        var b = go.AddComponent<BoxCollider>();
        b.center = center; b.size = size; b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// A level piece sits on the Level layer, with a renderer and a blocking box collider.
    /// </summary>
    static GameObject Solid(string name, Vector3 center, Vector3 size)
    {
        var go = Go(name);
        go.layer = LayerMask.NameToLayer("Level");
        go.AddComponent<MeshRenderer>();
        Box(go, center, size);
        return go;
    }

    /// <summary>
    /// The clip holds only a name, so what plays can be read.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = new AudioClip { name = clip };
        return a;
    }

    /// <summary>
    /// Blank is a property, so each read makes a new 1x1 sprite: Heart_sprites gets two different
    /// objects.
    /// </summary>
    static Sprite Blank => Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector3.zero, 1);

    /// <summary>
    /// Prefab returns its argument, so a prefab can be made and stored in one expression.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        Engine.MakePrefab(go);
        return go;
    }

    public static void Build(bool android, int seed)
    {
        // Reset comes first, so every object below is made after it, with this seed.
        Engine.Reset(seed);
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;

        // Loading screen, event system, options, music
        var hide = Go("Hide_panel");
        var hide_anim = hide.AddComponent<Animator>();
        var hs = hide.AddComponent<HideScripts>();
        hs.Loader = Slider("Loader", hide.transform, 0, 1, 0);
        hs.load_advice = Text("Load_advice", hide.transform);
        hs.load_advice_texts = new List<string> { "Lights calm the mind", "Bombs break boxes", "Batteries keep the flashlight on" };
        // One EventSystem serves both PlayerGUI and MainMenu, and Program.Show reads its selected
        // object.
        var es = Go("EventSystem").AddComponent<EventSystem>();
        // OptionGUI gets no fields here; the option sliders and toggles reach it only through the
        // listeners at the end.
        var og = Go("OptionGUI").AddComponent<OptionGUI>();
        var music = Go("Music").AddComponent<MusicController>();
        music.as_music = music.gameObject.AddComponent<AudioSource>();
        music.main_clip = new AudioClip { name = "Main theme" };
        music.Random_music = new[] { new AudioClip { name = "Level track 1" }, new AudioClip { name = "Level track 2" }, new AudioClip { name = "Level track 3" } };

        // Player
        var player = Go("Player", tag: "Player");
        // The player stands at y 1 with a 0.4 radius controller. Its capsule collider starts
        // disabled and is handed to Player below as pl.capsule.
        player.transform.position = new Vector3(0, 1, 0);
        var pc = player.AddComponent<CharacterController>();
        pc.radius = 0.4f;
        var prb = player.AddComponent<Rigidbody>();
        prb.isKinematic = true; prb.useGravity = false;
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.enabled = false;
        var pd = player.AddComponent<PlayerData>();
        // PlayerData's starting speeds equal the Player's speed 2 and run speed 3 set below.
        pd.started_speed = 2; pd.started_run_speed = 3;
        var fl = player.AddComponent<Flashlight>();
        fl.cost_energy = 1;
        fl.flash_light_as = Sound(player, "Click");
        // The flashlight's light is a child that starts inactive, with range 15 and spot angle 60.
        var light = Go("Flashlight", player.transform, false).AddComponent<Light>();
        light.range = 15; light.spotAngle = 60;
        fl.flash_light = light;
        var pl = player.AddComponent<Player>();
        pl.speed = 2; pl.run_speed = 3;
        var skins = new GameObject[3];
        var glasses = new GameObject[3];
        var sprites = new SpriteRenderer[3];
        // All skins share one looping walk clip. It is 0.6 long and plays while the animator's
        // Move bool is set, calling RightLegs at 0.15 and LeftLegs at 0.45 on the skin. With 0.2
        // steps from 0, the clip time goes 0.2, 0.4, then 0.6 wraps to 0. The first step passes
        // 0.15 and fires RightLegs; the third wraps past 0.45 and fires LeftLegs.
        var walk = new AnimationClip { name = "Walk", length = 0.6f, playWhile = "Move" };
        walk.AddEvent(new AnimationEvent { time = 0.15f, functionName = "RightLegs" });
        walk.AddEvent(new AnimationEvent { time = 0.45f, functionName = "LeftLegs" });
        // Of the three skins, only Skin0 starts active. Each has its own animator, sprite
        // renderer, two footstep sources and an inactive Glass child. Player gets skin 0's parts
        // and all three renderers.
        for (int i = 0; i < 3; i++)
        {
            skins[i] = Go("Skin" + i, player.transform, i == 0);
            skins[i].AddComponent<Animator>().clip = walk;
            skins[i].AddComponent<LookAtCamera>();
            sprites[i] = skins[i].AddComponent<SpriteRenderer>();
            var ps = skins[i].AddComponent<PlayerSound>();
            ps.legs_0 = skins[i].AddComponent<AudioSource>();
            ps.legs_1 = skins[i].AddComponent<AudioSource>();
            ps.steps = new[] { new AudioClip { name = "Step 1" }, new AudioClip { name = "Step 2" } };
            glasses[i] = Go("Glass" + i, skins[i].transform, false);
        }
        pl.anim = skins[0].GetComponent<Animator>();
        pl.Sprites_obj = skins[0];
        pl.Glass_prefabs = glasses[0];
        pl.pl_sprites = sprites;
        // The camera is tagged MainCamera so Camera.main finds it. As the player's child it sits 6
        // up and 3 behind and moves with the player.
        var cam = Go("Main Camera", player.transform, tag: "MainCamera");
        cam.transform.localPosition = new Vector3(0, 6, -3);
        cam.AddComponent<Camera>();
        var mc = cam.AddComponent<MindController>();
        // MindController starts with count 1 and an empty fear list.
        mc.count = 1;
        mc.en_fears = new List<Enemy>();
        pl.cam_obj = cam;
        pl.Shield = Go("Shield", player.transform, false);
        pl.blood_anim = Go("Blood", player.transform).AddComponent<ParticleSystem>();
        pl.capsule = capsule;
        var decal = Go("Blood_decal");
        decal.AddComponent<Decal>();
        decal.AddComponent<SpriteRenderer>();
        // The blood decal becomes a prefab here and is also given to the enemies as blood_prefabs.
        pl.Blood_prefabs = Prefab(decal);

        // Bomb
        var bomb = Go("Bomb", tag: "Bomb");
        // One bomb prefab serves the player, every enemy (bomb_prefabs) and the bomb trap
        // (Used_obj). Its trigger box is 10 units a side around it, and childs lists its three
        // child objects.
        var bm = bomb.AddComponent<Bomb>();
        bm.list_for_bomb = new List<GameObject>();
        bm.rgb = bomb.AddComponent<Rigidbody>();
        bm.bc = Box(bomb, Vector3.zero, new Vector3(10, 10, 10), true);
        bm.Sprite_obj = Go("Sprite", bomb.transform);
        bm.Sprite_obj.AddComponent<SpriteRenderer>();
        bm.mf_circle = Go("Circle", bomb.transform).AddComponent<MeshFilter>();
        bm.timer_t = Go("Timer", bomb.transform).AddComponent<TextMeshPro>();
        bm.childs = new[] { bm.Sprite_obj, bm.mf_circle.gameObject, bm.timer_t.gameObject };
        bm.as_bomb = Sound(bomb, "Boom");
        bm.ps_boom = bomb.AddComponent<ParticleSystem>();
        bm.Time_BOOM = 3;
        pl.Bomb_prefabs = Prefab(bomb);

        // Items 0..16
        var items = new GameObject[17];
        // Seventeen item prefabs whose id_item equals their index, each tagged Item with a unit
        // trigger box.
        for (int i = 0; i < 17; i++)
        {
            items[i] = Go("Item" + i, tag: "Item");
            var it = items[i].AddComponent<Item>();
            it.id_item = i;
            it.Sprite_obj = Go("Sprite", items[i].transform);
            it.Sprite_obj.AddComponent<SpriteRenderer>();
            it.Sprite_obj.AddComponent<LookAtCamera>();
            Box(items[i], Vector3.zero, Vector3.one, true);
            items[i].AddComponent<Rigidbody>();
            Prefab(items[i]);
        }
        // Maps ids to item prefabs in the given order, keeping repeats: Items(8, 7) gives item 8,
        // then item 7. An id outside 0..16 throws.
        List<GameObject> Items(params int[] ids) => new List<GameObject>(System.Array.ConvertAll(ids, id => items[id]));

        // Enemies
        var ice = new Material { name = "Ice" };
        // Both enemy kinds are built alike and differ only in suicide. They share the Ice
        // material, the blood decal and the bomb, but each gets its own Normal material.
        GameObject MakeEnemy(string name, bool suicide)
        {
            var go = Go(name, tag: "Ai");
            var e = go.AddComponent<Enemy>();
            e.nma = go.AddComponent<NavMeshAgent>();
            e.nma.speed = 2; e.nma.baseOffset = 1;
            e.rgb = go.AddComponent<Rigidbody>();
            e.rgb.isKinematic = true; e.rgb.useGravity = false;
            e.cc = go.AddComponent<CapsuleCollider>();
            // Enemies drop from items 0-3 and 9-16; items 4-8 are left out.
            e.Spawned_items = Items(0, 1, 2, 3, 9, 10, 11, 12, 13, 14, 15, 16);
            e.starter_speed = 2; e.max_hp = 50; e.attack = 20; e.suicide = suicide; e.can_attack = true;
            // The Field child is tagged Enemy, and the Attack child Ai like the root. Both carry
            // triggers, and both are listed for removal on death together with the sprites.
            e.Enemy_field = Go("Field", go.transform, tag: "Enemy");
            e.bc = Box(e.Enemy_field, Vector3.zero, Vector3.one, true);
            e.mf = e.Enemy_field.AddComponent<MeshFilter>();
            var attack = Go("Attack", go.transform, tag: "Ai");
            Box(attack, Vector3.zero, new Vector3(1.6f, 2, 1.6f), true);
            var spr = Go("Sprites", go.transform);
            e.anim = spr.AddComponent<Animator>();
            spr.AddComponent<LookAtCamera>();
            e.spr_data = spr.AddComponent<SpritesData>();
            e.spr_data.sprite_renders = new[] { spr.AddComponent<SpriteRenderer>() };
            e.spr_data.normal_mat = new Material { name = "Normal" };
            e.spr_data.ice_mat = ice;
            e.blood_anim = go.AddComponent<ParticleSystem>();
            e.blood_prefabs = decal;
            e.bomb_prefabs = bomb;
            e.Remove_after_dead = new[] { spr, e.Enemy_field, attack };
            return Prefab(go);
        }
        var enemy = MakeEnemy("Enemy", false);
        var suicide_enemy = MakeEnemy("Suicide_enemy", true);

        // Level pieces
        var floor = Prefab(Solid("Floor", new Vector3(2.5f, -0.5f, 2.5f), new Vector3(5, 1, 5)));
        // Floor tiles are 5 by 5 with their top at height 0 and the pivot at a corner. A centre of
        // (2.5, -0.5, 2.5) with size (5, 1, 5) spans 0..5 on x and z and -1..0 on y. The trap
        // floor's 3-wide trigger sits over the tile's middle, and its Broken_floor child is the
        // same solid as a floor.
        var trap_floor = Go("Trap_floor", tag: "Trap");
        var trap0 = trap_floor.AddComponent<Trap>();
        trap0.as_broke = Sound(trap_floor, "Crack");
        Box(trap_floor, new Vector3(2.5f, 1, 2.5f), new Vector3(3, 2, 3), true);
        trap0.Used_obj = Solid("Broken_floor", new Vector3(2.5f, -0.5f, 2.5f), new Vector3(5, 1, 5));
        trap0.Used_obj.transform.SetParent(trap_floor.transform);
        Prefab(trap_floor);
        // Towers and walls stand on the pivot, 4 tall from the ground: centre y 2, height 4.
        var tower = Prefab(Solid("Tower", new Vector3(0, 2, 0), new Vector3(0.6f, 4, 0.6f)));
        var wall = Prefab(Solid("Wall", new Vector3(0, 2, 0), new Vector3(0.3f, 4, 5)));
        var stairs = Go("Stairs", tag: "NextLevel");
        Box(stairs, new Vector3(2.5f, 1, 2.5f), new Vector3(2, 2, 2), true);
        var spawner = Go("Spawner");
        var sp = spawner.AddComponent<Spawner>();
        sp.Spawned_prefabs = new List<GameObject> { enemy, enemy, suicide_enemy };
        sp.anim = spawner.AddComponent<Animator>();
        var lamp = Go("Wall_light", tag: "Lighs");
        lamp.AddComponent<Light>();
        // The lamp's trigger is 8 wide and reaches from 5.8 below the lamp to 0.2 above it.
        Box(lamp, new Vector3(0, -2.8f, 0), new Vector3(8, 6, 8), true);
        var bomb_trap = Go("Bomb_trap", tag: "Trap");
        var trap1 = bomb_trap.AddComponent<Trap>();
        trap1.id_trap = 1;
        // The bomb trap uses id 1 with the bomb prefab as Used_obj; the trap floor keeps the
        // default id_trap.
        trap1.Used_obj = bomb;
        trap1.as_broke = Sound(bomb_trap, "Click");
        Box(bomb_trap, new Vector3(0, 1, 0), new Vector3(3, 2, 3), true);
        var boxes = new List<GameObject>();
        // Box i takes its drops from box_items[i] and has durability i+1. It drops one item, or
        // two for the last box. Each box gets its own Broken material.
        var box_items = new[] { Items(0, 1, 2, 3), Items(8, 7, 9, 10, 4, 5, 6), Items(11, 12, 13, 14, 16, 15) };
        for (int i = 0; i < 3; i++)
        {
            var go = Go("Box" + i, tag: "Box");
            var b = go.AddComponent<Box>();
            b.id_box = i; b.durability = i + 1; b.count_item = i == 2 ? 2 : 1;
            b.Prefabs_item = box_items[i];
            b.mr = go.AddComponent<MeshRenderer>();
            b.broken = new Material { name = "Broken" };
            Box(go, Vector3.zero, new Vector3(2, 2, 2));
            boxes.Add(Prefab(go));
        }
        foreach (var go in new[] { stairs, spawner, lamp, bomb_trap }) Prefab(go);
        var wall_decal = Go("Wall_decal");
        wall_decal.AddComponent<SpriteRenderer>();

        var level_go = Go("Level");
        level_go.AddComponent<NavMeshSurface>();
        var level = level_go.AddComponent<Level>();
        // The piece lists repeat entries. Of the 13 level pieces, 4 are floors, and towers, walls
        // and trap floors are 3 each. Of the 8 objects, 3 are stairs, 3 lamps, 1 a spawner and 1 a
        // bomb trap. spawns and light_pos start empty.
        level.size = 40; level.room = 12; level.border = 6;
        level.Prefabs_level = new List<GameObject> { floor, floor, tower, wall, floor, tower, wall, trap_floor, trap_floor, floor, trap_floor, wall, tower };
        level.Prefabs_Objects = new List<GameObject> { stairs, spawner, lamp, lamp, stairs, bomb_trap, stairs, lamp };
        level.Prefabs_Boxs = boxes;
        level.Wall_decal_prefabs = new List<GameObject> { Prefab(wall_decal) };
        level.spawns = new List<Spawner>();
        level.light_pos = new List<Transform>();
        // A wide trigger tagged Die lies under everything: 400 by 400 around (100, -5, 100). It
        // covers x and z from -100 to 300, between y -6 and -4.
        Box(Go("Die", tag: "Die"), new Vector3(100, -5, 100), new Vector3(400, 2, 400), true);

        // HUD, inactive until a level is up
        var hud = Go("HUD", active: false);
        // The HUD starts inactive. PlayerGUI is linked to PlayerData, the flashlight and the
        // EventSystem, and it is the pl_g of both Player and Flashlight.
        var pg = hud.AddComponent<PlayerGUI>();
        var ht = hud.transform;
        pg.pd = pd; pg.flashlight = fl; pg.es = es;
        pl.pl_g = pg; fl.pl_g = pg;
        // The four bars run 0..100 and start full.
        pg.hp_t = Slider("HP", ht, 0, 100, 100);
        pg.stamina_t = Slider("Stamina", ht, 0, 100, 100);
        pg.energy_t = Slider("Energy", ht, 0, 100, 100);
        pg.mind_t = Slider("Mind", ht, 0, 100, 100);
        pg.bomb_t = Text("Bombs", ht);
        pg.battery_t = Text("Batteries", ht);
        pg.score_T = Text("Score", ht);
        pg.Timer_t = Text("Timer", ht);
        // Overlays shown only at times start inactive: the infinite-bomb timer, the four effect
        // timers with their holders, the stairs advice, the Android sticks and the pause menu.
        pg.bomb_timer = Text("Infinity_bombs", ht, active: false);
        pg.invisible_obj = Go("Invisible", ht, false); pg.invisible_t = Text("Invisible_timer", pg.invisible_obj.transform);
        pg.shield_obj = Go("Shield", ht, false); pg.shield_t = Text("Shield_timer", pg.shield_obj.transform);
        pg.freeze_obj = Go("Freeze", ht, false); pg.freeze_t = Text("Freeze_timer", pg.freeze_obj.transform);
        pg.detector_obj = Go("Detector", ht, false); pg.detector_t = Text("Detector_timer", pg.detector_obj.transform);
        pg.advice_text = Text("Advice", ht, "Press Use to go down the stairs", false).gameObject;
        pg.Heart_img = Go("Heart", ht).AddComponent<Image>();
        pg.Heart_sprites = new[] { Blank, Blank };
        // Program.Show reads the map's two images to draw the minimap; the way lists start empty.
        var map = Go("Map", ht).AddComponent<Map>();
        map.img_b = Go("Map_back", map.transform).AddComponent<Image>();
        map.img_f = Go("Map_front", map.transform).AddComponent<Image>();
        map.level_text = Text("Level_text", map.transform);
        map.enemy_way = new List<Map.EnemyWay>();
        map.delete_way = new List<Map.EnemyWay>();
        pg.map = map;
        pg.Android_input = Go("Android_input", ht, false);
        // The move and look sticks sit under Android_input, and Program.Axis writes them on
        // Android.
        pl.js_move = Go("Move_stick", pg.Android_input.transform).AddComponent<Joystick>();
        pl.js_rotate = Go("Look_stick", pg.Android_input.transform).AddComponent<Joystick>();
        // In the pause menu the main page is active and the sound and input pages are hidden. The
        // sound sliders run -80..0 from 0 and sensitivity runs 1..10 from 3, the same as the main
        // menu's set.
        pg.mini_menu = Go("Pause_menu", ht, false);
        var pt = pg.mini_menu.transform;
        pg.main_mini_menu = Go("Pause_main", pt);
        pg.f_mini_b = Go("Resume_button", pg.main_mini_menu.transform);
        // Buttons are bare named objects; the click command calls component methods directly.
        Go("Sound_button", pg.main_mini_menu.transform); Go("Input_button", pg.main_mini_menu.transform); Go("Main_menu_button", pg.main_mini_menu.transform);
        pg.sound_mini_menu = Go("Pause_sound", pt, false);
        pg.slider_master = Slider("Mini_master_slider", pg.sound_mini_menu.transform, -80, 0, 0);
        pg.slider_music = Slider("Mini_music_slider", pg.sound_mini_menu.transform, -80, 0, 0);
        pg.slider_effects = Slider("Mini_effects_slider", pg.sound_mini_menu.transform, -80, 0, 0);
        pg.f_sound_mini_menu = pg.slider_master.gameObject;
        pg.input_mini_menu = Go("Pause_input", pt, false);
        pg.Sensitivity_slider = Slider("Mini_sensitivity_slider", pg.input_mini_menu.transform, 1, 10, 3);
        pg.f_input_mini_menu = pg.Sensitivity_slider.gameObject;

        // Main menu
        var menu = Go("MainMenu");
        // The main menu is an active root; only its Main_menu page starts shown, and every other
        // page is inactive.
        var mm = menu.AddComponent<MainMenu>();
        var mt = menu.transform;
        mm.es = es; mm.hide_panel_anim = hide_anim; mm.mx = new AudioMixer { name = "Mixer" };
        mm.Main_menu = Go("Main_menu", mt);
        mm.f_main_menu = Go("New_game_button", mm.Main_menu.transform);
        Go("Options_button", mm.Main_menu.transform); Go("Credits_button", mm.Main_menu.transform); Go("Exit_button", mm.Main_menu.transform);
        mm.selectNewGame_menu = Go("New_game_menu", mt, false);
        var nt = mm.selectNewGame_menu.transform;
        mm.f_select_new_game = Go("Easy_button", nt);
        Go("Normal_button", nt); Go("Hard_button", nt); Go("Costumes_button", nt); Go("Back_button", nt);
        mm.score_menu_text = Text("Max_score", nt);
        // The level count text 9 matches count_level[2], the entry that select_level_id 2 selects.
        mm.count_level_text = Text("Level_count", nt, "9");
        mm.count_level = new[] { 3, 6, 9 };
        mm.select_level_id = 2;
        // The BigBoom and OneLife toggles live in inactive objects; their listeners are added at
        // the end.
        mm.BigBoom_mode_obj = Go("BigBoom", nt, false);
        var bigboom = mm.BigBoom_mode_obj.AddComponent<Toggle>();
        mm.OneLife_move_obj = Go("OneLife", nt, false);
        var onelife = mm.OneLife_move_obj.AddComponent<Toggle>();
        mm.option_menu = Go("Option_menu", mt, false);
        mm.f_option = Go("Sound_button", mm.option_menu.transform);
        Go("Input_button", mm.option_menu.transform); Go("Graphic_button", mm.option_menu.transform); Go("Back_button", mm.option_menu.transform);
        mm.sound_option = Go("Sound_option", mt, false);
        mm.slider_master = Slider("Master_slider", mm.sound_option.transform, -80, 0, 0);
        mm.slider_music = Slider("Music_slider", mm.sound_option.transform, -80, 0, 0);
        mm.slider_effects = Slider("Effects_slider", mm.sound_option.transform, -80, 0, 0);
        mm.f_sound_op = mm.slider_master.gameObject;
        mm.input_option = Go("Input_option", mt, false);
        mm.Sensitivity_slider = Slider("Sensitivity_slider", mm.input_option.transform, 1, 10, 3);
        mm.f_input_option = mm.Sensitivity_slider.gameObject;
        mm.credits = Go("Credits", mt, false);
        Text("Credits_text", mm.credits.transform, "A top-down horror roguelike");
        mm.f_credits = Go("Back_button", mm.credits.transform);
        mm.graphic_option = Go("Graphic_option", mt, false);
        var gt = mm.graphic_option.transform;
        mm.fl_screen = Toggle("Fullscreen_toggle", gt);
        mm.vsync_tg = Toggle("Vsync_toggle", gt);
        mm.f_graphic = mm.fl_screen.gameObject;
        // Resolution names and heights are parallel lists of 8: entry 4 is 1920x1080 with height
        // 1080.
        mm.res_op_gui = Go("Resolution", gt).AddComponent<ResolutionOptionGUI>();
        mm.res_op_gui.text = Text("Resolution_text", mm.res_op_gui.transform);
        mm.res_op_gui.id_text = new List<string> { "1280x720", "1366x768", "1440x900", "1600x900", "1920x1080", "1920x1200", "2560x1440", "3840x2160" };
        mm.res_op_gui.last_res = new List<int> { 720, 768, 900, 900, 1080, 1200, 1440, 2160 };
        mm.max_Frame_Rate = Go("MaxFrameRate", gt).AddComponent<MaxFrameRate>();
        // The frame-rate text starts at 60, the first of its two choices.
        mm.max_Frame_Rate.text = Text("MaxFrameRate_text", mm.max_Frame_Rate.transform, "60");
        mm.max_Frame_Rate.id_text = new List<string> { "60", "30" };
        mm.costume_select = Go("Costume_select", mt, false);
        mm.f_costume_select = Go("Skin0_button", mm.costume_select.transform);
        Go("Skin1_button", mm.costume_select.transform); Go("Skin2_button", mm.costume_select.transform); Go("Back_button", mm.costume_select.transform);
        mm.Result_gui = Go("Results", mt, false);
        mm.t_r = Text("Result_time", mm.Result_gui.transform);
        mm.sc_r = Text("Result_score", mm.Result_gui.transform);
        mm.c_r = Text("Result_levels", mm.Result_gui.transform);
        mm.f_result_b = Go("Back_button", mm.Result_gui.transform);
        // The menu gets the whole skin and glass arrays, whereas Player got only index 0 of each.
        mm.Pl_skins = skins;
        mm.Glass_obj = glasses;

        // On Value Changed, as the inspector wires them
        foreach (var s in new[] { mm.Sensitivity_slider, pg.Sensitivity_slider }) { var k = s; k.onValueChanged.AddListener(_ => og.ChangeSensitivityGUI(k)); }
        // Listeners are added last, after every start value is set, so building the scene calls no
        // handler. The menu and pause slider of each kind call the same OptionGUI method with
        // themselves and ignore the value passed. The copy k keeps each lambda on its own slider.
        foreach (var s in new[] { mm.slider_master, pg.slider_master }) { var k = s; k.onValueChanged.AddListener(_ => og.ChangeVolumeMaster(k)); }
        foreach (var s in new[] { mm.slider_music, pg.slider_music }) { var k = s; k.onValueChanged.AddListener(_ => og.ChangeVolumeMusic(k)); }
        foreach (var s in new[] { mm.slider_effects, pg.slider_effects }) { var k = s; k.onValueChanged.AddListener(_ => og.ChangeVolumeEffects(k)); }
        mm.fl_screen.onValueChanged.AddListener(_ => og.ChangeFullscreenGUI(mm.fl_screen));
        mm.vsync_tg.onValueChanged.AddListener(_ => og.ChangeVsync(mm.vsync_tg));
        // The mode toggles call MainMenu itself, not OptionGUI.
        bigboom.onValueChanged.AddListener(_ => mm.BigBoomModeChange(bigboom));
        onelife.onValueChanged.AddListener(_ => mm.OneLifeMode(onelife));
    }
}
