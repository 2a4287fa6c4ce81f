/*
 * Keeps a 100×100 grid of generated chunks centred on index 50 and spawns any missing neighbour of
 * the player's chunk each physics step. It also raises a counter every chtoneSpeed seconds, which
 * chunks use for their timed marking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
    [SerializeField] GameObject chunkPrefab;
    [SerializeField] GameObject player;

    public static MapManager inst;

    public float chtoneSpeed = 5f;
    public float chtoneDistance;
    public int chtoneCounter;

    private bool[,] chunkGenerated = new bool[100, 100];
    private int playerChunkCoordX = 50, playerChunkCoordY = 50;

    int[] dx = { -1, -1, -1, 0, 0, 1, 1, 1 },
        dy = { -1, 0, 1, 1, -1, -1, 0, 1 };
    private void Awake()
    {
        // Set before the first Instantiate, because a chunk's Awake runs inside Instantiate and
        // reads MapManager.inst.
        inst = this;
        Instantiate(chunkPrefab, transform);
        chunkGenerated[50, 50] = true;

        InvokeRepeating("Chtone", chtoneSpeed, chtoneSpeed);
    }

    private void FixedUpdate()
    {
        int x = (int)(player.transform.position.x / 10), y = (int)(player.transform.position.y / 10);
        // Position tenths are halved, rounding away from zero: x of 25 gives 2 → 51, 15 gives 1 →
        // 51, and -15 gives -1 → 49. Chunk k sits at (k - 50) * 20.
        playerChunkCoordX = 50 + x / 2 + x % 2;
        playerChunkCoordY = 50 + y / 2 + y % 2;

        for(int i = 0; i < 8; i++)
        {
            if (!chunkGenerated[playerChunkCoordX + dx[i], playerChunkCoordY + dy[i]])
            {
                Vector3 pos = new Vector3((playerChunkCoordX + dx[i] - 50) * 20, (playerChunkCoordY + dy[i] - 50) * 20, 0);
                Instantiate(chunkPrefab, pos, Quaternion.identity, transform);
                chunkGenerated[playerChunkCoordX + dx[i], playerChunkCoordY + dy[i]] = true;
            }
        }
    }

    private void Chtone()
    {
        chtoneDistance += 1;
        chtoneCounter += 1;
    }
}
