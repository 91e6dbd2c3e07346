/*
 * Draws a minimap into two textures the size of the level grid, one pixel per cell: a background
 * layer of revealed cells and a foreground layer of markers. StartGenerateMap must run first; it
 * clears both textures, wraps them in sprites and sets st_map, which gates Update and OpenAllMap.
 * Each frame, Update maps the player's position to a cell by dividing by 5, then reveals that cell
 * and its in-range neighbours that are non-empty in ld.main_block, in blue where object_block is
 * 1, and moves the green player marker. While the player's found_enemy is set, registered enemies
 * get red markers that follow them and are dropped once their object is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Map : MonoBehaviour
{
    [System.Serializable]
    public class EnemyWay
    {
        public GameObject enemy; //Связь с врагом
        public int now_x, now_y, last_x, last_y;
    }

    public Image img_b;
    public Image img_f;
    /// <summary>
    /// text holds the revealed cells and text0 holds the player and enemy markers drawn over it.
    /// </summary>
    private Texture2D text, text0;
    public bool st_map = false;
    private int size;
    private Sprite spr0;
    private Sprite spr1;
    /// <summary>
    /// The player's previous cell, cleared on the marker layer before the new position is drawn.
    /// </summary>
    private int last_x;
    private int last_y;
    private int x; private int y;
    public TextMeshProUGUI level_text;

    public Level.leveldata ld; //Ссылка на карту уровня
    private Color clr;

    public List<EnemyWay> enemy_way;
    /// <summary>
    /// Collects entries whose enemy is gone during the loop and removes them afterwards, so
    /// enemy_way is not shortened while it is being indexed.
    /// </summary>
    public List<EnemyWay> delete_way;

    public void StartGenerateMap()
    {
        level_text.text = "Level " + (Main.level.id_level + 1).ToString();
        size = Main.level.size;
        text = new Texture2D(size, size, TextureFormat.RGBA32, false);
        text0 = new Texture2D(size, size, TextureFormat.RGBA32, false);

        for (int x = 0; x < size; x++)
            for (int y = 0; y < size; y++)
            {
                // Every pixel starts fully transparent.
                text.SetPixel(x, y, new Color(0, 0, 0, 0));
                text0.SetPixel(x, y, new Color(0, 0, 0, 0));
            }
        text.Apply();
        text0.Apply();
        // Point filtering keeps each cell a sharp square when the small texture is scaled up in
        // the UI.
        text.filterMode = FilterMode.Point;
        text0.filterMode = FilterMode.Point;
        spr0 = Sprite.Create(text, new Rect(0, 0, text.width, text.height), Vector3.zero, 1f);
        spr1 = Sprite.Create(text0, new Rect(0, 0, text0.width, text0.height), Vector3.zero, 1f);
        st_map = true;
    }

    public bool CheakCompleteMap()
    {
        // Counts the non-empty cells in main_block and the white or blue pixels in text, and
        // returns true only when the two counts are equal. For example, 40 non-empty cells and 40
        // revealed pixels give true.
        bool tf = false;

        int size1 = 0;
        int size2 = 0;

        for (int x = 0; x < Main.level.size; x++)
        {
            for (int y = 0; y < Main.level.size; y++)
            {
                if (ld.main_block[x, y] != 0)
                {
                    size1 += 1;
                }
            }
        }
        for (int x = 0; x < Main.level.size; x++)
        {
            for (int y = 0; y < Main.level.size; y++)
            {
                clr = text.GetPixel(x, y);
                if (clr == new Color(1, 1, 1, 1))
                {
                    size2 += 1;
                }
                else
                {
                    if (clr == new Color(0, 0, 1, 1))
                    {
                        size2 += 1;
                    }
                }
            }
        }

        if (size2 == size1)
        {
            tf = true;
        }

        return tf;
    }

    public void CreateEnemyWay(GameObject obj)
    {
        EnemyWay en = new EnemyWay();
        enemy_way.Add(en);
        en.enemy = obj;
        // The cast applies before the division: x = 23.7 becomes 23, and 23 / 5 = 4.
        en.now_x = (int)obj.transform.position.x / 5;
        en.now_y = (int)obj.transform.position.z / 5;
    }

    public void OpenAllMap()
    {
        // Only sets pixels; they are uploaded when Update next calls text.Apply().
        if (st_map)
        {
            for (int x = 0; x < Main.level.size; x++)
            {
                for (int y = 0; y < Main.level.size; y++)
                {
                    if (ld.main_block[x, y] != 0)
                    {
                        text.SetPixel(x, y, Color.white);
                        if (ld.object_block[x, y] == 1)
                        {
                            text.SetPixel(x, y, Color.blue);
                        }
                    }
                }
            }
        }
    }

    public void Update()
    {
        if (st_map)
        {
            // The same cell mapping as for enemies: z = 12.9 gives 12 / 5 = 2.
            y = (int)Main.pl.transform.position.z / 5;
            x = (int)Main.pl.transform.position.x / 5;
            // Cells are revealed only while the player stands on a non-empty cell.
            if (ld.main_block[x, y] != 0)
            {
                // Each neighbour is checked against the grid bounds before main_block is read, so
                // cells on the edge do not index outside the grid.
                if (x + 1 >= 0 && x + 1 < size)
                {
                    if (ld.main_block[x + 1, y] != 0)
                    {
                        text.SetPixel(x + 1, y, Color.white);
                        if (ld.object_block[x + 1, y] == 1)
                        {
                            text.SetPixel(x + 1, y, Color.blue);
                        }
                    }
                    if (y + 1 >= 0 && y + 1 < size)
                    {
                        if (ld.main_block[x + 1, y + 1] != 0)
                        {
                            text.SetPixel(x + 1, y + 1, Color.white);
                            if (ld.object_block[x + 1, y + 1] == 1)
                            {
                                text.SetPixel(x + 1, y + 1, Color.blue);
                            }
                        }
                    }
                    if (y - 1 >= 0 && y - 1 < size)
                    {
                        if (ld.main_block[x + 1, y - 1] != 0)
                        {
                            text.SetPixel(x + 1, y - 1, Color.white);
                            if (ld.object_block[x + 1, y - 1] == 1)
                            {
                                text.SetPixel(x + 1, y - 1, Color.blue);
                            }
                        }
                    }
                }
                if (x - 1 >= 0 && x - 1 < size)
                {
                    if (ld.main_block[x - 1, y] != 0)
                    {
                        text.SetPixel(x - 1, y, Color.white);
                        if (ld.object_block[x - 1, y] == 1)
                        {
                            text.SetPixel(x - 1, y, Color.blue);
                        }
                    }
                    if (y + 1 >= 0 && y + 1 < size)
                    {
                        if (ld.main_block[x - 1, y + 1] != 0)
                        {
                            text.SetPixel(x - 1, y + 1, Color.white);
                            if (ld.object_block[x - 1, y + 1] == 1)
                            {
                                text.SetPixel(x - 1, y + 1, Color.blue);
                            }
                        }
                    }
                    if (y - 1 >= 0 && y - 1 < size)
                    {
                        if (ld.main_block[x - 1, y - 1] != 0)
                        {
                            text.SetPixel(x - 1, y - 1, Color.white);
                            if (ld.object_block[x - 1, y - 1] == 1)
                            {
                                text.SetPixel(x - 1, y - 1, Color.blue);
                            }
                        }
                    }
                }
                if (y + 1 >= 0 && y + 1 < size)
                {
                    if (ld.main_block[x, y + 1] != 0)
                    {
                        text.SetPixel(x, y + 1, Color.white);
                        if (ld.object_block[x, y + 1] == 1)
                        {
                            text.SetPixel(x, y + 1, Color.blue);
                        }
                    }
                }
                if (y - 1 >= 0 && y - 1 < size)
                {
                    if (ld.main_block[x, y - 1] != 0)
                    {
                        text.SetPixel(x, y - 1, Color.white);
                        if (ld.object_block[x, y - 1] == 1)
                        {
                            text.SetPixel(x, y - 1, Color.blue);
                        }
                    }
                }
                // The current cell is drawn last, white unless its object flag turns it blue.
                text.SetPixel(x, y, Color.white);
                if (ld.object_block[x, y] == 1)
                {
                    text.SetPixel(x, y, Color.blue);
                }
                text.Apply();
            }
            // Enemy markers are drawn only while the player has found enemies.
            if (Main.pl.found_enemy)
            {
                if (enemy_way.Count > 0)
                {
                    for (int i = 0; i < enemy_way.Count; i++)
                    {
                        if (enemy_way[i].enemy != null)
                        {
                            enemy_way[i].now_x = (int)enemy_way[i].enemy.transform.position.x / 5;
                            enemy_way[i].now_y = (int)enemy_way[i].enemy.transform.position.z / 5;
                            // Clears the old pixel before drawing the new one, so each enemy
                            // leaves a single red pixel.
                            text0.SetPixel(enemy_way[i].last_x, enemy_way[i].last_y, new Color(0, 0, 0, 0));
                            text0.SetPixel(enemy_way[i].now_x, enemy_way[i].now_y, Color.red);
                            enemy_way[i].last_x = enemy_way[i].now_x;
                            enemy_way[i].last_y = enemy_way[i].now_y;
                        }
                        else
                        {
                            // A destroyed enemy has its last marker erased and its entry queued
                            // for removal.
                            text0.SetPixel(enemy_way[i].last_x, enemy_way[i].last_y, new Color(0, 0, 0, 0));
                            delete_way.Add(enemy_way[i]);
                        }
                    }
                }
                if (delete_way.Count > 0)
                {
                    for (int i = 0; i < delete_way.Count; i++)
                    {
                        enemy_way.Remove(delete_way[i]);
                    }
                    delete_way.Clear();
                }


            }

            // Drawn after the enemy markers, so the green player pixel wins on a shared cell.
            text0.SetPixel(last_x, last_y, new Color(0, 0, 0, 0));
            text0.SetPixel(x, y, Color.green);
            text0.Apply();
            // The sprites are reassigned every frame while the map is active.
            img_b.sprite = spr0;
            img_f.sprite = spr1;
            last_x = x;
            last_y = y;
        }
    }
}
