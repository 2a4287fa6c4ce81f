/*
 * Global static events that any script can invoke or subscribe to; item pickup, throw and destroy
 * pass the Usable involved, while level end and damage carry no argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core
{
    public static class Events
    {
        public static readonly UnityEvent<Objects.Usable> OnPickUpItem = new UnityEvent<Objects.Usable>();
        public static readonly UnityEvent<Objects.Usable> OnThrowItem = new UnityEvent<Objects.Usable>();
        public static readonly UnityEvent<Objects.Usable> OnItemDestroy = new UnityEvent<Objects.Usable>();
        public static readonly UnityEvent OnEndLevel = new UnityEvent();
        public static readonly UnityEvent OnTakeDamage = new UnityEvent();
    }
}
