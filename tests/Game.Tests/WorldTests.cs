/*
 * Checks items, timed bonuses, enemy sight and attack, freezing, the mind meter, traps and the
 * minimap on a level from Play.NewGame. Level1.Drop spawns an item at the player's feet so the
 * next step collects it. FirstEnemy waits for a spawned enemy, and MoveTo puts the player on a
 * trigger.
 */
using UnityEngine;
using Xunit;

// Items, enemies, the mind, traps and the minimap.
public class WorldTests
{
    [Fact]
    public void ItemsGiveTheirEffects()
    {
        Play.NewGame();
        Main.pd.hp = 50; Main.pd.stamina = 10;
        Level1.Drop(0); Level1.Drop(1); Level1.Drop(2); Level1.Drop(3);
        // Items 0 to 3 take hp from 50 to 75 and stamina from 10 to 60, and raise the bomb and
        // battery counts.
        Assert.Equal((75, 60, 5, 2), (Main.pd.hp, (int)Main.pd.stamina, Main.pd.bomb, Main.flashlight.battery));
        Level1.Drop(4); Level1.Drop(5); Level1.Drop(6); Level1.Drop(7); Level1.Drop(8);
        // Items 4 to 8 raise the three maxima to 125, add bombs and batteries, and add 0.05 to the
        // walk speed of 2 and the run speed of 3.
        Assert.Equal((125, 125f, 125f, 8, 4), (Main.pd.max_hp, Main.pd.max_stamina, Main.flashlight.max_energy, Main.pd.bomb, Main.flashlight.battery));
        Assert.Equal((2.05f, 3.05f), (Main.pl.speed, Main.pl.run_speed));
        Main.pd.hp = 10; Main.pd.stamina = 0;
        // Items 9 and 10 take hp from 10 to 60 and refill stamina from 0 to 100.
        Level1.Drop(9); Level1.Drop(10);
        Assert.Equal((60, 100), (Main.pd.hp, (int)Main.pd.stamina));
        // Every item dropped at the player's feet was picked up.
        Assert.Empty(Level1.Tagged("Item"));
    }

    [Fact]
    public void EmptyFlashlightIsRechargedByABattery()
    {
        Play.NewGame();
        Main.flashlight.battery = 0;
        Main.flashlight.energy = 0.05f;
        Play.Do("wait 0.2");
        Assert.False(Main.flashlight.on);
        // A battery item picked up while the light is dead is used at once: the battery count
        // stays 0, the energy is full and the light is on.
        Level1.Drop(3);
        Assert.True(Main.flashlight.on);
        Assert.Equal((0, 100f), (Main.flashlight.battery, Main.flashlight.energy));
    }

    [Fact]
    public void TimedBonusesLastTheirTimeAndASecondOneAddsToIt()
    {
        Play.NewGame();
        Level1.Drop(11); Level1.Drop(12); Level1.Drop(13); Level1.Drop(15);
        // The infinity bomb shows ∞, and throwing a bomb leaves the count at 3.
        Assert.Equal("∞", Main.pl_g.bomb_t.text);
        Play.Do("press Bomb");
        Assert.Equal(3, Main.pd.bomb);
        Assert.True(Main.pl.Shield.activeSelf && Main.pl_g.detector_obj.activeSelf);
        // Invisibility greys the sprites to half.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Main.pl.pl_sprites[0].color);
        // A second shield adds its time, so after 61 s the other bonuses have ended but the shield
        // remains, and it ends within another 60 s.
        Level1.Drop(13);
        Play.Do("wait 61");
        Assert.False(Main.pl.infinity_bomb || Main.pl.invisible || Main.pl.found_enemy);
        Assert.Equal(Color.white, Main.pl.pl_sprites[0].color);
        Assert.True(Main.pl.shield);
        Play.Do("wait 60");
        Assert.False(Main.pl.shield || Main.pl.Shield.activeSelf || Main.pl_g.shield_obj.activeSelf);
    }

