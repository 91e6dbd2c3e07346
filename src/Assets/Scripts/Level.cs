/*
 * Builds a run of procedurally generated grid levels and keeps the in-game clock. generateDatas
 * first fills leveldatas with count_level grids made by GenerateLevelData, each holding floor
 * codes, tower corners, object codes and room centres. nextgenerate then turns the entry at
 * id_level into prefabs over several seconds, places the player, bakes the navmesh and starts
 * play. NextLevel advances id_level and, through TimerNextLevel, calls DestroyLevel and then
 * either rebuilds or returns to the main menu. Walls and cell objects are parented to the floors
 * stored in Planes, so the build order and DestroyLevel both depend on that array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Unity.AI.Navigation;
using UnityEngine;

//! Класс уровня
public class Level : MonoBehaviour
{
    //! Данные уровня
    public class leveldata
    {
        //! Основные данные уровня
        public int[,] main_block;

        //! Данные башни уровня
        public int[,] tower_block;

        //! Данные объектов уровня
        public int[,] object_block;

        //! Массив данных комнат
        public roomdata[] room_data;

        //! Данные комнаты
        public class roomdata
        {
            //! Х позиция комнаты
            public int x;

            //! У позиция комнаты
            public int y;
        }
    }

    //! ID Уровня
    public int id_level;

    //! Список данных уровня
    public List<leveldata> leveldatas;


    //! Размер комнат
    public int room;

    //! Размер уровня
    public int size;

    //! Грань, за которую не могут продвигаться комнаты
    public int border;

    //! Список префабов для уровня
    public List<GameObject> Prefabs_level;

    //! Список префабов для объектов уровня
    public List<GameObject> Prefabs_Objects;

    //! Список префабов для блоков уровня
    public List<GameObject> Prefabs_Boxs;


    //! Массив созданных пользовательских платформ уровня
    public GameObject[,] Planes;

    //! Массив созданных башен уровня
    public GameObject[,] Tower;


    //! Х координата спавна игрока
    public int spawn_x;

    //! У координата спавна игрока
    public int spawn_y;


    //! Количество секторов уровней за игру
    public int count_level;


    //! Сборщик навигационной сетки
    private NavMeshSurface nms;


    //! Количество спавнеров врагов на уровне
    private int count_enemy_spawner;

    //! Список спавнеров врагов на уровне
    public List<Spawner> spawns;


    //! Список позиций светильников на уровне
    public List<Transform> light_pos;


    //! Статус таймера
    public bool timer;

    //! Секунды
    public int T;

    //! Минуты
    public int M;


    //! Список декалей на стенах
    public List<GameObject> Wall_decal_prefabs;

    //! Подготовка переменных и компонентов
    public void Start()
    {
        // Fixed at nine. count_level / 3 then sets both the three batches of three levels in
        // generateDatas and the prefab theme for each third of the run.
        count_level = 9;
        // Publishes this instance in the static Main.level slot, so anything reaching the level
        // through Main works only after Start has run.
        Main.level = this;
        // The NavMeshSurface on this same GameObject is baked in nextgenerate and cleared in
        // DestroyLevel, so the component must be present here.
        nms = GetComponent<NavMeshSurface>();

        // The clock coroutine lives as long as the component; it counts only while timer is true,
        // which nextgenerate sets and NextLevel clears.
        StartCoroutine(TimerWorld());
    }



    //! Таймер мира
    IEnumerator TimerWorld()
    {
        // Draws the starting value once, before the first one-second wait.
        Main.pl_g.TimerUpdate(T, M);

        // T is wrapped to 0 as soon as it reaches 60, so in normal play this condition stays true
        // and the loop keeps ticking once a second.
        while (T <= 60)
        {
            // With timer false the loop still runs and redraws, but the time stays frozen, for
            // example while NextLevel shows the loader.
            if (timer)
            {
                T++;
            }

            // Minute rollover: at 59 seconds one more tick gives T = 60, which becomes T = 0 and M
            // + 1 in the same iteration, so 60 is never drawn.
            if (T == 60)
            {
                T = 0;
                M++;
            }

            Main.pl_g.TimerUpdate(T, M);
            yield return new WaitForSeconds(1);
        }
    }



    //! Начать генерацию мира
    public void StartGenerate()
    {
        // Resets the clock for a new run; the coroutine started in Start keeps running and draws
        // the new values on its next tick.
        T = 0;
        M = 0;
        // A fresh list is needed because GenerateLevelData scales spawner, trap and box counts by
        // leveldatas.Count, which must start at 0 for the first level.
        leveldatas = new List<leveldata>();
        Main.flashlight.SetDefault();
        Main.pd.SetDefault();
        Main.pl_g.SetDefault();
        // Generation is spread over several seconds by the coroutine, one batch of levels per
        // step, while the loader advances.
        StartCoroutine(generateDatas());
    }



    //! Следующий уровень
    public void NextLevel(bool justreturn)
    {
        // The clock stops first, so the loading time is not counted.
        timer = false;
        Main.HideScreen(true, true);
        Main.hide_scripts.StartLoader(5, 0);
        Main.pl.StopPlayer();

        // id_level is advanced before TimerNextLevel runs. nextgenerate therefore builds the new
        // index, and the final-level check compares this new value with count_level.
        id_level++;

        // Each finished level adds a flat 100 points, shown at once.
        Main.pd.score += 100;
        Main.pl_g.ScoreUpdate();

        if (Main.mobile)
        {
            Main.pl_g.Android_input.SetActive(false);
        }

        // Teardown and rebuild wait for the loader to show for a few seconds; justreturn true
        // leaves for the main menu instead of continuing.
        StartCoroutine(TimerNextLevel(justreturn));

    }

    //! Таймер генерации следующего уровня
    IEnumerator TimerNextLevel(bool tf)
    {
        // t counts loader steps: UpdateLoader gets 0 to 4 with a one-second wait after each, and
        // the block below runs when t reaches 5, so about four seconds pass first.
        int t = 0;

        while (t < 6)
        {
            Main.hide_scripts.UpdateLoader(t);

            t++;
            if (t == 5)
            {

                // The advice, map and HUD are turned off on every branch; nextgenerate turns the
                // HUD back on when a new level is ready.
                Main.pl_g.OffAdvice();
                Main.pl_g.map.st_map = false;
                Main.pl_g.gameObject.SetActive(false);

                // Продолжить происходит
                if (!tf)
                {
                    // Если не финал
                    if (id_level < count_level)
                    {
                        // Очистить все данные + убрать мобов + раскидать вещи
                        DestroyLevel();

                        // Добавление бомбу
                        Main.pd.bomb++;
                        // Refreshes the HUD after the bonus bomb added above; only a level that is
                        // not the last grants it.
                        Main.pl_g.UpdateBombtext();

                        // Builds the next level from data already made in generateDatas.
                        // DestroyLevel has just emptied spawns and light_pos, so GenerateObject
                        // refills them from scratch.
                        StartCoroutine(nextgenerate());
                    }

                    // Если финал
                    else
                    {
                        // Reaching count_level means every level is done; the flag goes into
                        // PlayerPrefs so it stays set for later sessions.
                        Main.complete_game = 1;
                        PlayerPrefs.SetInt("complete_game", Main.complete_game);

                        // Teardown runs before the menu switch and the results screen, the same as
                        // on the quit path.
                        DestroyLevel();
                        Main.main_menu.ReturnInMainMenu();
                        Main.main_menu.OnResults();

                        Main.music_c.SetMainClip();

                        Main.HideScreen(false, true);
                        Main.pl.OffAllEffects();
                    }

                }
                else
                {
                    // justreturn path: leaves the run without the results screen and without
                    // setting the completion flag.
                    Main.music_c.SetMainClip();

                    DestroyLevel();
                    Main.main_menu.ReturnInMainMenu();

                    Main.HideScreen(false, true);
                    Main.pl.OffAllEffects();
                }

                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }

    //! Основная генерации уровня
    public void GenerateLevelData()
    {
        leveldata ld = new leveldata();

        // Floor codes: 0 empty, 1 floor, 2 the alternate floor that GenerateTrap puts on fully
        // enclosed cells.
        ld.main_block = new int[size, size];

        // One larger in each direction because it holds cell corners: cell (m, s) has corners (m,
        // s), (m+1, s), (m, s+1) and (m+1, s+1).
        ld.tower_block = new int[size + 1, size + 1];

        // Object codes: 1 start platform, 2 enemy spawner, 3 box, 4 light, 5 trap; 0 means free.
        ld.object_block = new int[size, size];

        // Создание комнат и проходов
        GenerateRoom(ld);


        // Исправление проходов перед платформой уровня
        for (int m = 0; m < size; m++)
        {
            // For every floor cell, each empty side marks both corners of that shared edge as
            // towers, so towers trace the outline of the floor. Example: floor (5, 5) next to
            // empty (6, 5) marks corners (6, 5) and (6, 6).
            for (int s = 0; s < size; s++)
            {
                // The neighbour reads go one cell out on each side, which assumes no floor lies on
                // the outer row or column of the grid.
                if (ld.main_block[m, s] == 1)
                {
                    if (ld.main_block[m + 1, s] == 0)
                    {
                        ld.tower_block[m + 1, (s + 1)] = 1;
                        ld.tower_block[m + 1, s] = 1;
                    }

                    if (ld.main_block[m - 1, s] == 0)
                    {
                        ld.tower_block[m, s] = 1;
                        ld.tower_block[m, (s + 1)] = 1;
                    }

                    if (ld.main_block[m, s + 1] == 0)
                    {
                        ld.tower_block[m, (s + 1)] = 1;
                        ld.tower_block[(m + 1), (s + 1)] = 1;
                    }
                    if (ld.main_block[m, s - 1] == 0)
                    {
                        ld.tower_block[m, s] = 1;
                        ld.tower_block[(m + 1), s] = 1;
                    }
                }
            }
        }

        // Генерация Начало/Конец
        GenerateStairs(ld);


        // Генерация спавнера врагов
        count_enemy_spawner = 2 + (int)((0.15f + Main.difficult * 10f) * leveldatas.Count);
        // The spawner count set just above grows with the index of the level being made, because
        // leveldatas.Count equals that index until Add. With difficult 0, index 4 gives 2 +
        // (int)0.6 = 2; with difficult 1, it gives 2 + (int)40.6 = 42. Order matters too: the
        // start platform is already placed, and spawners, boxes, lights and traps each skip cells
        // already taken in object_block.
        GenerateEnemySpawn(ld);

        // Генерация коробок
        GenerateBoxes(ld);

        // Генерация световых точек
        GenerateLights(ld);

        // Генерация ловушкок
        GenerateTrap(ld);

        // Get data add
        leveldatas.Add(ld);
    }

    //! Генерация ловушек
    public void GenerateTrap(leveldata data)
    {
        // The trap count grows like the spawner count: index 0 gives 1 + (int)0.2 = 1, and with
        // difficult 0, index 8 gives 1 + (int)1.6 = 2.
        int c = 1 + (int)((0.2f + Main.difficult * 5f) * leveldatas.Count);

        int m = 0;
        for (int i = 0; i < c; i++)
        {
            // Random.Range with ints excludes the upper bound, so x and y fall in 1..size-2 and
            // every neighbour read below stays inside the grid.
            int x = UnityEngine.Random.Range(1, (size - 1));
            int y = UnityEngine.Random.Range(1, (size - 1));
            m = 0;

            // Each failed pick decrements i, so the loop repeats until c traps are really placed;
            // it ends only when enough qualifying cells exist.
            if (data.main_block[x, y] == 1 && data.object_block[x, y] == 0)
            {
                if (data.main_block[x + 1, y] == 1) m++;
                if (data.main_block[x - 1, y] == 1) m++;
                if (data.main_block[x, y + 1] == 1) m++;
                if (data.main_block[x, y - 1] == 1) m++;

                if (data.main_block[(x + 1), (y + 1)] == 1) m++;
                if (data.main_block[(x - 1), (y + 1)] == 1) m++;
                if (data.main_block[(x + 1), (y - 1)] == 1) m++;
                if (data.main_block[(x - 1), (y - 1)] == 1) m++;

                // Eight floor neighbours mean an open interior cell; it becomes floor code 2,
                // drawn with the second floor prefab, and gets no object. A cell whose two
                // x-neighbours, or two y-neighbours, are both empty is a one-wide corridor and
                // gets trap object 5. Any other cell is rejected and retried.
                if (m == 8)
                {
                    data.main_block[x, y] = 2;
                }
                else if (data.main_block[x + 1, y] == 0 && data.main_block[x - 1, y] == 0)
                {
                    data.object_block[x, y] = 5;
                }
                else if (data.main_block[x, y + 1] == 0 && data.main_block[x, y - 1] == 0)
                {
                    data.object_block[x, y] = 5;
                }
                else
                {
                    i--;
                }
            }
            else
            {
                i--;
            }
        }
    }

    //! Генерация светильников
    public void GenerateLights(leveldata data)
    {
        // Exactly sixteen lights per level, each retried until it is placed.
        int c = 16;

        for (int i = 0; i < c; i++)
        {
            int x = UnityEngine.Random.Range(1, (size - 1));
            int y = UnityEngine.Random.Range(1, (size - 1));
            int bl = 0;
            int rl = 0;

            if (data.main_block[x, y] == 1 && data.object_block[x, y] == 0)
            {
                if (data.main_block[x + 1, y] == 0) bl++;
                if (data.main_block[x - 1, y] == 0) bl++;
                if (data.main_block[x, y + 1] == 0) bl++;
                if (data.main_block[x, y - 1] == 0) bl++;

                // bl counts empty orthogonal neighbours. Only cells with exactly one empty side
                // qualify, which rules out corners and corridors and lets GenerateObject pick a
                // single wall side for the fixture.
                if (bl == 1)
                {
                    if (data.object_block[x + 1, y] == 4) rl++;
                    if (data.object_block[x - 1, y] == 4) rl++;
                    if (data.object_block[x, y + 1] == 4) rl++;
                    if (data.object_block[x, y - 1] == 4) rl++;

                    // rl rejects a cell with a light already on an orthogonal neighbour, so no two
                    // lights sit side by side.
                    if (rl == 0)
                    {
                        data.object_block[x, y] = 4;
                    }
                    else
                    {
                        i--;
                    }
                }
                else
                {
                    i--;
                }
            }
            else
            {
                i--;
            }
        }
    }

    //! Генерация ресурсов
    public void GenerateBoxes(leveldata data)
    {
        // Boxes thin out as the run goes on: index 0 gives 60 - (int)0.4 = 60, and with difficult
        // 0, index 8 gives 60 - 3 = 57. If the result reaches zero or below, the loop places none.
        int c = 60 - (int)((0.4f + Main.difficult * 5f) * leveldatas.Count);

        for (int i = 0; i < c; i++)
        {
            int x = UnityEngine.Random.Range(1, (size - 1));
            int y = UnityEngine.Random.Range(1, (size - 1));

            // Any free floor cell qualifies; rejected picks retry through i--.
            if (data.main_block[x, y] == 1 && data.object_block[x, y] == 0)
            {
                data.object_block[x, y] = 3;
            }
            else
            {
                i--;
            }
        }

    }

    //! Генерация спавнера врагов
    public void GenerateEnemySpawn(leveldata data)
    {
        // Spawners need only a free floor cell; count_enemy_spawner is set by GenerateLevelData
        // just before this call.
        for (int i = 0; i < count_enemy_spawner; i++)
        {
            int x = UnityEngine.Random.Range(1, (size - 1));
            int y = UnityEngine.Random.Range(1, (size - 1));

            if (data.main_block[x, y] == 1 && data.object_block[x, y] == 0)
            {
                data.object_block[x, y] = 2;
            }
            else
            {
                i--;
            }
        }
    }

    //! Генерация начала и конца уровня
    public void GenerateStairs(leveldata data)
    {
        bool t = true;

        while (t)
        {
            // pos_x and pos_y fall in 4..size-5, so the 3x3 block around the pick stays inside the
            // grid.
            int pos_x = UnityEngine.Random.Range(4, (size - 4));
            int pos_y = UnityEngine.Random.Range(4, (size - 4));

            if (data.main_block[pos_x, pos_y] == 1)
            {
                int c = 0;

                if ((pos_x - 1) >= 0 && (pos_y - 1) >= 0)
                {
                    for (int x = pos_x - 1; x < (pos_x + 2); x++)
                    {
                        for (int y = pos_y - 1; y < (pos_y + 2); y++)
                        {
                            if (data.main_block[x, y] == 1)
                            {
                                c++;
                            }
                        }
                    }
                    // All nine cells of the 3x3 block must be floor, which puts the start platform
                    // inside a room rather than a corridor; the loop repeats until such a spot
                    // turns up.
                    if (c == 9)
                    {
                        data.object_block[pos_x, pos_y] = 1;
                        t = false;
                    }
                }
            }

        }
    }

    //! Генерация комнат во мире, которые соеденены между собой
    public void GenerateRoom(leveldata data)
    {
        // One entry per room. Failed placements retry the same slot, so every entry is filled when
        // the loop ends.
        data.room_data = new leveldata.roomdata[room];

        int c = 0;
        int m = 0;
        int s = 0;
        int t = 0;

        for (int i = 0; i < room; i++)
        {
            // m holds the quadrant of the last placed room, so consecutive rooms always land in
            // different quadrants; m starts at 0, so the first room never uses quadrant 0.
            c = RandomPositionInBox(m);

            // Quadrant 0 has both s and t low, 1 has s low and t high, 2 has both high, and 3 has
            // s high and t low. The upper bound is exclusive, so the low range is
            // border-3..size/2-2 and the high range is size/2+1..size-border-1. Example: size 40
            // and border 8 give 5..18 and 21..31.
            switch (c)
            {
                case 0:
                    s = UnityEngine.Random.Range(border - 3, (size / 2 - 1));
                    t = UnityEngine.Random.Range(border - 3, (size / 2 - 1));
                    break;
                case 1:
                    s = UnityEngine.Random.Range(border - 3, (size / 2 - 1));
                    t = UnityEngine.Random.Range(((size / 2) + 1), (size - border));
                    break;
                case 2:
                    s = UnityEngine.Random.Range(((size / 2) + 1), (size - border));
                    t = UnityEngine.Random.Range(((size / 2) + 1), (size - border));
                    break;
                case 3:
                    s = UnityEngine.Random.Range(((size / 2) + 1), (size - border));
                    t = UnityEngine.Random.Range(border - 3, (size / 2 - 1));

                    break;
            }

            // Room sides are 3 or 4 cells.
            int x_length = UnityEngine.Random.Range(3, 5);
            int y_length = UnityEngine.Random.Range(3, 5);

            // A room is accepted only when its origin cell is still empty; otherwise i is
            // decremented, the slot is retried and m stays unchanged. Other cells of the rectangle
            // may still overlap earlier rooms.
            if (data.main_block[s, t] == 0)
            {
                for (int x = 0; x < x_length; x++)
                {
                    for (int y = 0; y < y_length; y++)
                    {
                        data.main_block[(s + x), (t + y)] = 1;
                    }
                }

                // Сохраняем данные о позиции комнаты
                leveldata.roomdata roomd = new leveldata.roomdata();
                // The centre uses integer halves: a side of 3 or 4 gives an offset of 1 or 2, so
                // the centre always lies inside the rectangle just filled.
                roomd.x = s + (x_length / 2);
                roomd.y = t + (y_length / 2);
                data.room_data[i] = roomd;


                // Проверка пути в комнату, если его нет, то создаём
                if (i != 0)
                {
                    // Each room links only to the one before it, so the rooms form a chain; a
                    // corridor is carved only when the flood search finds no existing floor path.
                    if (!CheakWay(data.room_data[i].x, data.room_data[i].y, data.room_data[i - 1].x,
                    data.room_data[i - 1].y, data))
                    {
                        // The corridor is an L. It first runs along the new room's row y from its
                        // x toward the previous x, then along the previous room's x from the new y
                        // toward the previous y. Example: new centre (10, 20) and previous (15,
                        // 12) take the second branch, filling x 10..14 at y 20, then y 20 down to
                        // 13 at x 15. The corner (15, 20) comes from the vertical run, and (15,
                        // 12) is already floor as the previous centre.
                        if (data.room_data[i].x < data.room_data[i - 1].x && data.room_data[i].y < data.room_data[i - 1].y)
                        {
                            for (int x = data.room_data[i].x; x < data.room_data[i - 1].x; x++)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                            for (int y = data.room_data[i].y; y < data.room_data[i - 1].y; y++)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                        if (data.room_data[i].x < data.room_data[i - 1].x && data.room_data[i].y > data.room_data[i - 1].y)
                        {
                            for (int x = data.room_data[i].x; x < data.room_data[i - 1].x; x++)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                            for (int y = data.room_data[i].y; y > data.room_data[i - 1].y; y--)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                        if (data.room_data[i].x > data.room_data[i - 1].x && data.room_data[i].y < data.room_data[i - 1].y)
                        {
                            for (int x = data.room_data[i].x; x > data.room_data[i - 1].x; x--)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                            for (int y = data.room_data[i].y; y < data.room_data[i - 1].y; y++)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                        if (data.room_data[i].x > data.room_data[i - 1].x && data.room_data[i].y > data.room_data[i - 1].y)
                        {
                            for (int x = data.room_data[i].x; x > data.room_data[i - 1].x; x--)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                            for (int y = data.room_data[i].y; y > data.room_data[i - 1].y; y--)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                        // The remaining four branches cover centres that share a row or a column,
                        // where one straight run is enough; identical centres match no branch.
                        if (data.room_data[i].x > data.room_data[i - 1].x && (data.room_data[i].y == data.room_data[i - 1].y))
                        {
                            for (int x = data.room_data[i].x; x > data.room_data[i - 1].x; x--)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                        }
                        if (data.room_data[i].x < data.room_data[i - 1].x && data.room_data[i].y == data.room_data[i - 1].y)
                        {
                            for (int x = data.room_data[i].x; x < data.room_data[i - 1].x; x++)
                            {
                                data.main_block[x, data.room_data[i].y] = 1;
                            }
                        }
                        if (data.room_data[i].x == data.room_data[i - 1].x && data.room_data[i].y > data.room_data[i - 1].y)
                        {
                            for (int y = data.room_data[i].y; y > data.room_data[i - 1].y; y--)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                        if (data.room_data[i].x == data.room_data[i - 1].x && data.room_data[i].y < data.room_data[i - 1].y)
                        {
                            for (int y = data.room_data[i].y; y < data.room_data[i - 1].y; y++)
                            {
                                data.main_block[data.room_data[i - 1].x, y] = 1;
                            }
                        }
                    }

                }


                m = c;
            }
            else
            {
                i--;
            }

        }
    }

    //! Проверка пути
    bool CheakWay(int s_x, int s_y, int e_x, int e_y, leveldata ld)
    {
        // The flood runs on a copy of the grid: -2 marks empty cells, -1 unreached floor, and
        // numbers from 0 mark reached cells, spreading from the end point, the previous room's
        // centre.
        bool t = true;
        bool found = false;

        int[,] stepm = new int[size, size];

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (ld.main_block[i, j] == 0)
                {
                    stepm[i, j] = -2;
                }
                else
                {
                    stepm[i, j] = -1;
                }

            }
        }

        // The end is seeded with 0; if start and end are the same cell, the first check below
        // already succeeds.
        stepm[e_x, e_y] = 0;

        int step = 0;
        while (t)
        {
            t = false;
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {

                    // Each pass scans the whole grid and writes step+1 into every non-empty
                    // orthogonal neighbour of a cell holding step; the size checks stop reads past
                    // the grid edges.
                    if (stepm[i, j] == step)
                    {
                        if ((i + 1) >= 0 && (i + 1) < size && stepm[(i + 1), j] != -2) stepm[(i + 1), j] = step + 1;
                        if ((i - 1) >= 0 && (i - 1) < size && stepm[(i - 1), j] != -2) stepm[(i - 1), j] = step + 1;
                        if ((j + 1) >= 0 && (j + 1) < size && stepm[i, (j + 1)] != -2) stepm[i, (j + 1)] = step + 1;
                        if ((j - 1) >= 0 && (j - 1) < size && stepm[i, (j - 1)] != -2) stepm[i, (j - 1)] = step + 1;
                    }
                }
            }
            step++;

            t = true;

            // Success as soon as the start cell holds any value other than -1. The start is a room
            // centre, made floor just before the call.
            if (stepm[s_x, s_y] != -1)
            {
                found = true;
                t = false;
            }

            // Without a path the marks stop spreading, so after size*size passes the search gives
            // up and returns false. Each pass reads size*size cells, so a failed search is the
            // slowest case.
            if (step > (size * size))
            {
                found = false;
                t = false;
            }
        }

        return found;
    }

    //! Находит случайную позицию в переделах квадрата координат
    int RandomPositionInBox(int lastid)
    {
        // Rejection sampling: draws 0..3 until the result differs from lastid, so for lastid in
        // 0..3 each of the other three values is equally likely.
        bool t = false;
        int c = 0;
        while (!t)
        {
            c = UnityEngine.Random.Range(0, 4);
            if (c != lastid)
            {
                t = true;
            }
            else
            {
                t = false;
            }

        }

        return c;
    }

    //! Генерация платформ
    public void GenerateLevelPlanes()
    {
        // Only the current level is built, taken from the pregenerated list by id_level.
        leveldata ld = leveldatas[id_level];
        Planes = new GameObject[size, size];

        GameObject plane = null;

        Vector3 pos = new Vector3(0, 0, 0);

        int plane_id = 0;
        int plane_2id = 0;

        // Theme by thirds of count_level: with nine levels, indices 0-2 use prefabs 1 and 7,
        // indices 3-5 use 9 and 10, and indices 6-8 use 4 and 8.
        if (id_level >= (count_level / 3 + count_level / 3))
        {
            plane_id = 4;
            plane_2id = 8;
        }
        else if (id_level >= (count_level / 3))
        {
            plane_id = 9;
            plane_2id = 10;
        }
        else
        {
            plane_id = 1;
            plane_2id = 7;
        }

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                plane = null;
                switch (ld.main_block[x, y])
                {
                    case 1:
                        // Cell (x, y) goes to world (5x, 0, 5y): pos.x carries 5x and moves on
                        // after each column, and z is 5y. Floor code 2 gets the second prefab.
                        plane = Instantiate(Prefabs_level[plane_id], new Vector3(pos.x, 0, pos.z + (5 * y)), Quaternion.identity);
                        Planes[x, y] = plane;
                        break;
                    case 2:
                        plane = Instantiate(Prefabs_level[plane_2id], new Vector3(pos.x, 0, pos.z + (5 * y)), Quaternion.identity);
                        Planes[x, y] = plane;
                        break;
                }

                if (plane != null)
                {
                    // Floors are parented to this object; DestroyLevel destroys the Planes entries
                    // directly, and anything parented to a floor goes with it.
                    plane.transform.SetParent(gameObject.transform);
                }

            }

            pos = new Vector3(pos.x + 5, pos.y, pos.z);
        }
    }
    //! Генерация объектов на плоскостях
    public void GenerateObject()
    {
        // Reads Planes for parenting, so GenerateLevelPlanes must run first, as it does in
        // nextgenerate.
        leveldata ld = leveldatas[id_level];
        GameObject obj = null;

        int r = 0;
        int plusid = 0;

        Vector3 pos = new Vector3(0, 0, 0);

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                obj = null;
                switch (ld.object_block[x, y])
                {
                    // Стартовая платформа
                    case 1:

                        int spawnplaneid;

                        // Same thirds rule as the floors: start platform prefab 0, 6 or 4.
                        if (id_level >= (count_level / 3 + count_level / 3))
                        {
                            spawnplaneid = 4;
                        }
                        else if (id_level >= (count_level / 3))
                        {
                            spawnplaneid = 6;
                        }
                        else
                        {
                            spawnplaneid = 0;
                        }

                        obj = Instantiate(Prefabs_Objects[spawnplaneid], new Vector3(pos.x, 0, pos.z + (5 * y)), Quaternion.identity);
                        break;
                    // Спавнер
                    case 2:
                        // The 2.5 offsets are half the 5-unit cell and move the object to the
                        // middle of its cell relative to the floor position. Each spawner
                        // component is collected here for nextgenerate to start and for
                        // DestroyLevel to clean up.
                        obj = Instantiate(Prefabs_Objects[1], new Vector3(pos.x + 2.5f, 0, pos.z + 2.5f + (5 * y)), Quaternion.identity);
                        spawns.Add(obj.GetComponent<Spawner>());
                        break;
                    // Хранилище
                    case 3:

                        // Roll 0..99: 0-59 picks box 0 (60%), 60-94 box 1 (35%) and 95-99 box 2
                        // (5%).
                        r = UnityEngine.Random.Range(0, 100);
                        if (r >= 0 && r < 60)
                        {
                            plusid = 0;
                        }
                        else if (r >= 60 && r < 95)
                        {
                            plusid = 1;
                        }
                        else if (r >= 95)
                        {
                            plusid = 2;
                        }

                        obj = Instantiate(Prefabs_Boxs[plusid], new Vector3(pos.x + 2.5f, 1, pos.z + 2.5f + (5 * y)), Quaternion.identity);
                        break;
                    // Светильник
                    case 4:

                        int light_id;

                        if (id_level >= (count_level / 3 + count_level / 3))
                        {
                            light_id = 3;
                        }
                        else if (id_level >= (count_level / 3))
                        {
                            light_id = 7;
                        }
                        else
                        {
                            light_id = 2;
                        }

                        float offset_x = 0, offset_y = 0, offset_r = 0;

                        // The offsets put the light on the edge that faces the one empty neighbour
                        // and turn it to match. GenerateLights allows only cells with exactly one
                        // empty side, so only one of these four branches runs; if more ran, later
                        // ones would override earlier ones. For an empty x-1 side, offset_x stays
                        // 0, the cell's lower x edge.
                        if (ld.main_block[x + 1, y] == 0)
                        {
                            offset_x = 5;
                            offset_y = 2.5f;
                            offset_r = 0;
                        }
                        if (ld.main_block[x - 1, y] == 0)
                        {
                            offset_y = 2.5f;
                            offset_r = 180;
                        }

                        if (ld.main_block[x, y - 1] == 0)
                        {
                            offset_x = 2.5f;
                            offset_r = 90;
                        }
                        if (ld.main_block[x, y + 1] == 0)
                        {

                            offset_x = 2.5f; offset_y = 5; offset_r = -90;
                        }

                        obj = Instantiate(Prefabs_Objects[light_id], new Vector3(pos.x + offset_x, 3.8f, pos.z + offset_y + (5 * y)), Quaternion.Euler(0, offset_r, 0));
                        // Light transforms are collected here and cleared in DestroyLevel.
                        light_pos.Add(obj.transform);

                        break;
                    // Ловушка
                    case 5:
                        obj = Instantiate(Prefabs_Objects[5], new Vector3(pos.x + 2.5f, 0, pos.z + 2.5f + (5 * y)), Quaternion.identity);
                        break;
                }

                // Objects are parented to the floor of their cell so they are destroyed with it;
                // one with no floor under it would stay at the scene root.
                if (obj != null)
                {
                    if (Planes[x, y] != null)
                    {
                        obj.transform.SetParent(Planes[x, y].transform);
                    }
                }

            }
            pos = new Vector3(pos.x + 5, pos.y, pos.z);
        }
    }
    //! Генерация башен
    public void GenerateLevelTower()
    {
        // Towers use the same 5-unit spacing as floors, so corner (x, y) lands at the same world
        // position as floor (x, y), and walls sit 2.5 units between two such corners.
        leveldata ld = leveldatas[id_level];
        Tower = new GameObject[size + 1, size + 1];

        GameObject pos_t = null;

        Vector3 pos = new Vector3(0, 0, 0);

        int plane_tower_id;

        if (id_level >= (count_level / 3 + count_level / 3))
        {
            plane_tower_id = 5;
        }
        else if (id_level >= (count_level / 3))
        {
            plane_tower_id = 12;
        }
        else
        {
            plane_tower_id = 2;
        }

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                pos_t = null;
                if (ld.tower_block[x, y] == 1)
                {
                    pos_t = Instantiate(Prefabs_level[plane_tower_id], new Vector3(pos.x, 0, pos.z + (5 * y)), Quaternion.identity);
                    Tower[x, y] = pos_t;
                }

                if (pos_t != null)
                {
                    pos_t.transform.SetParent(gameObject.transform);
                }
            }
            pos = new Vector3(pos.x + 5, pos.y, pos.z);
        }
    }

    //! Генерация платфом вокруг
    public void GenerateLevelWall()
    {
        // Wall prefab by the same thirds rule: 3, 11 or 6.
        int plane_id;

        GameObject wall = null;

        if (id_level >= (count_level / 3 + count_level / 3))
        {
            plane_id = 6;
        }
        else if (id_level >= (count_level / 3))
        {
            plane_id = 11;
        }
        else
        {
            plane_id = 3;
        }


        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                // Works from the instantiated Planes rather than main_block, so it must run after
                // GenerateLevelPlanes. Each empty side inside the grid gets one wall, parented to
                // the floor so DestroyLevel removes it with the floor.
                if (Planes[x, y] != null)
                {

                    // Side y+1: the wall goes at the middle of that edge, x + 2.5 and z + 5 from
                    // the floor position, turned 90 degrees; the y-1 side uses z + 0. The x sides
                    // use x + 5 or x + 0 with z + 2.5 and no turn.
                    if ((y + 1) < size && Planes[x, y + 1] == null)
                    {
                        wall = Instantiate(Prefabs_level[plane_id],
                            new Vector3(Planes[x, y].transform.position.x + 2.5f, Planes[x, y].transform.position.y, Planes[x, y].transform.position.z + 5)
                            , Quaternion.Euler(0, 90, 0), Planes[x, y].transform);


                        // Range(0, 6) yields 0..5, so about one wall in six gets a decal. Its
                        // local offset of ±0.305 and z rotation of ±90 are mirrored between
                        // opposite sides.
                        if (UnityEngine.Random.Range(0, 6) == 5)
                        {
                            GameObject decal = Instantiate(Wall_decal_prefabs[UnityEngine.Random.Range(0, Wall_decal_prefabs.Count)], wall.transform.position, Quaternion.identity);
                            decal.transform.parent = wall.transform;
                            decal.transform.localRotation = Quaternion.Euler(-90, 0f, -90);
                            decal.transform.localPosition = new Vector3(0.305f, 2f, 0f);
                        }
                    }

                    if ((y - 1) >= 0 && Planes[x, y - 1] == null)
                    {
                        wall = Instantiate(Prefabs_level[plane_id], new Vector3(Planes[x, y].transform.position.x + 2.5f, Planes[x, y].transform.position.y, Planes[x, y].transform.position.z)
                            , Quaternion.Euler(0, 90, 0), Planes[x, y].transform);


                        if (UnityEngine.Random.Range(0, 6) == 5)
                        {
                            GameObject decal = Instantiate(Wall_decal_prefabs[UnityEngine.Random.Range(0, Wall_decal_prefabs.Count)], wall.transform.position, Quaternion.identity);
                            decal.transform.parent = wall.transform;
                            decal.transform.localRotation = Quaternion.Euler(-90, 0f, 90);
                            decal.transform.localPosition = new Vector3(-0.305f, 2f, 0f);
                        }
                    }

                    if ((x + 1) < size && Planes[x + 1, y] == null)
                    {
                        wall = Instantiate(Prefabs_level[plane_id], new Vector3(Planes[x, y].transform.position.x + 5, Planes[x, y].transform.position.y, Planes[x, y].transform.position.z + 2.5f)
                            , Quaternion.Euler(0, 0, 0), Planes[x, y].transform);

                        if (UnityEngine.Random.Range(0, 6) == 5)
                        {
                            GameObject decal = Instantiate(Wall_decal_prefabs[UnityEngine.Random.Range(0, Wall_decal_prefabs.Count)], wall.transform.position, Quaternion.identity);
                            decal.transform.parent = wall.transform;
                            decal.transform.localRotation = Quaternion.Euler(-90, 0f, 90);
                            decal.transform.localPosition = new Vector3(-0.305f, 2f, 0f);

                        }
                    }
                    if ((x - 1) >= 0 && Planes[x - 1, y] == null)
                    {
                        wall = Instantiate(Prefabs_level[plane_id], new Vector3(Planes[x, y].transform.position.x, Planes[x, y].transform.position.y, Planes[x, y].transform.position.z + 2.5f)
                            , Quaternion.Euler(0, 0, 0), Planes[x, y].transform);

                        if (UnityEngine.Random.Range(0, 6) == 5)
                        {
                            GameObject decal = Instantiate(Wall_decal_prefabs[UnityEngine.Random.Range(0, Wall_decal_prefabs.Count)], wall.transform.position, Quaternion.identity);
                            decal.transform.parent = wall.transform;
                            decal.transform.localRotation = Quaternion.Euler(-90, 0f, -90);
                            decal.transform.localPosition = new Vector3(0.305f, 2f, 0f);

                        }
                    }
                }
            }
        }
    }

    //! Генерация значений уровней
    IEnumerator generateDatas()
    {
        // Steps 1 to 3 each build count_level / 3 levels, one second apart, while the loader shows
        // t. List order matches id_level, so index 0 is the first level built.
        int t = 0;

        while (t < 5)
        {
            Main.hide_scripts.UpdateLoader(t);

            t++;
            switch (t)
            {
                case 1:
                    // Levels must be made in order: each call reads leveldatas.Count for its
                    // difficulty scaling and then appends.
                    for (int x = 0; x < count_level / 3; x++)
                    {
                        GenerateLevelData();
                    }
                    break;
                case 2:
                    for (int x = 0; x < count_level / 3; x++)
                    {
                        GenerateLevelData();
                    }
                    break;
                case 3:
                    for (int x = 0; x < count_level / 3; x++)
                    {
                        GenerateLevelData();
                    }
                    break;
                case 4:
                    // A six-step loader for the six steps that nextgenerate reports.
                    Main.hide_scripts.StartLoader(6, 0);
                    StartCoroutine(nextgenerate());
                    break;
            }

            // Ends right after starting nextgenerate, without the one-second wait, so the loop
            // bound of 5 is never reached.
            if (t == 4)
            {
                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }

    //! Дальнейшая генерция уровня
    IEnumerator nextgenerate()
    {
        // Six one-second steps build the level in dependency order: floors, towers, objects
        // (parented to floors), then walls (which read Planes) and the player spawn, then the
        // navmesh bake over the finished geometry, then the start of play.
        int t = 0;

        while (t < 7)
        {
            Main.hide_scripts.UpdateLoader(t);

            t++;

            if (t == 1)
            {
                GenerateLevelPlanes();
            }

            if (t == 2)
            {
                GenerateLevelTower();
            }

            if (t == 3)
            {
                GenerateObject();
            }

            if (t == 4)
            {
                GenerateLevelWall();

                // Спавн игрока в случайной комнате
                for (int i = 0; i < 1; i++)
                {

                    // Picks a random room centre that has floor code 1 and no object. A centre may
                    // hold code 2 or an object such as the start platform, in which case i--
                    // retries. The player lands in the middle of that cell at height 1.
                    int p = UnityEngine.Random.Range(0, room);

                    if (leveldatas[id_level].main_block[leveldatas[id_level].room_data[p].x, leveldatas[id_level].room_data[p].y] == 1)
                    {
                        if (leveldatas[id_level].object_block[leveldatas[id_level].room_data[p].x, leveldatas[id_level].room_data[p].y] == 0)
                        {
                            Main.pl.transform.position = new Vector3((5 * leveldatas[id_level].room_data[p].x) + 2.5f, 1, (5 * leveldatas[id_level].room_data[p].y) + 2.5f);
                        }
                        else
                        {
                            i--;
                        }
                    }
                    else
                    {
                        i--;
                    }
                }
            }

            if (t == 5)
            {
                // Baked only after floors, walls and objects exist, so the mesh matches the
                // finished level; DestroyLevel removes it.
                nms.BuildNavMesh();
            }

            if (t == 6)
            {
                Main.music_c.SetRandomMusic();

                Main.HideScreen(false, true);
                // Spawners collected in GenerateObject start only now, after the screen is shown
                // and the navmesh exists.
                for (int i = 0; i < spawns.Count; i++)
                {
                    spawns[i].StartSpawner();
                }

                if (!Main.flashlight.CheakOnOff() && Main.flashlight.energy > 0)
                {
                    Main.flashlight.OnOffFlashlight(false);
                }

                // The map receives the same leveldata that was just built.
                Main.pl_g.map.ld = leveldatas[id_level];
                Main.pl_g.map.StartGenerateMap();

                Main.pl_g.gameObject.SetActive(true);
                Main.pl.canmove = true;

                // start_pos is recorded after the spawn placement in step 4.
                Main.pl.start_pos = Main.pl.transform.position;

                // The clock resumes only now, so generation time is not counted.
                timer = true;
                Cursor.visible = false;

                if (Main.mobile)
                {
                    Main.pl_g.Android_input.SetActive(true);
                }

                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }


    //! Очищает сцену мира
    public void DestroyLevel()
    {
        // Clears loose items, decals and enemies, then each spawner's Spawned object, then the
        // spawner list so the next GenerateObject starts empty.
        Main.ClearItems();
        Main.ClearDecals();
        Main.mc.ClearEnemy();

        for (int i = 0; i < spawns.Count; i++)
        {
            if (spawns[i].Spawned != null)
            {
                Destroy(spawns[i].Spawned);
            }
        }
        spawns.Clear();

        // Removes the baked navmesh so the next bake starts fresh.
        nms.RemoveData();

        // Destroying each floor also removes the walls, decals and cell objects parented to it.
        // Planes and Tower must already be allocated, so this is valid only after a level has been
        // built. Unity's Destroy takes effect at the end of the frame.
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                if (Planes[x, y] != null)
                {
                    Destroy(Planes[x, y]);
                }
            }
        }

        for (int x = 0; x < size + 1; x++)
        {
            for (int y = 0; y < size + 1; y++)
            {
                if (Tower[x, y] != null)
                {
                    Destroy(Tower[x, y]);
                }
            }
        }

        // light_pos is cleared here and spawns above; GenerateObject refills both.
        light_pos.Clear();
    }

    //! Создаёт файл карты уровня в папке/файле для разработчика
    void GenerateLevelMap(leveldata ld, int count)
    {
        // One pixel per cell: floor is black and the start platform is blue, drawn over it; other
        // codes leave the pixel as created.
        Texture2D texture = new Texture2D(size, size, TextureFormat.RGB24, false);

        for (int i = 0; i < texture.width; i++)
        {
            for (int j = 0; j < texture.height; j++)
            {
                if (ld.main_block[i, j] == 1)
                {
                    texture.SetPixel(i, j, Color.black);
                }

                if (ld.object_block[i, j] == 1)
                {
                    texture.SetPixel(i, j, Color.blue);
                }
            }
        }

        texture.Apply();
        byte[] bytes = texture.EncodeToPNG();

        // Written to persistentDataPath as Level<count>.png; File.WriteAllBytes replaces any file
        // of the same name.
        File.WriteAllBytes((Application.persistentDataPath + "/Level" + count.ToString() + ".png"), bytes);
    }
}
