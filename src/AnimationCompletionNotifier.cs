/*
 * Forwards its two public methods to AnimationCompletionEvent; the obstacle variant first looks up
 * this game object's Animator so listeners can tell which animation ended.
 */
using UnityEngine;

public class AnimationCompletionNotifier : MonoBehaviour
{
    public void OnAnimationComplete()
    {
        AnimationCompletionEvent.NotifyAnimationComplete();
    }

    public void OnObstacleAnimationComplete()
    {
        var animator = gameObject.GetComponent<Animator>();
        AnimationCompletionEvent.NotifyObstacleAnimationComplete(animator);
    }
}
