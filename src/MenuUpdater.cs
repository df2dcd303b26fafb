using UnityEngine;

//This class is need in some UI instances, since the UI created is done before the MissionManager has started it's first update
public class MenuUpdater : MonoBehaviour {

    void OnEnable()
    {
        // The null check lets this run when enabled before MissionManager exists. Nothing is
        // refreshed in that case.
        if (MissionManager.Instance() != null)
        {
            MissionManager.Instance().UpdateCurrentMissionsUI();
        }
    }
}
