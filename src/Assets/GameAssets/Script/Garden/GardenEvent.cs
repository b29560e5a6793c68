/*
 * Concrete UnityEvent whose listeners receive the affected garden decoration.
 */
using UnityEngine.Events;

public class GardenEvent : UnityEvent<IGardenDecoration>
{
}
