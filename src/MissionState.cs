/*
 * Tracks each mission's status and the single active mission, storing the statuses as JSON and the
 * active mission, its end time and an activation counter in PlayerPrefs. Statuses move forward
 * through the Mark methods; marking a mission ready to announce or unlock activates it when none
 * is active, the cooldown after the last mission has passed and missions are enabled, and resuming
 * the app activates a pending mission under the same timing rule. A coroutine checks every second
 * and clears the active mission once its time is up. Observers follow changes through the two
 * static events.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Serialized with JsonUtility as one list, holding an entry for each mission whose status has ever
/// been set.
/// </summary>
[Serializable]
internal class MissionData {
    public List<MissionEntry> entries = new List<MissionEntry>();
}

/// <summary>
/// missionId holds the MissionId name as text, which is how GetMissionStatus and SetMissionStatus
/// match entries.
/// </summary>
[Serializable]
internal class MissionEntry {
    public String missionId;
    public MissionStatus missionStatus;
}

public class MissionState : MonoBehaviour {

    public static event Action OnActiveMissionChanged;
    public static event Action<MissionId, MissionStatus> OnMissionStatusChanged;

    private MissionData mMissionData;
    private DateTime? mTimeWhenMissionEnds;
    private MissionId? mActiveMissionId;

    /// <summary>
    /// Example: a mission activated at 08:00 ends at 02:00 the next day, and with the 360-minute
    /// cooldown the next one can activate from 08:00 on.
    /// </summary>
    private const int MISSION_DURATION_IN_MINUTES = 1080;
    private const int MISSION_COOLDOWN_TIME_IN_MINUTES = 6 * 60;

    private const string MISSION_STATE_KEY = "missionState";
    private const string MISSION_INDEX_KEY = "missionIndex";
    private const string ACTIVE_MISSION_KEY = "activeMissionId";
    private const string END_OF_MISSION_KEY = "timeWhenMissionEnds";

    private static MissionState smInstance;
    public static MissionState Instance
    {
        get { return smInstance; }
    }

    public void MarkMissionReadyForAnnouncement(MissionId missionId)
    {
        if (GetMissionStatus(missionId) == MissionStatus.Unannounced)
        {
            SetMissionStatus(missionId, MissionStatus.ReadyToAnnounce);

            if (!HasActiveMission() && HasCooldownPeriodExpired())
            {
                ActivateMission(missionId);
            }
        }
    }

    public void MarkMissionAnnounced(MissionId missionId)
    {
        if (GetMissionStatus(missionId) == MissionStatus.ReadyToAnnounce)
        {
            SetMissionStatus(missionId, MissionStatus.Announced);
        }
    }

    public void MarkMissionReadyToUnlock(MissionId missionId)
    {
        // Relies on MissionStatus being declared in progression order: any earlier status is
        // raised to ReadyToUnlock, later ones are left alone.
        if (GetMissionStatus(missionId) < MissionStatus.ReadyToUnlock)
        {
            SetMissionStatus(missionId, MissionStatus.ReadyToUnlock);

            if (!HasActiveMission() && HasCooldownPeriodExpired())
            {
                ActivateMission(missionId);
            }
        }
    }

    public void MarkMissionUnlocked(MissionId missionId)
    {
        SetMissionStatus(missionId, MissionStatus.Unlocked);
    }

    public void MarkReadyToAwardPrice(MissionId missionId)
    {
        SetMissionStatus(missionId, MissionStatus.ReadyToAwardPrice);
    }

    public void MarkPriceAwarded(MissionId missionId)
    {
        SetMissionStatus(missionId, MissionStatus.PriceAwarded);

        // Deactivate the mission once the price is awarded
        if (missionId == ActiveMissionId)
        {
            ActiveMissionId = null;
        }
    }

    public TimeSpan RemainingTime
    {
        get
        {
            TimeSpan difference = TimeWhenMissionEnds - DateTime.Now;
            // Clamped to zero once the end time has passed, which DetectExpiredMission uses as its
            // expiry signal.
            return difference.CompareTo(TimeSpan.Zero) >= 0 ? difference : TimeSpan.Zero;
        }
    }

    private DateTime TimeWhenMissionEnds
    {
        get
        {
            // Loaded once from PlayerPrefs on first read; a missing or unparsable value becomes
            // DateTime.MinValue, which reads as long expired and past its cooldown.
            if (!mTimeWhenMissionEnds.HasValue)
            {
                try
                {
                    mTimeWhenMissionEnds = DateTime.Parse(PlayerPrefs.GetString(END_OF_MISSION_KEY));
                }
                catch (Exception)
                {
                    mTimeWhenMissionEnds = DateTime.MinValue;
                }
            }

            return mTimeWhenMissionEnds.Value;
        }
        set
        {
            // Writes only on a change; the stored text is read back by DateTime.Parse above.
            if (mTimeWhenMissionEnds != value)
            {
                mTimeWhenMissionEnds = value;
                PlayerPrefs.SetString(END_OF_MISSION_KEY, value.ToString());
            }
        }
    }

    public bool HasActiveMission()
    {
        return ActiveMissionId != null;
    }

    public MissionId? ActiveMissionId
    {
        get { return mActiveMissionId; }
        private set
        {
            // Assigning the same value again neither writes PlayerPrefs nor raises
            // OnActiveMissionChanged.
            if (value == mActiveMissionId)
            {
                return;
            }

            mActiveMissionId = value;
            if (value != null)
            {
                PlayerPrefs.SetString(ACTIVE_MISSION_KEY, value.ToString());
            }
            else
            {
                // An empty string is stored for no mission; Awake's Enum.Parse fails on it and
                // leaves the field null.
                PlayerPrefs.SetString(ACTIVE_MISSION_KEY, string.Empty);
            }

            if (OnActiveMissionChanged != null)
            {
                OnActiveMissionChanged();
            }
        }
    }

    public int MissionIndex
    {
        get { return PlayerPrefs.GetInt(MISSION_INDEX_KEY, 0); }
        private set { PlayerPrefs.SetInt(MISSION_INDEX_KEY, value); }
    }

    public MissionStatus GetMissionStatus(MissionId missionId)
    {
        // A mission with no stored entry counts as Unannounced; only SetMissionStatus creates
        // entries.
        int index = mMissionData.entries.FindIndex(item => item.missionId == missionId.ToString());
        if (index == -1)
        {
            return MissionStatus.Unannounced;
        }

        return mMissionData.entries[index].missionStatus;
    }

    private void ActivateMission(MissionId missionId)
    {
        // With missions disabled in MissionConfig nothing changes here, and the mission keeps its
        // new status without becoming active.
        if (!MissionConfig.Instance.IsEnabled())
        {
            return;
        }

        ActiveMissionId = missionId;
        TimeWhenMissionEnds = DateTime.Now + TimeSpan.FromMinutes(MISSION_DURATION_IN_MINUTES);
        // Counts activations across all missions; it is separate from HarmlessSpreeMission's own
        // level-set index.
        MissionIndex++;

        Mission mission = MissionHolder.Instance.GetMission(missionId);
        // Called after the end time is set so the mission starts a new round, e.g.
        // HarmlessSpreeMission moves to its next level set and zeroes progress.
        mission.OnMissionActivated();
    }

    private void SetMissionStatus(MissionId missionId, MissionStatus status)
    {
        int index = mMissionData.entries.FindIndex(item => item.missionId == missionId.ToString());
        if (index == -1)
        {
            mMissionData.entries.Add(new MissionEntry { missionId = missionId.ToString() });
            index = mMissionData.entries.Count - 1;
        }

        mMissionData.entries[index].missionStatus = status;
        // The whole list is rewritten on each change, then listeners get the mission and its new
        // status.
        PlayerPrefs.SetString(MISSION_STATE_KEY, JsonUtility.ToJson(mMissionData));

        if (OnMissionStatusChanged != null)
        {
            OnMissionStatusChanged(missionId, status);
        }
    }

    private bool HasCooldownPeriodExpired()
    {
        return DateTime.Now >= TimeWhenMissionEnds + TimeSpan.FromMinutes(MISSION_COOLDOWN_TIME_IN_MINUTES);
    }

    private void Awake()
    {
        smInstance = this;

        // An empty object when nothing is stored, so entries keep their empty list on a first run.
        mMissionData = JsonUtility.FromJson<MissionData>(PlayerPrefs.GetString(MISSION_STATE_KEY, "{}"));
        try
        {
            // Set on the field rather than the property, so loading raises no
            // OnActiveMissionChanged.
            mActiveMissionId = Enum.Parse(typeof(MissionId), PlayerPrefs.GetString(ACTIVE_MISSION_KEY)) as MissionId?;
        }
        catch (Exception) { }

        StartCoroutine(DetectExpiredMission());
    }

    private IEnumerator DetectExpiredMission()
    {
        while (true)
        {
            // Also clears an active mission restored in Awake whose time ran out while the app was
            // closed.
            if (RemainingTime == TimeSpan.Zero)
            {
                ActiveMissionId = null;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            return;
        }

        if (!HasActiveMission() && HasCooldownPeriodExpired())
        {
            ActivatePendingMission();
        }
    }

    private void ActivatePendingMission()
    {
        MissionId? missionId = FindMissionToActivate();
        if (missionId == null)
        {
            return;
        }

        Mission mission = MissionHolder.Instance.GetMission(missionId.Value);
        // The chosen mission is set to Unlocked before activation, even one that was only ready to
        // be announced.
        SetMissionStatus(missionId.Value, MissionStatus.Unlocked);
        ActivateMission(missionId.Value);
    }

    /// <summary>
    /// Priority: the first mission in enum order that is ready to announce, else the first ready to
    /// unlock, else a random repeatable one; null when none fits.
    /// </summary>
    private MissionId? FindMissionToActivate()
    {
        // Assumes MissionId values run from zero up to one less than the number of names.
        int missionCount = Enum.GetNames(typeof(MissionId)).Length;
        for (int i = 0; i < missionCount; i++)
        {
            MissionId missionId = (MissionId)i;
            MissionStatus status = GetMissionStatus(missionId);
            if (status == MissionStatus.ReadyToAnnounce)
            {
                return missionId;
            }
        }

        for (int i = 0; i < missionCount; i++)
        {
            MissionId missionId = (MissionId)i;
            MissionStatus status = GetMissionStatus(missionId);
            if (status == MissionStatus.ReadyToUnlock)
            {
                return missionId;
            }
        }

        // Missions at Unlocked or beyond that still offer more rounds are candidates; Random.Range
        // with ints excludes the upper bound, so each candidate can be picked.
        List<MissionId> missionsWithMoreMissions = new List<MissionId>();
        for (int i = 0; i < missionCount; i++)
        {
            MissionId missionId = (MissionId)i;
            MissionStatus status = GetMissionStatus(missionId);
            Mission mission = MissionHolder.Instance.GetMission(missionId);
            if (status >= MissionStatus.Unlocked && mission.HasMoreMissions())
            {
                missionsWithMoreMissions.Add(missionId);
            }
        }

        if (missionsWithMoreMissions.Count > 0)
        {
            return missionsWithMoreMissions[UnityEngine.Random.Range(0, missionsWithMoreMissions.Count)];
        }

        return null;
    }
}