    [Fact]
    public void EnemiesSpawnWanderSeeChaseAndAttack()
    {
        Play.NewGame(seed: 5);
        var enemy = Level1.FirstEnemy();
        Assert.Contains(enemy.target, Main.level.light_pos);
        Assert.Single(Main.pl_g.map.enemy_way);
        Vector3 at = enemy.transform.position;
        Play.Do("wait 1");
        // In one second a wandering enemy covers 1 to 3 units.
        Assert.InRange(Vector3.Distance(at, enemy.transform.position), 1, 3);
        Mesh field = enemy.mf.sharedMesh;
        Engine.Step();
        Assert.False(field); // each frame's view mesh replaces the last one
        enemy.suicide = false;
        // Placing the player 0.9 units ahead along the view field's facing puts him inside it. One
        // step then makes the enemy target him, join the fear list and attack for 20 damage,
        // leaving 80, with both of them stunned.
        Play.MoveTo(enemy.transform.position + enemy.Enemy_field.transform.rotation * new Vector3(0, 0, 0.9f));
        Assert.Same(Main.pl.transform, enemy.target);
        Assert.Contains(enemy, Main.mc.en_fears);
        Assert.Equal(80, Main.pd.hp);
        Assert.False(Main.pl.canmove || enemy.can_attack);
        Play.Do("wait 1.5");
        // The knockback pushes them more than 2 units apart.
        Assert.True(Vector3.Distance(Main.pl.transform.position, enemy.transform.position) > 2);
        Play.Do("axis Horizontal 1", "wait 2", "axis Horizontal 0");
        Assert.Equal(80, Main.pd.hp);
        // Walking away for 2 s brings no further hit, and both recover.
        Assert.True(Main.pl.canmove && enemy.can_attack);
    }

    [Fact]
    public void SuicideEnemyBlowsUpBesideThePlayer()
    {
        Play.NewGame();
        var enemy = Level1.FirstEnemy();
        enemy.suicide = true;
        Play.MoveTo(enemy.transform.position);
        // Next to the player, a suicide enemy starts its Boom animation and leaves one bomb. After
        // 3.1 s that bomb has killed the enemy and left the player at 75 hp, as a thrown bomb
        // does.
        Assert.True(enemy.anim.GetBool("Boom"));
        Assert.Single(Level1.Tagged("Bomb"));
        Play.Do("wait 3.1");
        Assert.True(enemy.dead);
        Assert.Equal(75, Main.pd.hp);
    }

    [Fact]
    public void FreezeStopsEveryEnemyUntilItEnds()
    {
        Play.NewGame(seed: 5);
        var enemy = Level1.FirstEnemy();
        Play.Do("wait 5");
        Level1.Drop(14);
        // Item 14 turns off the enemy's nav agent and swaps it to the ice material.
        Assert.False(enemy.nma.enabled);
        Assert.Same(enemy.spr_data.ice_mat, enemy.spr_data.sprite_renders[0].material);
        Play.Do("wait 25");
        Assert.False(enemy.nma.enabled);
        // The second spawner's enemy, made during the freeze, stands frozen on its cell's floor.
        var late = Main.level.spawns[1].Spawned.GetComponent<Enemy>();
        // The y position matches 1 to 2 decimal places.
        Assert.Equal(1, late.transform.position.y, 2);
        Assert.False(late.nma.enabled);
        Assert.Same(late.spr_data.ice_mat, late.spr_data.sprite_renders[0].material);
        // The freeze ends between 25 and 35 s after the drop, and the late enemy resumes alive.
        Play.Do("wait 10");
        Assert.Same(enemy.spr_data.normal_mat, enemy.spr_data.sprite_renders[0].material);
        Assert.True(late.nma.enabled);
        Assert.False(late.dead);
    }

