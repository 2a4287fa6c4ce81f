/*
 * At Start, gives this object's SpriteRenderer a random sprite from the array and a 50% chance of
 * a horizontal flip.
 */
using UnityEngine;

public class SpriteRandomizer : MonoBehaviour
{
    [SerializeField] Sprite[] sprites;

    private void Start()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[Random.Range(0, sprites.Length)];
        sr.flipX = Random.Range(0, 2) == 0;
    }
}
