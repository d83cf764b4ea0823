/*
 * Static relay that lets animation callbacks reach game systems: each Notify method raises its
 * event only when it has subscribers, and the obstacle variant passes on the Animator that
 * finished.
 */
using UnityEngine;

public static class AnimationCompletionEvent
{
    public static event System.Action OnAnimationComplete;
    public static event System.Action<Animator> OnObstacleAnimationComplete;

    public static void NotifyAnimationComplete()
    {
        if(OnAnimationComplete != null)
        {
            OnAnimationComplete();
        }
    }

    public static void NotifyObstacleAnimationComplete(Animator animator)
    {
        if (OnObstacleAnimationComplete != null)
        {
            OnObstacleAnimationComplete(animator);
        }
    }
}
