/*
 * Shows the name of the item the player is holding in a text label, and clears the label whenever
 * nothing is held.
 */
using Player;
using TMPro;
using UnityEngine;

namespace UI
{
    public class CurrentItemIcon : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI label;

        private PlayerPickup _pickup;

        private void Start()
        {
            // Looked up once, so Update relies on a PlayerPickup being in the scene at startup.
            _pickup = FindObjectOfType<PlayerPickup>();
        }

        private void Update()
        {
            // Checked every frame, so the label follows picks and drops without any event.
            if (!_pickup.PickedItem)
            {
                label.text = "";

                return;
            }

            label.text = _pickup.PickedItem.Name;
        }
    }
}
