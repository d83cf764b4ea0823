/*
 * Contract for a tutorial script: Init receives the scene, and Restart rebuilds the tutorial.
 */
using UnityEngine;

public abstract class TutorialScript : MonoBehaviour
{
    public abstract void Init(Scene scene);
    public abstract void Restart();
}