    [Fact]
    public void MindFallsInTheDarkAndWithFearRisesInLightShakesAndKills()
    {
        Play.NewGame();
        Play.Do("press Flashlight", "wait 5");
        // With the light off for 5 s, mind sits near 95.
        Assert.InRange(Main.pd.mind, 94.5f, 95.5f);
        // The offset is a cell centre, as in Level1.Cell, in a lit cell, and 2 s there raises mind
        // to about 97.
        Play.MoveTo(Main.level.light_pos[0].parent.position + new Vector3(2.5f, 1, 2.5f));
        Play.Do("wait 2");
        Assert.InRange(Main.pd.mind, 96.5f, 97.5f);
        // Mind at 20 starts the camera shake and the Fear animation.
        Main.pd.mind = 20;
        Play.Do("wait 0.1");
        Assert.True(Main.mc.shake_camera);
        Assert.True(Main.pl.anim.GetBool("Fear"));
        // A null entry makes the fear list nonempty, so enemy fear applies without a real enemy.
        // At 30, that fear kills within a second.
        Main.mc.en_fears.Add(null);
        Main.mc.fear_from_enemy = 30;
        Play.Do("wait 1");
        Assert.False(Main.pl.canmove);
        Assert.False(Main.pl.Sprites_obj.activeSelf);
    }

    [Fact]
    public void TrapFloorBreaksAndThePlayerFallsToTheDieTrigger()
    {
        Play.NewGame(seed: 1);
        // Floor value 2 is the trap cell. Stepping on it breaks it within a second and uses up a
        // life, leaving count_live at 0. After 7 s the player is back with full hp and the trap is
        // gone.
        Play.MoveTo(Level1.Find(floor: 2));
        var trap = Level1.Tagged("Trap")[0].GetComponent<Trap>();
        Assert.False(trap.Used_obj.activeSelf);
        Play.Do("wait 1");
        Assert.Equal(0, Main.pd.count_live);
        Play.Do("wait 7");
        Assert.True(Main.pl.canmove);
        Assert.Equal(100, Main.pd.hp);
        Assert.False(trap.gameObject.activeSelf);
    }

    [Fact]
    public void CorridorTrapDropsABomb()
    {
        Play.NewGame(seed: 2);
        // Object 5 drops one bomb, and the trap removes itself.
        Play.MoveTo(Level1.Find(obj: 5));
        Assert.Single(Level1.Tagged("Bomb"));
        Assert.Empty(Level1.Tagged("Trap"));
    }

    [Fact]
    public void MinimapShowsWhatIsExploredThePlayerStairsAndEnemies()
    {
        Play.NewGame();
        var map = Main.pl_g.map;
        Vector3 p = Main.pl.transform.position;
        Texture2D back = map.img_b.sprite.texture, front = map.img_f.sprite.texture;
        // The front texture marks the player's cell green, and the back texture marks an explored
        // neighbour white.
        Assert.Equal(Color.green, front.GetPixel((int)p.x / 5, (int)p.z / 5));
        Assert.Equal(Color.white, back.GetPixel((int)p.x / 5 + 1, (int)p.z / 5));
        Assert.False(map.CheakCompleteMap());
        Vector3 stairs = Level1.Find(obj: 1);
        Sprite shown = map.img_b.sprite;
        // Standing next to the stairs colours their cell blue on the back texture.
        Play.MoveTo(stairs + new Vector3(5, 0, 0));
        Assert.Same(shown, map.img_b.sprite); // one sprite a level, not one a frame
        Assert.Equal(Color.blue, map.img_b.sprite.texture.GetPixel((int)stairs.x / 5, (int)stairs.z / 5));
        var enemy = Level1.FirstEnemy();
        // Item 15 paints enemy cells red within 0.1 s, and item 16 reveals the whole map.
        Level1.Drop(15);
        Play.Do("wait 0.1");
        Vector3 e = enemy.transform.position;
        Assert.Equal(Color.red, map.img_f.sprite.texture.GetPixel((int)e.x / 5, (int)e.z / 5));
        Level1.Drop(16);
        Assert.True(map.CheakCompleteMap());
    }
}
