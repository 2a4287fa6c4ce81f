/*
 * Sets its SpriteRenderer's sprite and flip on request; the renderer is cached in Awake, so calls
 * made right after Instantiate work.
 */
using UnityEngine;

public class DirtTile : MonoBehaviour
{
    public Sprite[] sprites;
    private SpriteRenderer sr;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    public void SetSprite(int sprite, bool flip)
    {
        sr.sprite = sprites[sprite];
        sr.flipX = flip;
    }
}
