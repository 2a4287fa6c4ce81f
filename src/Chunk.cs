/*
 * Builds one 20×20 island chunk when it wakes, then marks its tiles over time. Awake picks an
 * island radius from the distance to MapManager. SpawnIsland fills matrix with a core square,
 * random border squares, two smoothing passes and rock props, and Redraw turns matrix into tile
 * objects kept in spawnedObjects. Chtone then walks spawnedObjects, using spawnedChtone as one
 * flag per tile, and rolls for each step MapManager has counted, spawning prefabs[2] on a tile
 * once a roll succeeds. SpawnIsland must run before Redraw, and Redraw before any Chtone pass,
 * because each reads what the one before it built.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chunk : MonoBehaviour
{
    public int chunkSize = 20;
    /// <summary>
    /// Grid indexed [x, y], with 0 for open tiles and 1 for island tiles; Redraw also uses each
    /// value as a prefab index.
    /// </summary>
    private int[,] matrix;

    public GameObject[] prefabs;
    private List<GameObject> spawnedObjects = new List<GameObject>();
    /// <summary>
    /// One flag per tile in spawnedObjects order (i * 20 + q), so it covers the whole grid only
    /// while chunkSize is 20.
    /// </summary>
    private bool[] spawnedChtone = new bool[400];

    /// <summary>
    /// Last MapManager.chtoneCounter value this chunk has rolled up to.
    /// </summary>
    private int chtoneCounter;


    private void Awake()
    {
        // Distance to MapManager in chunk widths of 20, clamped to 1..3; for example, a chunk 45
        // units away gets 2.25, cast to 2 below, giving radius 7.
        float power = (transform.position - MapManager.inst.transform.position).magnitude;
        power /= 20f;

        power = Mathf.Abs(power);

        if (power < 1f)
        {
            power = 1f;
        }
        else if(power > 3f)
        {
            power = 3f;
        }

        // The -10 offsets centre the grid on this chunk's position; radius is 8 near MapManager,
        // then 7 and 6 farther out.
        SpawnIsland(-10, -10, 9 - (int)power, 1f);
        Redraw(-10, -10, 1f);

        // The first pass runs at once, then one every chtoneSpeed seconds, using the speed read at
        // this moment.
        InvokeRepeating("Chtone", 0f, MapManager.inst.chtoneSpeed);
    }
    private void SpawnIsland(int x, int y, int radius, float margin)
    {
        matrix = new int[chunkSize, chunkSize];
        for(int i = 0; i < chunkSize; i++)
        {
            for(int q = 0; q < chunkSize; q++)
            {
                matrix[i, q] = 0;
            }
        }

        int chance = 25;
        // Radius 8 gives borderSize 3 and islandSize 4, so the core covers indices 4..15; radius 6
        // gives 5 and 6, a core of 6..13.
        int borderSize = 10 - radius + 1;

        if(radius == 6 && Chance(50))      //Вытянутый остров
        {
            // Here the core shrinks to 7..12, while border squares sit at index 3 and roll 35% per
            // spot.
            borderSize = 3;
            radius = 5;
            chance = 35;
        }

        int islandSize = chunkSize / 2 - radius + 2;

        for(int i = islandSize; i < chunkSize - islandSize; i++)   
        {
            for(int q = islandSize; q < chunkSize - islandSize; q++)     
            {
                matrix[i, q] = 1;
            }
        }
        // Each index along the four border lines rolls on its own; borderSize is at least 3, so
        // SpawnSquare's one-cell reach stays inside the grid.
        for (int i = borderSize; i < chunkSize - borderSize; i++)
        {
            if (Chance(chance))
            {
                SpawnSquare(i, borderSize);
            }
            if (Chance(chance))
            {
                SpawnSquare(i, chunkSize - borderSize - 1);
            }
            if (Chance(chance))
            {
                SpawnSquare(borderSize, i);
            }
            if (Chance(chance))
            {
                SpawnSquare(chunkSize - borderSize - 1, i);
            }
        }

        // Two in-place passes over interior cells using the four orthogonal neighbours: exactly
        // one neighbour clears a cell, and three or more fill an empty one. Later cells see
        // changes made earlier in the same pass.
        for (int o = 0; o < 2; o++)
        {
            for (int i = 1; i < chunkSize - 1; i++)
            {
                for (int q = 1; q < chunkSize - 1; q++)
                {
                    int neighbours = matrix[i - 1, q] + matrix[i + 1, q] + matrix[i, q - 1] + matrix[i, q + 1];
                    if (neighbours == 1)
                    {
                        matrix[i, q] = 0;
                    }

                    else if (neighbours >= 3 && matrix[i, q] == 0)
                    {
                        matrix[i, q] = 1;
                    }
                }
            }
        }

        // This is a float, so the Chance(float) overload is chosen and each island cell gets a 10%
        // roll, not 0.1%.
        float rockChance = 0.1f;

        for (int i = 1; i < chunkSize - 1; i++)
        {
            for (int q = 1; q < chunkSize - 1; q++)
            {
                if (matrix[i, q] == 1 && Chance(rockChance))
                {
                    Vector3 pos = new Vector3(i * margin + x + transform.position.x, q * margin + y + transform.position.y, 0);

                    // When the cell at i + 1 is also island, 30% of rocks use prefabs[3]; the rest
                    // pick prefabs[4] or prefabs[5].
                    if (matrix[i + 1, q] == 1 && Chance(30))
                    {
                        Instantiate(prefabs[3], pos, Quaternion.identity, transform);
                    }
                    else
                    {
                        Instantiate(prefabs[4 + Random.Range(0, 2)], pos, Quaternion.identity, transform);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Always sets a plus of five cells around (x, y), and sets each of the four corners on a 30%
    /// roll; callers must keep x and y one cell away from every edge.
    /// </summary>
    private void SpawnSquare(int x, int y)
    {
        if (Chance(30))
        {
            matrix[x - 1, y - 1] = 1;
        }

        matrix[x - 1, y] = 1;

        if(Chance(30))
        {
            matrix[x - 1, y + 1] = 1;
        }

        matrix[x, y - 1] = 1;
        matrix[x, y] = 1;
        matrix[x, y + 1] = 1;

        if (Chance(30))
        {
            matrix[x + 1, y - 1] = 1;
        }

        matrix[x + 1, y] = 1;

        if (Chance(30))
        {
            matrix[x + 1, y + 1] = 1;
        }
    }

    /// <summary>
    /// Percent roll: Random.Range(0, 100) returns 0..99, so Chance(30) is true 30 times in 100.
    /// </summary>
    private bool Chance(int chance)
    {
        return Random.Range(0, 100) < chance;
    }

    private void Redraw(float x, float y, float margin)
    {
        foreach (GameObject obj in spawnedObjects)
        {
            Destroy(obj);
        }

        spawnedObjects.Clear();

        for(int i = 0; i < chunkSize; i++)
        {
            for (int q = 0; q < chunkSize; q++)
            {
                Vector3 pos = new Vector3(i * margin + x + transform.position.x, q * margin + y + transform.position.y, 0);
                // A matrix value of 0 or 1 picks prefabs[0] or prefabs[1]. Tiles are added in
                // order i * chunkSize + q, the index that Chtone and spawnedChtone rely on.
                GameObject obj = Instantiate(prefabs[matrix[i, q]], pos, Quaternion.identity, transform);
                spawnedObjects.Add(obj);

                // Outer-ring tiles keep their prefab sprite, because the neighbour reads below
                // would leave the grid.
                if(i >= 1 && q >=1 && i + 1 != chunkSize && q + 1 != chunkSize)
                {
                    // Bit mask of island neighbours: 1 above (q + 1), 2 right, 4 below, 8 left;
                    // island to the right and below gives 2 + 4 = 6.
                    int tile = matrix[i, q + 1] + matrix[i + 1, q] * 2 + matrix[i, q - 1] * 4 + matrix[i - 1, q] * 8;

                    if (matrix[i, q] == 0)
                    {
                        DirtTile dirt = obj.GetComponent<DirtTile>();
                        if((tile == 4 || tile == 6 || tile == 12) && (matrix[i - 1, q - 1] == 0 || matrix[i + 1, q - 1] == 0))
                        {
                            // Island below (4, 6, 12) with an open lower diagonal gets sprite 2,
                            // flipped when the lower-left diagonal is open.
                            dirt.SetSprite(2, matrix[i - 1, q - 1] == 0);
                        }
                        else if (tile == 4 || tile == 6 || tile == 12)
                        {
                            dirt.SetSprite(Random.Range(0, 2), Chance(50));
                        }
                        else if ((tile == 1 || tile == 3 || tile == 9) && (matrix[i - 1, q + 1] == 0 || matrix[i + 1, q + 1] == 0))
                        {
                            // Island above (1, 3, 9) with an open upper diagonal gets sprite 4,
                            // flipped when the upper-left diagonal is island.
                            dirt.SetSprite(4, matrix[i - 1, q + 1] == 1);
                        }
                        else if (tile == 1 || tile == 3 || tile == 9 || tile == 5)
                        {
                            dirt.SetSprite(3, Chance(50));
                        }
                        else if (Chance(60))
                        {
                            // Any other open tile gets sprite 5 on a 60% roll; otherwise it keeps
                            // the prefab's sprite.
                            dirt.SetSprite(5, Chance(50));
                        }
                    }
                    else if (matrix[i, q] == 1)
                    {
                        DirtTile dirt = obj.GetComponent<DirtTile>();
                        // Island tiles change only at corners with island above and to the left
                        // (9, flipped) or above and to the right (3).
                        if (tile == 9)
                        {
                            dirt.SetSprite(1, true);
                        }
                        else if(tile == 3)
                        {
                            dirt.SetSprite(1, false);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// For each unmarked tile, rolls once for every MapManager step since the last call, until the
    /// tile is marked. Inside distance n the chance is 0.1 × dist / n, which is highest near the
    /// front; within n + 15 it is 1%.
    /// </summary>
    private void Chtone()
    {
        Vector3 pos = MapManager.inst.transform.position;
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            if (!spawnedChtone[i])
            {
                float dist = (spawnedObjects[i].transform.position - pos).magnitude;
                // Replays every step from this chunk's counter up to MapManager's, stopping once
                // the tile is marked; with equal counters, nothing rolls.
                for (int n = chtoneCounter; n < MapManager.inst.chtoneCounter && !spawnedChtone[i]; n++)
                {
                    // A tile 5 units away rolls 0.1 / (10 / 5) = 5% at step 10. At steps up to 5
                    // it falls to the 1% branch, and a tile more than 15 units past the step never
                    // rolls.
                    if (dist < n && Chance(0.1f / (n / dist)))
                    {
                        Instantiate(prefabs[2], spawnedObjects[i].transform);
                        spawnedChtone[i] = true;
                    }
                    else if (dist < n + 15 && Chance(0.01f))
                    {
                        Instantiate(prefabs[2], spawnedObjects[i].transform);
                        spawnedChtone[i] = true;
                    }
                }
            }
        }
        chtoneCounter = MapManager.inst.chtoneCounter;
    }
    /// <summary>
    /// Runs a pass each time the chunk is enabled, so steps counted in the meantime are rolled at
    /// once.
    /// </summary>
    private void OnEnable()
    {
        Chtone();
    }

    /// <summary>
    /// Probability roll in 0..1: Random.value &lt; 0.01 is true about once in 100.
    /// </summary>
    private bool Chance(float chance)
    {
        return Random.value < chance;
    }
}
