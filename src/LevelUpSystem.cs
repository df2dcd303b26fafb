/*
 * Holds the player's level, experience, coins and gems, refreshes the HUD from them every frame,
 * and runs level-up rewards. addXp carries surplus experience into the next level, notifies the
 * other managers, and queues a level-up pop-up through ForegroundMenus. GiveCrops enables
 * characters and grants the current level's one-time rewards, guarded by hasGivenCrops and
 * hasLoadedYet so that nothing is granted before LoadObject has run. State is saved as one
 * comma-separated lVl element, and the add and remove methods and addXp each call SaveGame. A
 * PlayerPrefs counter of app pauses and quits decides when to ask for a rating.
 */
using UnityEngine;
using SimpleJSON;
using System.Xml;
using System;
using System.Text;
using TorriRo;

public class LevelUpSystem : MonoBehaviour
{

    /// <summary>
    /// The rating prompt needs at least level 2 and at least 5 counted pauses or quits.
    /// </summary>
    private const int SHOW_RATE_ME_LEVEL = 2;
    private const int SHOW_RATE_OPENED_APP = 5;

    public static LevelUpSystem managerInstance;
    public Transform spawnPoint;
    public BuildMenu buildMenu;

    public GameObject menuObject;
    public GameObject panelObject;
    public GameObject levelUpObject;

    public tk2dTextMesh xpAmountLabel;
    public tk2dUIProgressBar xpProgressBar;
    public tk2dTextMesh levelAmountLabel;
    public tk2dTextMesh coinsAmountLabel;
    public tk2dTextMesh diamondAmountLabel;

    /// <summary>
    /// Starts at 1 and is overwritten by LoadObject when a saved level exists.
    /// </summary>
    [HideInInspector]
    public int currentLevel = 1;
    [HideInInspector]
    public int coinsAmount;
    [HideInInspector]
    public int diamondsAmount;
    /// <summary>
    /// xpAmount is the experience gained within the current level. levelTotalXp is the amount
    /// needed to finish it, taken from GetXpLevelAmounts.
    /// </summary>
    int xpAmount;
    int levelTotalXp;
    /// <summary>
    /// True once the current level's rewards are granted. It is reset on each level up and saved,
    /// so a reload does not grant the same rewards twice.
    /// </summary>
    public bool hasGivenCrops;
    /// <summary>
    /// False until LoadObject has finished, which keeps GiveCrops from granting rewards before
    /// saved state is known.
    /// </summary>
    bool hasLoadedYet;

    ObjectValues objectValues;

    private bool hasShownRateMe;

    private int reopenedAppCount;

    //Instance of the class
    public static LevelUpSystem Instance()
    {
        if (managerInstance == null)
        {
            Debug.LogError("Havn't Assigned LevelUpSystem");
        }
        return managerInstance;
    }

    void Awake()
    {
        hasLoadedYet = false;
        managerInstance = this;
        objectValues = ObjectValues.Instance();

        // Keeps the device screen from sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // GetInt returns 0 for a missing key, so a fresh install starts with the prompt not shown
        // and a count of 0.
        hasShownRateMe = PlayerPrefs.GetInt("shownRateMe") == 1;
        reopenedAppCount = PlayerPrefs.GetInt("openAppCount");

    }

    void Start()
    {
        GiveCrops();
        levelTotalXp = objectValues.GetXpLevelAmounts();

        // GiveCrops enables the first currentLevel characters, so each level up to
        // charactersAmount reveals one more.
        for (int i = 0; i < GlobalConstants.charactersAmount; i++)
        {
            GameObject character = (GameObject)Instantiate(Resources.Load("Scenery/Character"));
            character.transform.parent = GameObject.Find("AI Characters").transform;
            character.transform.position = spawnPoint.position;
            // Each character is loaded from Resources, parented under the scene object AI
            // Characters, placed at spawnPoint and scaled down by 320. It is then added to the
            // list that GiveCrops indexes.
            character.transform.localScale /= 320.0f;
            SaveSystem.Instance().characters.Add(character.GetComponent<Character>());
        }
    }

    public void addCoin(int coin)
    {
        // Each change is followed by a full SaveGame.
        coinsAmount += coin;
        SaveSystem.Instance().SaveGame();
    }

    public void addDiamond(int diamond)
    {
        diamondsAmount += diamond;
        SaveSystem.Instance().SaveGame();
    }

    public void removeCoin(int coin)
    {
        // Clamps at zero: removing 50 from 30 coins leaves 0, not -20. removeDiamond below does
        // the same for gems.
        if (coinsAmount - (coin) >= 0)
        {
            coinsAmount -= (coin);
        }
        else
        {
            coinsAmount = 0;
        }

        SaveSystem.Instance().SaveGame();
    }

    public void removeDiamond(int diamond)
    {
        if (diamondsAmount - (diamond) >= 0)
        {
            diamondsAmount -= (diamond);
        }
        else
        {
            diamondsAmount = 0;
        }
        SaveSystem.Instance().SaveGame();
    }

