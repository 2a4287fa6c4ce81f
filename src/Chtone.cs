/*
 * Turns the light sprite on ten seconds after Start unless Disable ran first. Enable and Disable
 * set the blocking flag and switch the light at once.
 */
using UnityEngine;

public class Chtone : MonoBehaviour
{
    [SerializeField] SpriteRenderer lightSprite;

    private bool disabled;

    void Start()
    {
        Invoke("Blast", 10f);
    }


    
    void Blast()
    {
        if (disabled)
        {
            return;
        }
        
        lightSprite.gameObject.SetActive(true);
    }

    public void Enable()
    {
        disabled = false;
        lightSprite.gameObject.SetActive(true);
    }

    public void Disable()
    {
        disabled = true;
        lightSprite.gameObject.SetActive(false);
    }
}
