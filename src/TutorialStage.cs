/*
 * Inspector-editable tutorial data: each stage holds a camera target, an arrow point, an unlock
 * level, a building type and a list of objectives, each pairing an action kind with a tutorial ID
 * and message index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialObjective {
		public enum TutorialObjectiveTypes{CenterCamera,ShowArrowHUD,ShowArrowWorld,DisableArrow,ShowTutorial,ShowMessage,OpenMenu,CloseMenu,EnableGame,DisableHUD,EnableHUD,OpenOrdersMenu,MoveBuildingPlacer}
	public TutorialObjectiveTypes tutorialType;
	public TutorialManager.TutorialType tutorialID;
	/// <summary>
	/// Starts at 2 for each newly created objective.
	/// </summary>
	public int messageID = 2;
}
[System.Serializable]
public class TutorialStage {
	public string tutorialNameEditor =  string.Empty;
	public Transform cameraTarget;
	public Transform arrowPoint;
    public int levelUnlockTutorial;
    [HideInInspector]
    public int currentTypeID;
    public MapController.ObjectTypes buildingType;
	public List<TutorialObjective> objectives = new List<TutorialObjective>();
}
