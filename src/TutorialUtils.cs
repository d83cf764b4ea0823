/*
 * Recursively sets the layer of a transform's game object and of every descendant, parent first.
 */
using UnityEngine;

public class TutorialUtils
{
    public static void MoveGameObjectsToLayer(Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            MoveGameObjectsToLayer(transform.GetChild(i), layer);
        }
    }
}
