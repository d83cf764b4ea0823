/*
 * Holds the scene's missions as a singleton set in Awake and passes the scene to each mission's
 * Init.
 */
using UnityEngine;

public class MissionHolder : MonoBehaviour {

    private static MissionHolder smInstance;
    public static MissionHolder Instance
    {
        get { return smInstance; }
    }

    [SerializeField]
    private Mission[] mMissions;

    public void Init(Scene scene)
    {
        foreach (Mission mission in mMissions)
        {
            mission.Init(scene);
        }
    }

    public Mission GetMission(MissionId missionId)
    {
        // Indexes by the MissionId's integer value, so the serialized array must follow the enum's
        // order.
        return mMissions[(int) missionId];
    }

    private void Awake()
    {
        smInstance = this;
    }
}
