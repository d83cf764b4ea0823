/*
 * Abstract base for missions that MissionHolder initialises and MissionState activates and
 * queries.
 */
using UnityEngine;

public abstract class Mission : MonoBehaviour {
    public abstract void Init(Scene scene);

    public abstract bool HasMoreMissions();

    public abstract void Run();

    public abstract void OnMissionActivated();

    public abstract int GetCurrentProgress();
}
