/*
 * Activates chunkHolder while this object's renderer is seen by any camera, and deactivates it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChunkOptimizer : MonoBehaviour
{
    public GameObject chunkHolder;

    void OnBecameInvisible()
    {
        chunkHolder.SetActive(false);
    }

    void OnBecameVisible()
    {
        chunkHolder.SetActive(true);
    }
}
