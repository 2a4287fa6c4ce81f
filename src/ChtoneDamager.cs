/*
 * Deals one point of player damage 0.2 seconds after the player's non-trigger collider enters this
 * trigger, unless the player has left by then.
 */
using Player;
using UnityEngine;

public class ChtoneDamager : MonoBehaviour
{
    private bool damage;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && !collision.isTrigger)
        {
            damage = true;

            Invoke("DamagePlayer", 0.2f);
        }
    }
    private void DamagePlayer()
    {
        if (!damage)
        {
            return;
        }

        PlayerStats.inst.ReduceHealth(1);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any Player-tagged collider that leaves clears the flag, whether or not it is a trigger.
        if (collision.tag == "Player")
        {
            damage = false;
        }
    }
}
