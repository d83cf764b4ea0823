/*
 * MonoBehaviour that forwards OnChestOpened calls to the static chest-open event.
 */
using UnityEngine;

public class ChestOpenNotifier : MonoBehaviour
{
    public void OnChestOpened()
    {
        ChestOpenAnimationEvent.NotifyChestOpened();
    }
}