    public void addXp(int xp)
    {
        // With a threshold of 100, xpAmount 90 and xp 30, the player reaches the next level with
        // 20 carried over; what still reaches the new threshold raises the next level too.
        if (xpAmount + xp < levelTotalXp)
        {
            xpAmount += xp;

            // The prompt is offered only on a gain that does not level up, and at most once, since
            // the flag is stored before the prompt opens.
            if(!hasShownRateMe)
            {
                if(currentLevel >= SHOW_RATE_ME_LEVEL && reopenedAppCount >= SHOW_RATE_OPENED_APP)
                {
                    hasShownRateMe = true;
                    PlayerPrefs.SetInt("shownRateMe", 1);
                    RatingsManager.AskIfEnjoyingThenRateMe(OnRateMeClosed);
                }
            }
        }
        else if(currentLevel < GlobalConstants.maxLevel)
        {
            SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.MISSION_ACHIEVEMENT_COMPLETE);
            // Cleared before GiveCrops so that the new level's rewards are granted.
            hasGivenCrops = false;
            xpAmount = (xpAmount + xp) - levelTotalXp;
            currentLevel++;
            levelTotalXp = objectValues.GetXpLevelAmounts();
            GiveCrops();

            AnalayticManager.LogEvent("Level", "Levelled", currentLevel.ToString(), 0);
            AnalayticManager.LogEvent("Level", "Gems on level up", currentLevel.ToString(), diamondsAmount);
            AnalayticManager.LogEvent("Level", "Coin on level up", currentLevel.ToString(), coinsAmount);
            AnalyticsTimer.Instance().LeveledUp(currentLevel);
            MissionManager.Instance().LeveledUp();
            AchivementManager.Instance().LevelUpUpdate();
            JobManager.Instance().AddItems();
            JobManager.Instance().UpdateJobs();

            MessagesManager.Instance().LevelUpEvent(currentLevel);
            TutorialManager.Instance().LeveledUpEvent();
            // ForegroundMenus drops this entry if a LevelPopup is already queued or the level has
            // no pop-up entries.
            ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.LevelPopup, TutorialManager.TutorialType.BugCatch, null, false));
            buildMenu.CheckUnlockedBuildings(currentLevel);
            if (xpAmount >= levelTotalXp)
            {
                addXp(0);
            }
        }
        else
        {
            // At maxLevel, experience is pinned to the threshold, so the bar reads full and any
            // extra experience is dropped.
            levelTotalXp = objectValues.GetXpLevelAmounts();
            xpAmount = levelTotalXp;
        }

		// Runs on every call, including the recursive addXp(0), so the score and save always
		// reflect the final state.
		FarmAchievementManager.UpdateXPScore(xpAmount, currentLevel);
        SaveSystem.Instance().SaveGame();
    }

    public void OnRateMeClosed()
    {
        Debug.Log("On Rate Me Pop Up Closed");
    }

    public void SpawnLevelUpPopUp()
    {
        // Only activates the pop-up object. ForegroundMenus.ShowFrontMenu calls this for a queued
        // LevelPopup entry.
        if (!LevelCheat.Instance().disableLevelPopups)
        {
            levelUpObject.SetActive(true);
        }
    }

    void Update()
    {
        coinsAmountLabel.text = coinsAmount.ToString();
        diamondAmountLabel.text = diamondsAmount.ToString();
        StringBuilder stringB = new StringBuilder(xpAmount.ToString());
        stringB.Append(" / ");
        stringB.Append(levelTotalXp.ToString());
        xpAmountLabel.text = stringB.ToString();
        levelAmountLabel.text = currentLevel.ToString();
        // Fraction of the level completed; for example, 45 of 150 gives 0.3.
        xpProgressBar.Value = (float)xpAmount / (float)levelTotalXp;
    }

    void GiveCrops()
    {
        // Enables the first currentLevel characters, but no more than exist. Characters past that
        // index keep whatever active state they already have.
        for (int i = 0; i < currentLevel && i < SaveSystem.Instance().characters.Count; i++)
        {
            SaveSystem.Instance().characters[i].gameObject.SetActive(true);
        }
        // Level 1 grants one CowFeed, the coins and gems at ObjectValues index 0, and a queued
        // level pop-up.
        if (currentLevel == 1)//If level 1 then give free cow feed
        {
            if (!hasGivenCrops && hasLoadedYet)
            {
                hasGivenCrops = true;
                ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.CowFeed, 1, true);

                coinsAmount += objectValues.GetPerLevelCost(currentLevel - 1);
                diamondsAmount += objectValues.GetPerLevelGems(currentLevel - 1);

                ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.LevelPopup, TutorialManager.TutorialType.BugCatch, null, false));
            }
        }
        else if (!hasGivenCrops && hasLoadedYet)
        {
            hasGivenCrops = true;
            for (int i = 0; i < objectValues.GetPerLevelType(currentLevel).Count; i++)
            {
                ObjectAmounts.Instance().AddObject(objectValues.GetPerLevelType(currentLevel)[i], objectValues.GetPerLevelAmount(currentLevel)[i], true);
            }

            coinsAmount += objectValues.GetPerLevelCost(currentLevel - 1);
            diamondsAmount += objectValues.GetPerLevelGems(currentLevel - 1);
        }

        // Saves on every call, even when nothing was granted.
        SaveSystem.Instance().SaveGame();
    }

    public void LoadObject(XmlDocument xmlDoc)
    {
        XmlNodeList levelNode = xmlDoc.GetElementsByTagName("lVl");

        foreach (XmlNode node in levelNode)
        {
            if (node.Name == "lVl")
            {
                // Expects five fields in the order SaveObject writes them: coins, gems, rewards
                // flag, level and XP. The flag is true only for the exact text True, which is what
                // bool.ToString produces.
                string[] savedSplit = node.InnerText.Split(","[0]);

                coinsAmount = int.Parse(savedSplit[0]);
                diamondsAmount = int.Parse(savedSplit[1]);
                if (savedSplit[2] == "True")
                {
                    hasGivenCrops = true;
                }
                else
                {
                    hasGivenCrops = false;
                }

                currentLevel = int.Parse(savedSplit[3]);
                JobManager.Instance().AddItems();
                levelTotalXp = objectValues.GetXpLevelAmounts();
                // On the first load hasLoadedYet is still false, so this call only enables the
                // level's characters; the call after loading grants any rewards still owed.
                GiveCrops();
                // XP is restored after the level and threshold are set, and it does not trigger a
                // level up here even if it reaches the threshold.
                xpAmount = int.Parse(savedSplit[4]);
            }
        }
        // Set even when no lVl element exists. In that case a new player at level 1 with
        // hasGivenCrops false gets the level 1 rewards on the next line.
        hasLoadedYet = true;
        GiveCrops();
    }

    public bool hasLoadedPlayer()
    {
        return hasLoadedYet;
    }

    public void SaveObject(XmlDocument xmlDoc)
    {
        // Any exception while building the element is caught and only printed, and the method
        // returns normally without the level data.
        try
        {
            XmlElement root = xmlDoc.DocumentElement;
            XmlElement playerLevelSave = xmlDoc.CreateElement("lVl");
            playerLevelSave.InnerText = coinsAmount.ToString() + "," +
                                          diamondsAmount.ToString() + "," +
                                          hasGivenCrops.ToString() + "," +
                                          currentLevel.ToString() + "," +
                                          xpAmount.ToString();
            root.AppendChild(playerLevelSave);
        }
        catch
        {
            print("Unable to Save");
        }
    }


    /// <summary>
    /// Deducts the gems and returns true only when the full cost is covered. Unlike removeDiamond,
    /// it neither clamps nor saves, and every successful spend counts as 1 toward the SpeedUpGem
    /// mission.
    /// </summary>
    public bool ShowDiamondsBox(int diamondCost)
    {
        if (diamondsAmount >= diamondCost && (diamondsAmount - diamondCost) >= 0)
        {
            MissionManager.Instance().UpdateMission(1, MapController.ObjectTypes.Gem, SubMission.SubMissionType.SpeedUpGem);
            diamondsAmount -= diamondCost;
            return true;
        }
        else
        {
            // Returns false at once without waiting for the dialog. The callback opens the gem
            // store when the response is RESPONSE_NEGATIVE.
            AVMsgBox.Show("No Gems", "Would You Like to Buy More?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response2) =>
            {
                if (response2 == AVMsgBoxResponse.RESPONSE_NEGATIVE)
                {
                    ForegroundMenus.Instance().ShowMenu((int)ForegroundMenus.MenuTypes.IAPGems);
                }
            }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.04f));

            return false;
        }
    }

    public bool ShowCoinsBox(int coinCost)
    {
        if (coinsAmount >= coinCost && (coinsAmount - coinCost) >= 0)
        {
            coinsAmount -= coinCost;
            return true;
        }
        else
        {
            // Unlike the gem path, no coin dialog is shown while another AVMsgBox is already open.
            if(!AVMsgBox.IsShowingDialog())
            {

                AVMsgBox.Show("No Coins", "Would You Like to Buy More?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response2) =>
                {
                    if (response2 == AVMsgBoxResponse.RESPONSE_NEGATIVE)
                    {
                        ForegroundMenus.Instance().ShowMenu((int)ForegroundMenus.MenuTypes.IAPCoin);
                    }
                }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.04f));
            }

            return false;
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting and pausing each count as one app opening toward the rating threshold.
        reopenedAppCount++;
        PlayerPrefs.SetInt("openAppCount", reopenedAppCount);
    }

    private void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            reopenedAppCount++;
            PlayerPrefs.SetInt("openAppCount", reopenedAppCount);

        }
        else
        {
            // On resume the count is re-read from PlayerPrefs, which the pause branch has just
            // written.
            reopenedAppCount = PlayerPrefs.GetInt("openAppCount");
        }
    }

    public int GetCurrentTotalXP()
    {
        // Adds GetXpForLevel(i) for i from 0 to currentLevel - 1 onto the XP within the current
        // level. For example, at level 3 with 40 XP it sums indices 0, 1 and 2, plus 40.
        int xp = xpAmount;

        for(int i = 0; i < currentLevel; i++)
        {
            xp += ObjectValues.Instance().GetXpForLevel(i);
        }

        return xp;
    }
}
