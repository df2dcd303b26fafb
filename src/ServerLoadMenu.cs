/*
 * Shows a prompt that compares a save fetched from the server with the player's current progress,
 * and loads the server save if the player accepts. SetLoadedData stores the raw text. Once
 * LevelUpSystem reports a loaded player, UpdateUIInformation pulls the XML save out of that text,
 * fills the server and current labels, and colours them by total XP. It then either hides the
 * prompt or hides the other menus. Yes runs loadServerData, which uses the loadedLevel found
 * during that parse, stores the save's timestamp in PlayerPrefs and hands the text to
 * SaveSystem.LoadGame. No only hides the prompt.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

public class ServerLoadMenu : MonoBehaviour {

    /// <summary>
    /// Raw text from the server. The XML save sits inside it as a piece between double-quote
    /// characters that contains "save", and both UpdateTimeStamp and UpdateUIInformation extract it
    /// that way.
    /// </summary>
    private string loadedData;
    public ButtonHandler YesButton;
    public ButtonHandler NoButton;
    public tk2dTextMesh serverLevelLabel;
    public tk2dTextMesh serverCoinLabel;
    public tk2dTextMesh serverGemLabel;
    public tk2dTextMesh serverXPLabel;
    public tk2dTextMesh currentLevelLabel;
    public tk2dTextMesh currentCoinLabel;
    public tk2dTextMesh currentGemLabel;
    public tk2dTextMesh currentXPLabel;
    /// <summary>
    /// Level read from the server save by UpdateUIInformation and applied to the tutorial by
    /// loadServerData. It keeps its previous value when no lVl element is read.
    /// </summary>
    public int loadedLevel;

    void Awake()
    {
        YesButton.buttonClickEventCustom += loadServerData;
        NoButton.buttonClickEventCustom += Dismiss;
    }
    
    public void loadServerData(int buttonID)
    {
        TutorialManager.Instance().SetTutorialStageToLevel(loadedLevel);

        UpdateTimeStamp();

        SaveSystem.Instance().LoadGame(loadedData);
        gameObject.SetActive(false);
    }

    public void UpdateTimeStamp()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps LoadXml from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        string timeStampFound = string.Empty;
        Debug.Log("Update TimeStamp");
        try
        {
            if (!string.IsNullOrEmpty(loadedData))
            {
                // Splitting on '"' yields the text between quotes. Every piece containing "save"
                // is parsed, so the last such piece sets the timestamp, and a piece that is not
                // well-formed XML throws to the outer catch.
                string[] lines = loadedData.Split('"');
                foreach (string line in lines)
                {
                    if (line.Contains("save"))
                    {
                        xmlDoc.LoadXml(line);
                        timeStampFound = SaveSystem.Instance().GetTimeStamp(xmlDoc);
                        Debug.Log("Found TimeStamp " + timeStampFound);
                    }
                }
            }

            if(!string.IsNullOrEmpty(timeStampFound))
            {
                try {
                // Parsed only to check that the value is a whole number in long range; the
                // original string is what gets stored. E.g. "12345" is stored, while "12a" is only
                // logged.
                long serverTimeStamp = System.Int64.Parse(timeStampFound);
                Debug.Log("TimeStamp Found: " + serverTimeStamp);
                PlayerPrefs.SetString("timeStamp", timeStampFound);
                }catch {
                    Debug.Log("Couldn't parse timestamp found " + timeStampFound);
                }
            }
        }
        catch
        {
            Debug.LogError("Can't Parse for Save File for timestamp");
        }
    }
    
    public void Dismiss(int buttonID)
    {
        gameObject.SetActive(false);
    }

    public void SetLoadedData(string data)
    {
        loadedData = data;
        if (LevelUpSystem.Instance().hasLoadedPlayer())
        {
            UpdateUIInformation();
        }
        else
        {
            StartCoroutine(WaitForPlayerLoad());
        }
            
    }

    IEnumerator WaitForPlayerLoad()
    {
        // Polls once per second, with no limit, until the player file is loaded.
        while (!LevelUpSystem.Instance().hasLoadedPlayer())
        {
            Debug.Log("Wait for player file to be loaded");
            yield return new WaitForSeconds(1f);
        }
        Debug.Log("Player loaded show Load from server");

        UpdateUIInformation();
    }

    public void UpdateUIInformation()
    {

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        try
        {
            if (!string.IsNullOrEmpty(loadedData))
            {
                // Same extraction as UpdateTimeStamp, keeping the last piece that contains "save".
                // A parse failure is only logged; if nothing was loaded, no lVl is found, every
                // value below stays 0 and the menu hides itself.
                string[] lines = loadedData.Split('"');
                foreach (string line in lines) {

                    if (line.Contains("save")) {
                        xmlDoc.LoadXml(line);
                    }
                }
            }

        }
        catch
        {
            Debug.LogError("Can't Parse for Save File");
        }

        XmlNodeList levelNodes = xmlDoc.GetElementsByTagName("lVl");
        
        int coinAmt = 0;
        int gemAmt = 0;
        int level = 0;
        int currentXP = 0;
        foreach (XmlNode xmlNode in levelNodes)
        {
            if (xmlNode.Name == "lVl")
            {
                // A comma list where index 0 is coins, 1 gems, 3 level and 4 XP within the level;
                // index 2 is not read. E.g. "500,20,9,4,80" gives level 4 and total XP 80 plus
                // GetXpForLevel for 0 through 3.
                string[] lvlComponents = xmlNode.InnerText.Split(',');
                coinAmt = int.Parse(lvlComponents[0]);
                gemAmt = int.Parse(lvlComponents[1]);
                level = int.Parse(lvlComponents[3]);
                loadedLevel = level;

                currentXP = int.Parse(lvlComponents[4]);

                for(int i=0;i<level;i++){
                    currentXP += ObjectValues.Instance().GetXpForLevel(i);
                }
            }
        }
        Debug.Log(" Set user data " + LevelUpSystem.Instance().currentLevel + "," + LevelUpSystem.Instance().coinsAmount + "," + LevelUpSystem.Instance().diamondsAmount);
        serverLevelLabel.text = "Level: " + level;
        serverCoinLabel.text = "Coins: " + coinAmt;
        serverGemLabel.text = "Gems: " + gemAmt;
        serverXPLabel.text = "Exp: " + currentXP;

        currentLevelLabel.text = "Level: " + LevelUpSystem.Instance().currentLevel;
        currentCoinLabel.text = "Coins: " + LevelUpSystem.Instance().coinsAmount;
        currentGemLabel.text = "Gems: " + LevelUpSystem.Instance().diamondsAmount;
        currentXPLabel.text = "Exp: " + LevelUpSystem.Instance().GetCurrentTotalXP();

        Color green = Color.green;
        Color red = Color.red;
        // Ties count against the server: equal XP colours the current values green.
        if(currentXP > LevelUpSystem.Instance().GetCurrentTotalXP()){
            serverLevelLabel.color =  green;
            serverXPLabel.color = green;

            currentLevelLabel.color = red;
            currentXPLabel.color = red;
        }else{
            serverLevelLabel.color =  red;
            serverXPLabel.color = red;

            currentLevelLabel.color = green;
            currentXPLabel.color = green;
        }

		// Level 0 means no lVl was read, and identical values leave nothing to choose, so in
		// either case the prompt hides without asking.
		bool noLevelLoaded = level == 0;
        bool sameValues = level == LevelUpSystem.Instance().currentLevel && coinAmt == LevelUpSystem.Instance().coinsAmount && gemAmt == LevelUpSystem.Instance().diamondsAmount && LevelUpSystem.Instance().GetCurrentTotalXP() == currentXP;

        if (noLevelLoaded || sameValues)
        {
            gameObject.SetActive(false);
        } else {
            // Otherwise the prompt stays active and the tile and foreground menus are hidden.
            TileMenus.Instance().HideMenus();
            ForegroundMenus.Instance().HideMenus ();
        }

    }
}
