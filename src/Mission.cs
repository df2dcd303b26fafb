/*
 * Holds one mission's reward kind and amount, requirement, unlock level, ID, completion and
 * looping flags, and its sub-missions, with a method to copy the definition fields from another
 * mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission {

    public enum MissionRewardType
    { 
        Coins,
        Gems,
        Xp
    }

    public MissionRewardType rewardType;
    public int rewardValue;
    public int missionRequirement;
    public string missionName;
    public int levelUnlock;
    public int missionID;
    public bool hasCompletedMission;

    public bool isLooping;//Does the mission update automatically after having rewarded    

    public List<SubMission> subMissions = new List<SubMission>();

    /// <summary>
    /// Copies only the six definition fields. hasCompletedMission, isLooping and subMissions keep
    /// this instance's own values.
    /// </summary>
    public void CopyMissionValues(Mission cloneMission)
    {
        rewardType = cloneMission.rewardType;
        rewardValue = cloneMission.rewardValue;
        missionRequirement = cloneMission.missionRequirement;
        missionName = cloneMission.missionName;
        levelUnlock = cloneMission.levelUnlock;
        missionID = cloneMission.missionID;
    }
}
