/*
 * Drives a staged tutorial. Each TutorialStage holds a list of objectives; currentTutorialStage
 * picks the stage and that stage's currentTypeID picks the objective. NextObjective performs the
 * current objective. Objectives that finish at once call CompleteStageObjective, which advances
 * and calls NextObjective again, so such runs chain in a single call; the others wait for an event
 * method (camera finished, menu opened or closed, popup or message done). A stage whose unlock
 * level is above the player's level is held until LeveledUpEvent. Progress is saved to and loaded
 * from an XmlDocument, and SetTutorialStageToLevel jumps to a level and marks earlier popups as
 * seen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class TutorialManager : MonoBehaviour {
    public enum TutorialType{ CowFeed, CowBrush, CowCollect, PlaceBuilding, QueueBuilding, CropMenu, BugCatch, MetalDetector, Tree};

    /// <summary>
    /// The stages in order. An index equal to Count, with isFinishedTutorial set, means the
    /// tutorial is over; the event methods index this list without a range check and rely on that
    /// flag.
    /// </summary>
    public List<TutorialStage> tutorailStages = new List<TutorialStage>();

    public static bool isTutorialBuildings;
    public static bool isTutorialCamera = false;
    public static TutorialManager managerInstance;

    /// <summary>
    /// Indexed by TutorialType. Each object's name is the PlayerPrefs key that marks that popup as
    /// seen when nonzero.
    /// </summary>
    public GameObject[] tutorialObjects;
    private int currentTutorialStage = 0;
    public CameraMover cameraMover;
    public Transform arrowWorld;
    public Transform arrowHUD;

    [HideInInspector]
    public bool isFinishedTutorial;

    /// <summary>
    /// Set when NextObjective meets a stage above the player's level. LeveledUpEvent only retries
    /// while this is set.
    /// </summary>
    private bool didFailShowingTutorial = false;


    //Scope set in the inpecter
    public CreateBuilding createBuilding;

    /// <summary>
    /// Logs an error but still returns null when no instance has run Awake; the latest Awake wins.
    /// </summary>
    public static TutorialManager Instance()
    {
        if (managerInstance == null)
        {
            Debug.LogError("Haven't Assigned TutorialManager");
        }
        return managerInstance;
    }

    void Awake()
    {
        // Statics survive scene loads, so this is reset for each new manager.
        isTutorialCamera = false;
        managerInstance = this;
    }
    

	// Use this for initialization
	void Start () {
	
	}

    public bool ShowTutorial(TutorialManager.TutorialType tutorialID)
    {
        // Casting the enum gives the array index, e.g. CowBrush is 1.
        string tutorialName = tutorialObjects[(int) tutorialID].name;



        // 0 is also what GetInt returns for a missing key, so an unseen popup shows. When it is
        // not shown, the foreground menu queue moves on instead and the method returns false.
        if (PlayerPrefs.GetInt(tutorialName) == 0)
        {
            if(!LevelCheat.Instance().disableLevelPopups){
                tutorialObjects[(int)tutorialID].SetActive(true);
                return true;
            }else{
                ForegroundMenus.Instance().NextMenu();
            }
        }else{
                ForegroundMenus.Instance().NextMenu ();
            }
        return false;
    }
    
    public void HideAllTutorial()
    {
        for (int i = 0; i < tutorialObjects.Length; i++)
        {
            // Only active popups are closed, each through its own next button with ID 0.
            if (tutorialObjects[i].activeSelf)
            {
                TutorialNextButton tutorialButton = tutorialObjects[i].GetComponentInChildren<TutorialNextButton>();
                if (tutorialButton != null)
                {
                    tutorialButton.NextTutorial(0);
                }
                
            }
        }

    }

    private void TutorialStates(bool activeState)
    {
    }

    public MapController.ObjectTypes GetCurrentBuildingType()
    {
        if (!isFinishedTutorial && currentTutorialStage < tutorailStages.Count)
        {
            return tutorailStages[currentTutorialStage].buildingType;
        }
        // Netural when the tutorial is finished or past the last stage.
        return MapController.ObjectTypes.Netural;
    }


    public void LeveledUpEvent()
    {
        // Only retries a stage that NextObjective held back for level; otherwise a level-up does
        // nothing here.
        if (!isFinishedTutorial && currentTutorialStage < tutorailStages.Count && didFailShowingTutorial)
        {
            int unlockLevelTutorial = tutorailStages[currentTutorialStage].levelUnlockTutorial;
            if (LevelUpSystem.Instance().currentLevel >= unlockLevelTutorial)
            {
                // Cleared first: the held stage runs once, not again at every later level-up.
                didFailShowingTutorial = false;
                NextObjective();
            }
        }
    }
    


    IEnumerator DisableArrowDelayed()
    {
        // The arrows are hidden one second later, after the following objectives have already run.
        yield return new WaitForSeconds(1);
        arrowWorld.gameObject.SetActive(false);
        arrowHUD.gameObject.SetActive(false);
    }
    public void NextObjective()
    {
        // Does nothing when finished. For a stage above the player's level it sets
        // didFailShowingTutorial and waits for LeveledUpEvent. OpenMenu and CloseMenu have no case
        // here and just wait for their events.
        if (!isFinishedTutorial && currentTutorialStage < tutorailStages.Count)
        {
            int unlockLevelTutorial = tutorailStages[currentTutorialStage].levelUnlockTutorial;
            if (LevelUpSystem.Instance().currentLevel >= unlockLevelTutorial)
            {
              
                TutorialStage currentTutorial = tutorailStages[currentTutorialStage];
                TutorialObjective objective = currentTutorial.objectives[currentTutorial.currentTypeID];
                switch (objective.tutorialType)
                {
                    case TutorialObjective.TutorialObjectiveTypes.CenterCamera:
                        // For a cow-house stage the target is found at run time: the first Animal
                        // returned whose parent name contains "Cow", using that parent's
                        // MapObjects child for both camera and arrow. If none matches, the stage's
                        // stored target is kept.
                        if (currentTutorial.buildingType == MapController.ObjectTypes.CowHouse)
                        {
                            Animal[] animalObjects = (Animal[])FindObjectsOfType(typeof(Animal));
                            for (int i = 0; i < animalObjects.Length; i++)
                            {
                                if (animalObjects[i].transform.parent.name.Contains("Cow"))
                                {
                                    Transform cowTransform = animalObjects[i].transform.parent.FindChild("MapObjects");
                                    currentTutorial.cameraTarget = cowTransform;
                                    currentTutorial.arrowPoint = cowTransform;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Only stage 0 snaps the camera to the target first. StartMove below
                            // runs for every stage, and FinishCameraEvent completes the objective.
                            if (currentTutorialStage == 0)
                            {
                                cameraMover.setCameraTransform(currentTutorial.cameraTarget);
                            }
                        }
                        cameraMover.cameraLocation = currentTutorial.cameraTarget;
                        cameraMover.StartMove();

                        break;
                    case TutorialObjective.TutorialObjectiveTypes.DisableArrow:

                        StartCoroutine(DisableArrowDelayed());
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.DisableArrow);

                        break;
                    case TutorialObjective.TutorialObjectiveTypes.ShowArrowHUD:
                        arrowHUD.gameObject.SetActive(true);
                        // Parenting under arrowPoint and zeroing the local position puts the arrow
                        // on that point. A null arrowPoint moves the arrow to the scene root and
                        // leaves its rotation unchanged.
                        arrowHUD.parent = currentTutorial.arrowPoint;
                        arrowHUD.transform.localPosition = Vector3.zero;
                        if (currentTutorial.arrowPoint != null)
                        {
                            arrowHUD.rotation = currentTutorial.arrowPoint.localRotation;
                        }

                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowArrowHUD);
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.ShowArrowWorld:

                        arrowWorld.gameObject.SetActive(true);
                        // Takes x and y from arrowPoint but keeps the arrow's own z depth.
                        arrowWorld.position = new Vector3(currentTutorial.arrowPoint.position.x, currentTutorial.arrowPoint.position.y, arrowWorld.transform.position.z);
                        arrowWorld.transform.rotation = currentTutorial.arrowPoint.rotation;
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowArrowWorld);
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.ShowMessage:
                        // Messages are looked up at messageID minus 2, e.g. 7 reads entry 5, and
                        // MessageCompleteEvent uses the same offset. A missing message completes
                        // the objective at once instead of waiting.
                        MessagesSheetLoader.MessageData messageData = MessagesManager.Instance().GetMessageWithID(objective.messageID-2);
                        if (messageData != null)
                        {
                            ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Message, TutorialManager.TutorialType.BugCatch, messageData, true));
                        }else{
                            print("No Message Data");
                            CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowMessage);
                        }
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.ShowTutorial:
                        // A CowFeed popup is pushed only for a cow-house stage with a cow Animal
                        // in Waiting state. Otherwise nothing is pushed and the objective stays
                        // pending until TutorialCompleteEvent.
                        if (objective.tutorialID == TutorialManager.TutorialType.CowFeed)
                        {
                            Animal animalObject = null;
                            if (currentTutorial.buildingType == MapController.ObjectTypes.CowHouse)
                            {
                                Animal[] animalObjects = (Animal[])FindObjectsOfType(typeof(Animal));
                                for (int i = 0; i < animalObjects.Length; i++)
                                {
                                    if (animalObjects[i].transform.parent.name.Contains("Cow"))
                                    {
                                        animalObject = animalObjects[i];
                                        break;
                                    }
                                }
                            }
                            if (animalObject != null)
                            {
                                if ((animalObject.animalState == Animal.AnimalStates.Waiting))
                                {
                                    ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, objective.tutorialID, null, true));
                                }
                            }
                        }
                        else
                        {
                            // Open popups are advanced away before the new one is queued.
                            Instance().HideAllTutorial();
                            ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, objective.tutorialID, null, true));
                        }
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.EnableGame:
                        TutorialStates(false);
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.EnableGame);
                        break;

                    case TutorialObjective.TutorialObjectiveTypes.DisableHUD:
                        // isTutorialCamera is static, so other classes see this flag while the HUD
                        // is off.
                        isTutorialCamera = true;
                        HUDController.Instance().DisableHUD();
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.DisableHUD);
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.EnableHUD:
                        isTutorialCamera = false;
                        HUDController.Instance().EnableHUD();
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.EnableHUD);
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.OpenOrdersMenu:
                        // Completed whether or not the orders menu actually opened.
                        OpenOrdersMenu();
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.OpenOrdersMenu);
                        break;
                    case TutorialObjective.TutorialObjectiveTypes.MoveBuildingPlacer:
                        // MoveBuildingPlacer completes the objective itself.
                        MoveBuildingPlacer();
                        break;
                }

            }
            else
            {
                didFailShowingTutorial = true;
            }
            
        }
    }

    public void SetTutorialStageToLevel(int level)
    {
        for (int i = 0; i < tutorailStages.Count; i++)
        {
            // Marks each stage's popup as seen, up to and including the first stage whose unlock
            // level is above level, and makes that stage current. E.g. unlock levels 1,1,3,5 with
            // level 3: stages 0 to 2 are marked and passed, and stage 3 is marked and becomes
            // current. The stage index is used as the tutorialObjects index, clamped to its last
            // entry.
            if (tutorailStages[i].levelUnlockTutorial > level)
            {
                currentTutorialStage = i;

                string popupString;
                if(i < Instance().tutorialObjects.Length){
                    popupString = Instance().tutorialObjects[i].name;
                }else{
                    popupString = Instance().tutorialObjects[Instance().tutorialObjects.Length-1].name;
                }
                PlayerPrefs.SetInt(popupString, 1);

                return;
            }
            else
            {
                string popupString;
                if(i < Instance().tutorialObjects.Length){
                    popupString = Instance().tutorialObjects[i].name;
                }else{
                    popupString = Instance().tutorialObjects[Instance().tutorialObjects.Length-1].name;
                }
                PlayerPrefs.SetInt(popupString, 1);
            }


        }
        // Count means past the last stage: the tutorial is finished.
        currentTutorialStage = tutorailStages.Count; //end of stages
        isFinishedTutorial = true;


    }
    

    public void MoveBuildingPlacer()
    {
        // Expects an unfinished stage; its cameraTarget is reused as the placement spot.
        TutorialStage currentTutorial = tutorailStages[currentTutorialStage];
        createBuilding.MoveToLocation(currentTutorial.cameraTarget);
        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.MoveBuildingPlacer);
    }
    
    public TutorialStage GetCurrentTutorial()
    {
        // Null when the tutorial is finished, so callers must handle null.
        TutorialStage currentTutorialWithType = null;
        if (!isFinishedTutorial && currentTutorialStage < tutorailStages.Count)
        {
            currentTutorialWithType = tutorailStages[currentTutorialStage];
        }
        return currentTutorialWithType;
    }


    public bool isMenuIsOpen()
    {
        int tutorialStageID = currentTutorialStage;

        // True when the current stage has an OpenMenu objective and the tile menus show that
        // stage's building type.
        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.OpenMenu)
                {
                    // Netural is no menu at all, not the build menu that a Netural stage waits for.
                    if (tutorailStages[tutorialStageID].buildingType == TileMenus.Instance().currentObjectType && TileMenus.Instance().currentObjectType != MapController.ObjectTypes.Netural)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void OpenMenuEvent(MapController.ObjectTypes buildingType)
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            // Loops over all objectives, but CompleteStageObjective only advances when the type
            // matches the current objective, so an event meant for a later objective is ignored.
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.OpenMenu)
                {
                    if (tutorailStages[tutorialStageID].buildingType == buildingType)
                    {
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.OpenMenu);
                    }
                }
            }
        }
    }

    public void CloseMenuEvent(MapController.ObjectTypes buildingType)
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.CloseMenu)
                {
                    // Only closing the menu of the stage's own building type counts.
                    if (tutorailStages[tutorialStageID].buildingType == buildingType)
                    {
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.CloseMenu);
                    }
                }
            }
        }
    }




    public void FinishCameraEvent()
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.CenterCamera)
                {
                    // Any finished camera move counts; which target it reached is not checked.
                    CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.CenterCamera);
                }
            }
        }
    }

    public void TutorialCompleteEvent(TutorialManager.TutorialType tutorialID)
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.ShowTutorial)
                {
                    // Only an objective whose tutorialID matches the finished popup counts.
                    if (objective.tutorialID == tutorialID)
                    {
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowTutorial);
                    }
                }
            }
        }
    }

    public void MessageCompleteEvent(MessagesSheetLoader.MessageData messageData)
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial && tutorailStages[tutorialStageID].objectives.Count > 0)
        {
            for (int i = 0; i < tutorailStages[tutorialStageID].objectives.Count; i++)
            {
                TutorialObjective objective = tutorailStages[tutorialStageID].objectives[i];
                if (objective.tutorialType == TutorialObjective.TutorialObjectiveTypes.ShowMessage)
                {
                    // Matched by reference against the message the objective shows, looked up with
                    // the same minus-2 offset.
                    MessagesSheetLoader.MessageData objectiveMessage = MessagesManager.Instance().GetMessageWithID(objective.messageID-2);
                    if (objectiveMessage != null && messageData == objectiveMessage)
                    {
                        CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowMessage);
                    }
                }
            }
        }
    }

    public void CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes objectiveType)
    {
        int tutorialStageID = currentTutorialStage;

        if (!isFinishedTutorial)
        {
            int objectiveID = tutorailStages[tutorialStageID].currentTypeID;
            // Ignores completions of any type but the current objective's. E.g. a stage with 3
            // objectives at currentTypeID 2: a match raises it to 3, moves to the next stage and,
            // if that was the last, sets isFinishedTutorial. NextObjective then starts whatever is
            // now current, which is how objectives that complete at once chain.
            if (objectiveType == tutorailStages[tutorialStageID].objectives[objectiveID].tutorialType)
            {
                tutorailStages[tutorialStageID].currentTypeID++;
                if (objectiveID + 1 >= tutorailStages[tutorialStageID].objectives.Count)
                {
                    currentTutorialStage++;
                    if (currentTutorialStage >= tutorailStages.Count)
                    {
                        isFinishedTutorial = true;
                    }

                }
                NextObjective();
            }
        }
    }

    public void LoadObject(XmlDocument xmlDoc)
    {
        // Every tM element is read; if there are several, the last tMs wins.
        XmlNodeList objectNodes = xmlDoc.GetElementsByTagName("tM");


        foreach (XmlNode objectNode in objectNodes)
        {
            XmlNodeList objectProperties = objectNode.ChildNodes;

            foreach (XmlNode objectProp in objectProperties)
            {
                if (objectProp.Name == "tMs")
                {
                    // Format written by SaveObject: "False,3,1" restores stage 3 at objective 1,
                    // and "True" marks the tutorial finished without reading anything else.
                    string[] tutorialComponenets = objectProp.InnerText.Split(',');
                    isFinishedTutorial = bool.Parse(tutorialComponenets[0]);

                    if (!isFinishedTutorial)
                    {
                        currentTutorialStage = int.Parse(tutorialComponenets[1]);

                        // The objective index is restored onto that stage, since currentTypeID is
                        // kept per stage.
                        tutorailStages[currentTutorialStage].currentTypeID = int.Parse(tutorialComponenets[2]);
                    }else
                    {
                        TutorialStates(false);
                    }
                }
                
            }
        }


      

        // The cheat overrides the save. Otherwise NextObjective re-runs the restored objective's
        // action.
        if (LevelCheat.Instance().tutorialCheat)
        {

            isFinishedTutorial = true; 
        }
        else
        {
            NextObjective();
        }
        
    }

    public void SaveObject(System.Xml.XmlDocument xmlDoc)
    {
        try
        {
            XmlElement root = xmlDoc.DocumentElement;

            XmlElement tutorialManagerNode = xmlDoc.CreateElement("tM");


            string tutorialManagerCompenent = string.Empty;

            XmlElement finishedTutorial = xmlDoc.CreateElement("tMs");
            // A bool concatenates as True or False, which bool.Parse reads back.
            tutorialManagerCompenent += isFinishedTutorial;
            if (!isFinishedTutorial)
            {
                tutorialManagerCompenent += ("," + (currentTutorialStage) + ",");
                // Stage and objective indices follow only when unfinished, e.g. "False,2,0".
                tutorialManagerCompenent += tutorailStages[currentTutorialStage].currentTypeID;
            }

            finishedTutorial.InnerText = tutorialManagerCompenent;

            tutorialManagerNode.AppendChild(finishedTutorial);
            // Errors, such as a document with no root element, are caught and only printed, and
            // the tM element is then left out.
            root.AppendChild(tutorialManagerNode);
        }
        catch
        {
            print("Unable to Save");
        }
    }

    public void OpenOrdersMenu()
    {
        // Only acts once the player has reached the jobs board's unlock level.
        if (LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.JobsBoard))
        {
            GameObject openOrdersMenu = TileMenus.Instance().OpenObjectTypeMenu(MapController.ObjectTypes.JobsBoard);
         
            if (openOrdersMenu != null)
            {
                OpenMenuEnable openMenuEnable = openOrdersMenu.GetComponent<OpenMenuEnable>();
                if (openMenuEnable != null)
                {
                    // Walks MiddleRight/GameObject/Tabs/Orders under the opened menu and opens
                    // that tab. Any missing link quietly stops the walk.
                    Transform middleRightTransform = openMenuEnable.menuToOpen.transform.FindChild("MiddleRight");
                    if (middleRightTransform != null)
                    {
                        middleRightTransform = middleRightTransform.FindChild("GameObject");
                        if (middleRightTransform != null)
                        {
                            middleRightTransform = middleRightTransform.FindChild("Tabs");
                            if (middleRightTransform != null)
                            {
                                Transform middleRightTab = middleRightTransform.transform.FindChild("Orders");
                                if (middleRightTab != null)
                                {
                                    ButtonTabMenu buttonTabMenu = middleRightTab.gameObject.GetComponent<ButtonTabMenu>();
                                    if (buttonTabMenu != null)
                                    {
                                        buttonTabMenu.OpenTab();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
