using UnityEngine;

//script to make sure achivement list has UI update when tab is open
public class AchivementUpdater : MonoBehaviour {

    public AchivementList achivementList;

    /// <summary>
    /// Runs each time this object is enabled, so progress is current whenever the tab is opened.
    /// </summary>
    void OnEnable()
    {
        achivementList.UpdateAllDynamicUI();
    }
}
