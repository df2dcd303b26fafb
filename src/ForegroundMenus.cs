/*
 * Opens one foreground menu at a time and queues pop-ups (level-up, tutorial, message) so they
 * appear one after another. In Awake each button in openMenuButton gets its array index as its ID.
 * That index also serves as a MenuTypes value and as an index into menuObjects, so the two arrays
 * and the enum order must line up. ShowMenuButton applies level gates and side effects, and
 * ShowMenu closes every menu here and in TileMenus before it opens one. Pop-ups enter through
 * PushMenuOnList, ShowFrontMenu shows the head of currentPushList, and NextMenu drops that head
 * and shows the next entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ForegroundMenus : MonoBehaviour
{
    // Properties

    public enum MenuTypes
    {
        /// <summary>
        /// The order of these values must match menuObjects and openMenuButton, because ShowMenu
        /// casts an array index straight to this enum. None marks that no menu is open in
        /// currentMenu.
        /// </summary>
        IAPCoin, IAPGems, Options, BuidMenu, MissionManager, ShopInfo, OpenShopMenu, None
    }

    /// <summary>
    /// One queued pop-up entry. ShowFrontMenu reads only the field that fits pushType: tutorialID
    /// for Tutorial and message for Message.
    /// </summary>
    [Serializable]
    public class PushMenu
    {
        public enum PushMenuType
        {
            Tutorial, Message, LevelPopup
        }

        public PushMenu(PushMenuType inPushType, TutorialManager.TutorialType inTutorialID, MessagesSheetLoader.MessageData inMessage, bool useTutorialManager)
        {
            pushType = inPushType;
            tutorialID = inTutorialID;
            message = inMessage;
            shouldLaunchTutorialManager = useTutorialManager;
        }

        public PushMenuType pushType;
        public TutorialManager.TutorialType tutorialID;
        public MessagesSheetLoader.MessageData message;
        public bool shouldLaunchTutorialManager;
    }

    
    /// <summary>
    /// Set in Awake to the instance that wakes last, and read through Instance().
    /// </summary>
    public static ForegroundMenus managerInstance;//Singleton
    public BuildMenu buildMenu;
    /// <summary>
    /// True from ShowMenu until the next HideMenus.
    /// </summary>
    public bool isMenusOpen = false;
    /// <summary>
    /// Cleared at the start of every ShowFrontMenu call and set again only when a pop-up is
    /// actually shown.
    /// </summary>
    public bool isPopupOpen = false;
    /// <summary>
    /// First-in, first-out queue of pending pop-ups. Index 0 stays on screen until NextMenu removes
    /// it.
    /// </summary>
    public List<PushMenu> currentPushList = new List<PushMenu>();

    public GameObject[] menuObjects;//Menu objects
    public ButtonHandler[] openMenuButton;

    /// <summary>
    /// Kept so that HideMenus can undo the state belonging to whichever menu was open.
    /// </summary>
    MenuTypes currentMenu = MenuTypes.None;

    public GameObject farmMenu;//Menu objects
    public InAppPurchases inappPurchaseMenu;//Menu objects

    // Methods

    //Instance of the class
    public static ForegroundMenus Instance()
    {
        // Logs an error but still returns null when no instance has woken yet.
        if (managerInstance == null)
        {
            Debug.LogError("Havn't Assigned ForegroundMenus");
        }
        return managerInstance;
    }

    void Awake()
    {
        managerInstance = this;

        // Button i gets ID i, so releasing it calls ShowMenuButton with the index of the menu it
        // opens.
        for (int i = 0; i < openMenuButton.Length; i++)
        {
            openMenuButton[i].buttonHandlerID = i;
            openMenuButton[i].buttonReleaseEventCustom += ShowMenuButton;
        }
    }

    void ShowMenuButton(int newButtonID)
    {
        // The build menu opens only at or above buildButtonLevel. Below that level a message box
        // shows the unlock level and nothing opens.
        if (newButtonID == (int)MenuTypes.BuidMenu)
        {
            if (LevelUpSystem.Instance().currentLevel >= GlobalConstants.buildButtonLevel)
            {
                openMenuButton[newButtonID].gameObject.SetActive(false);
                ShowMenu(newButtonID);
                TutorialManager.Instance().OpenMenuEvent(MapController.ObjectTypes.Netural);
            }
            else
            {
                AVMsgBox.Show("Level Requirement", "Unlock At Level " + GlobalConstants.buildButtonLevel);
            }
        }
        else if (newButtonID == (int)MenuTypes.MissionManager)
        {
            int missionLevelRequirement = ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.JobsBoard);//Jobs board must be in the same spot as the missions panel

            // The missions alert is cleared before the level check, so it goes away even when the
            // panel stays locked.
            MissionManager.Instance().SetAlertObject(false);
            if (LevelUpSystem.Instance().currentLevel >= missionLevelRequirement)
            {
                openMenuButton[newButtonID].gameObject.SetActive(false);
                ShowMenu(newButtonID);
                // farmMenu is switched on next to the missions panel and switched off again by any
                // HideMenus call.
                farmMenu.SetActive(true);
        
            }
            else
            {
                AVMsgBox.Show("Level Requirement", "Unlock At Level " + missionLevelRequirement);
            }
        }
        else if (newButtonID == (int)MenuTypes.IAPCoin)
        {
            // Records where the purchase started. HideMenus clears this when either store menu
            // closes.
            AnalayticManager.lastTransactionLocationCoins = "Main Menu";
            inappPurchaseMenu.UpdateCoinPrices();
            ShowMenu(newButtonID);
        }
        else if (newButtonID == (int)MenuTypes.IAPGems)
        {
            AnalayticManager.lastTransactionLocationGems = "Main Menu";
            ShowMenu(newButtonID);
        }
        else if(newButtonID == (int)MenuTypes.OpenShopMenu)
        {
            // The shop button opens no menu of this class. It closes everything, then opens the
            // first TileMenus entry whose parent object is named ShopBuilding. If none matches,
            // nothing opens.
            HideMenus();
			TileMenus.Instance().HideMenus();
			
			for(int i = 0; i < TileMenus.Instance().menuObjects.Count; i++)
			{
				if(TileMenus.Instance().menuObjects[i].transform.parent.name.Equals("ShopBuilding"))
				{
					 TileMenus.Instance().OpenMenu(i, TileMenus.Instance().objectTileIDs[i]);
					 break;
				}
			}
           
        }
        else
        {
            // The remaining IDs, such as Options and ShopInfo, open with no extra checks.
            ShowMenu(newButtonID);
        }
    }

    public void ShowMenu(int menuID)
    {
        // Closing everything first keeps a single menu open and runs HideMenus cleanup for the
        // menu that was open before.
        HideMenus();

        TileMenus.Instance().HideMenus();

        menuObjects[menuID].SetActive(true);
        isMenusOpen = true;

        if (menuID == (int)MenuTypes.BuidMenu)//Update last selected
        {
            // This static flag on MoveController is cleared again in HideMenus.
            MoveController.isBuildMenuOpen = true;
            TileMenus.Instance().currentObjectType = MapController.ObjectTypes.Barn;

            // ShowMenu can be called directly, not only from ShowMenuButton, so the level check is
            // repeated here before the button is hidden.
            if (LevelUpSystem.Instance().currentLevel >= GlobalConstants.buildButtonLevel)
            {
                openMenuButton[menuID].gameObject.SetActive(false);
            }
        }
        else if (menuID == (int)MenuTypes.MissionManager)
        {
            int missionLevelRequirement = ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.JobsBoard);//Jobs board must be in the same spot as the missions panel
            TileMenus.Instance().currentObjectType = MapController.ObjectTypes.JobsBoard;//Just assigned in here reall. Objects dont spawn here

            if (LevelUpSystem.Instance().currentLevel >= missionLevelRequirement)
            {
                openMenuButton[menuID].gameObject.SetActive(false);
            }
        }

        // The cast assumes menuID is a valid MenuTypes value.
        currentMenu = (MenuTypes)menuID;
    }

    public void HideMenus()
    {
        // Both purchase locations are cleared when either store closes, so a stale location is not
        // attached to a later purchase.
        if (currentMenu == MenuTypes.IAPCoin || currentMenu == MenuTypes.IAPGems)
        {
            AnalayticManager.lastTransactionLocationCoins = string.Empty;
            AnalayticManager.lastTransactionLocationGems = string.Empty;
        }
        else if (currentMenu == MenuTypes.BuidMenu)
        {
            // Only the build menu clears its alert when it closes.
            buildMenu.RemoveAlert();
        }

        // These resets run every time, even when nothing was open.
        currentMenu = MenuTypes.None;
        isMenusOpen = false;
        MoveController.isBuildMenuOpen = false;
        farmMenu.SetActive(false);

        for (int i = 0; i < menuObjects.Length; i++)
        {
            menuObjects[i].SetActive(false);
        }

        // Every menu button is shown again, undoing the hiding done when the build or missions
        // menu opened.
        for (int i = 0; i < menuObjects.Length; i++)
        {
            openMenuButton[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A LevelPopup is queued only when none is queued already and GetLevelPopupList for index
    /// currentLevel - 1 is non-empty; at level 3 it checks index 2. Other types are always
    /// appended.
    /// </summary>
    public void PushMenuOnList(PushMenu pushMenu)
    {
        bool hasLevelPopUp = false;
        for (int i = 0; i < currentPushList.Count; i++)
        {
            if (currentPushList[i].pushType == PushMenu.PushMenuType.LevelPopup)
            {
                hasLevelPopUp = true;
            }
        }

        if (pushMenu.pushType == PushMenu.PushMenuType.LevelPopup)
        {
            if (!hasLevelPopUp)
            {
                if (ObjectValues.Instance().GetLevelPopupList(LevelUpSystem.Instance().currentLevel - 1).Count > 0)
                {
                    currentPushList.Add(pushMenu);
                }
            }
        }
        else
        {
            currentPushList.Add(pushMenu);
        }

        // Runs even when nothing was added, so the current head of the queue is shown again.
        ShowFrontMenu();
    }

    public void ShowFrontMenu()
    {
        isPopupOpen = false;

        // With disableLevelPopups set, no queued pop-up of any type is shown, but entries stay in
        // the list.
        if (!LevelCheat.Instance().disableLevelPopups)
        {
            if (currentPushList.Count > 0)
            {
                // Only the head is shown. Later entries wait until NextMenu removes it.
                if (currentPushList[0].pushType == PushMenu.PushMenuType.LevelPopup)
                {
                    LevelUpSystem.Instance().SpawnLevelUpPopUp();
                    isPopupOpen = true;
                    TileMenus.Instance().HideMenus();
                    HideMenus();
                }
                else if (currentPushList[0].pushType == PushMenu.PushMenuType.Tutorial)
                {	
                    if (TutorialManager.Instance().ShowTutorial(currentPushList[0].tutorialID))
                    {
                        isPopupOpen = true;
                        TileMenus.Instance().HideMenus();
                        HideMenus();
                    }
                    else// If we cant show the tutorial then just complete the tutorial
                    {
                        // When the tutorial cannot be shown, its entry stays at the head and
                        // isPopupOpen stays false.
                        TutorialManager.Instance().CompleteStageObjective(TutorialObjective.TutorialObjectiveTypes.ShowTutorial);
                    }
                }
                else if (currentPushList[0].pushType == PushMenu.PushMenuType.Message)
                {
                    MessagesManager.Instance().SetupMessage(currentPushList[0].message);
                    isPopupOpen = true;
                    TileMenus.Instance().HideMenus();
                    HideMenus();
                }
            }
        }
    }

    public void NextMenu()
    {
        // Removes the head if there is one and shows the next entry. On an empty list it only
        // reruns ShowFrontMenu.
        if (currentPushList.Count > 0)
        {
            currentPushList.RemoveAt(0);
        }

        ShowFrontMenu();
    }

    void Update()
    {
        // Releasing the left mouse button closes the menus when RaycastManager reports a hit on an
        // object tagged Building, or no hit at all. A hit on anything else leaves the menus open.
        if (Input.GetMouseButtonUp(0))
        {
            if (RaycastManager.didHit)
            {
				GameObject hitObject = RaycastManager.hitObject;

                if (hitObject.tag == "Building")
                {
                    HideMenus();
                }
            }
            else
            {
                HideMenus();
            }
        }
    }
}
