/*
 * Links game events to a game-services layer. Sales totals, unlocked land areas and finished
 * object types complete entries in Achievements, and sales, XP and plane-order totals are posted
 * to entries in Leaderboards. Entries are found by casting an AchievementID or LeaderBoardID value
 * to an array index, so enum order and array order must match. Each leaderboard keeps its own
 * timestamp and is posted at most once per LEADERBOARD_UPDATE_INTERVAL seconds of Time.time.
 * OnStartApplication seeds those timestamps and signs returning players back in, so it should run
 * first. All service calls go through methods that do nothing unless the player is signed in.
 */
using UnityEngine;
using TorriRo;

public static class FarmAchievementManager
{

    #region Achievement IDS
    /// <summary>
    /// A value's position is its index into Achievements. There are 51 values for 51 array entries,
    /// so a value added anywhere but the end moves every later lookup onto a different service
    /// achievement.
    /// </summary>
    public enum AchievementID
    {
        achievementWheaty, //Wheat
        achievementGrasser, //Grass
        achievementSunflower, //Sunflower
        achievementCorny, //Corn
        achievementSugarCaned, //SugarCane
        achievementHelloTomato, //Tomato
        achievementPepperMeUp, //Pepers
        achievementMilkyMilky, //Milk
        achievementLeathery, //Leather
        achievementHeyHoney, //Honey
        achievementCombOver, //Honeycomb
        /// <summary>
        /// Reached from the Eggs case in CompleteAchievementsForObject.
        /// </summary>
        achievementEggsellent,
        achievementTicklish, //Feather
        achievementMakingBacon, //Bacon
        achievementTrottOn, //Trotter
        achievementDemApples, //Apple
        achievementBakerStreet, //Bread
        achievementBananaRama, //Banana
        achievementCheeseyEasy, //Cheddar
        achievementMooHappy, //Cowfeed
        achievementSweetSugar, //Sugar
        achievementDonutKing, //Donut
        achievementBakedBananas, //Bananabread
        achievementWaffleMaster, //waffle
        achievementPeckPeckPeck, //Chickenfeed
        achievementBerryCool, //Berry
        achievementSweetNCorn, //Cornsyrup
        achievementRedDye, //Red Dye
        achievementBlueDye, //Blue Dye
        achievementGreenDye, //Green Dye
        achievementPinkDye, //Pink Dye
        achievementFlossin, //Candy Floss
        achievementAllTheBreakfasts, //Full English
        achievementShakeIt, //Milkshake
        achievementPigOut, //Pigfeed
        achievementMallowOn, //Marshmallows
        achievementBeeKeeper, //Bee
        achievementEntomologist, //Butterfly
        achievementButterflyDust, //Butterflydust
        achievementShesALady, //Ladybug
        achievementSpotty, //LadybugSpots
        achievementJimmy, //Cricket
        achievementShellyGood, //Greenshell
        achievementArachnophobia, //Spider
        achievementWebSpinning, //SpiderWeb
        /// <summary>
        /// These last six values are not reached from the object switch: SoldItemInShop uses the
        /// three sales values and UnlockedLandArea the three after them.
        /// </summary>
        achievementSalesBeginner,
        achievementSalesExpert,
        achievementSalesMaster,
        achievementCurious,
        achievementTraveller,
        achievementExplorer

    }

    #endregion

    #region Leaderboard IDS
    /// <summary>
    /// Same ordering rule: planeOrders indexes Leaderboards[0], shopSales [1] and experiencePoints
    /// [2].
    /// </summary>
    public enum LeaderBoardID
    {
        planeOrders,
        shopSales,
        experiencePoints
    }
    #endregion

    //Sales stuff
    private const int SALES_BEGINNER = 10;
    /// <summary>
    /// The sales thresholds are each compared with &gt;= on the running total passed to
    /// SoldItemInShop.
    /// </summary>
    private const int SALES_EXPERT = 250;
    private const int SALES_MASTER = 5000;
    /// <summary>
    /// Land area numbers are matched exactly, so only areas 1, 4 and 9 complete an achievement;
    /// area 5 completes nothing.
    /// </summary>
    private const int UNLOCKED_EXPLORER_1 = 1;
    private const int UNLOCKED_EXPLORER_2 = 4;
    private const int UNLOCKED_EXPLORER_3 = 9;

    /// <summary>
    /// Minimum gap in seconds of Time.time between two posts to the same leaderboard.
    /// </summary>
    private const float LEADERBOARD_UPDATE_INTERVAL = 60.0f;
    /// <summary>
    /// PlayerPrefs flag written as 1 by LogIn and read by OnStartApplication.
    /// </summary>
    public const string LOGGED_IN_BEFORE_KEY = "loggedinbefore";

    /// <summary>
    /// Time.time of the last post for each leaderboard. These stay at 0 until OnStartApplication
    /// seeds them.
    /// </summary>
    private static float timeOfLeaderboardXP;
    private static float timeOfLeaderboardOrders;
    private static float timeOfLeaderboardSales;

    #region ACHIEVEMENTS AND LEADERBOARDS VARIABLES
    /// <summary>
    /// Read only through (int)AchievementID casts: entry k belongs to the enum value at position k,
    /// so achievementSalesBeginner at position 45 uses the 46th entry. Each entry holds a separate
    /// ID for each platform.
    /// </summary>
    public static GSAchievement[] Achievements = new GSAchievement[] 
    {
        new GSAchievement(){iOSId = "1",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_1",AmazonId="TODO"},
        new GSAchievement(){iOSId = "2",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_2",AmazonId="TODO"},
        new GSAchievement(){iOSId = "3",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_3",AmazonId="TODO"},
        new GSAchievement(){iOSId = "4",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_4",AmazonId="TODO"},
        new GSAchievement(){iOSId = "5",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_5",AmazonId="TODO"},
        new GSAchievement(){iOSId = "6",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_6",AmazonId="TODO"},
        new GSAchievement(){iOSId = "7",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_7",AmazonId="TODO"},
        new GSAchievement(){iOSId = "8",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_8",AmazonId="TODO"},
        new GSAchievement(){iOSId = "9",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_9",AmazonId="TODO"},
        new GSAchievement(){iOSId = "10",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_10",AmazonId="TODO"},
        new GSAchievement(){iOSId = "11",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_11",AmazonId="TODO"},
        new GSAchievement(){iOSId = "12",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_12",AmazonId="TODO"},
        new GSAchievement(){iOSId = "13",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_13",AmazonId="TODO"},
        new GSAchievement(){iOSId = "14",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_14",AmazonId="TODO"},
        new GSAchievement(){iOSId = "15",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_15",AmazonId="TODO"},
        new GSAchievement(){iOSId = "16",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_16",AmazonId="TODO"},
        new GSAchievement(){iOSId = "17",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_17",AmazonId="TODO"},
        new GSAchievement(){iOSId = "18",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_18",AmazonId="TODO"},
        new GSAchievement(){iOSId = "19",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_19",AmazonId="TODO"},
        new GSAchievement(){iOSId = "20",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_20",AmazonId="TODO"},
        new GSAchievement(){iOSId = "21",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_21",AmazonId="TODO"},
        new GSAchievement(){iOSId = "22",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_22",AmazonId="TODO"},
        new GSAchievement(){iOSId = "23",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_23",AmazonId="TODO"},
        new GSAchievement(){iOSId = "24",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_24",AmazonId="TODO"},
        new GSAchievement(){iOSId = "25",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_25",AmazonId="TODO"},
        new GSAchievement(){iOSId = "26",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_26",AmazonId="TODO"},
        new GSAchievement(){iOSId = "27",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_27",AmazonId="TODO"},
        new GSAchievement(){iOSId = "28",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_28",AmazonId="TODO"},
        new GSAchievement(){iOSId = "29",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_29",AmazonId="TODO"},
        new GSAchievement(){iOSId = "30",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_30",AmazonId="TODO"},
        new GSAchievement(){iOSId = "31",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_31",AmazonId="TODO"},
        new GSAchievement(){iOSId = "32",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_32",AmazonId="TODO"},
        new GSAchievement(){iOSId = "33",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_33",AmazonId="TODO"},
        new GSAchievement(){iOSId = "34",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_34",AmazonId="TODO"},
        new GSAchievement(){iOSId = "35",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_35",AmazonId="TODO"},
        new GSAchievement(){iOSId = "36",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_36",AmazonId="TODO"},
        new GSAchievement(){iOSId = "37",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_37",AmazonId="TODO"},
        new GSAchievement(){iOSId = "38",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_38",AmazonId="TODO"},
        new GSAchievement(){iOSId = "39",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_39",AmazonId="TODO"},
        new GSAchievement(){iOSId = "40",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_40",AmazonId="TODO"},
        new GSAchievement(){iOSId = "41",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_41",AmazonId="TODO"},
        new GSAchievement(){iOSId = "42",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_42",AmazonId="TODO"},
        new GSAchievement(){iOSId = "43",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_43",AmazonId="TODO"},
        new GSAchievement(){iOSId = "44",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_44",AmazonId="TODO"},
        new GSAchievement(){iOSId = "45",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_45",AmazonId="TODO"},
        new GSAchievement(){iOSId = "46",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_46",AmazonId="TODO"},
        new GSAchievement(){iOSId = "47",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_47",AmazonId="TODO"},
        new GSAchievement(){iOSId = "48",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_48",AmazonId="TODO"},
        new GSAchievement(){iOSId = "49",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_49",AmazonId="TODO"},
        new GSAchievement(){iOSId = "50",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_50",AmazonId="TODO"},
        new GSAchievement(){iOSId = "51",AndroidId = "YOUR_ANDROID_ACHIEVEMENT_ID_51",AmazonId="TODO"},
    };

    /// <summary>
    /// Read only through (int)LeaderBoardID casts, in the order planeOrders, shopSales,
    /// experiencePoints.
    /// </summary>
    public static GSLeaderboard[] Leaderboards = new GSLeaderboard[]
    {
        //This leaderboard needs to be recorded when submitted
        new GSLeaderboard(){iOSId = "1",AndroidId ="YOUR_ANDROID_LEADERBOARD_ID_1",AmazonId="TODO"},
        //This Leaderboard needs to be recorded when a sell is complete
        new GSLeaderboard(){iOSId = "2",AndroidId ="YOUR_ANDROID_LEADERBOARD_ID_2",AmazonId="TODO"},
        new GSLeaderboard(){iOSId = "3",AndroidId ="YOUR_ANDROID_LEADERBOARD_ID_3",AmazonId="TODO"},
    };

    #endregion


    //Used to check if some shop achievements have been completed
    public static void SoldItemInShop(int totalSoldAmount)
    {

        // The thresholds are separate ifs, not else-if, so a total of 300 completes both beginner
        // and expert in one call. Every later call resubmits each earned tier with progress 1.0
        // and 1 step.
        if (totalSoldAmount >= SALES_BEGINNER)
        {
            Debug.Log("Sales Beginner Achievement");
            CompleteAchievement(Achievements[(int)AchievementID.achievementSalesBeginner], 1.0f, 1);
        }

        if (totalSoldAmount >= SALES_EXPERT)
        { 
            Debug.Log("Sales Expert Achievement");
            CompleteAchievement(Achievements[(int)AchievementID.achievementSalesExpert], 1.0f, 1);
        }

        if (totalSoldAmount >= SALES_MASTER)
        {
            Debug.Log("Sales Master Achievement");
            CompleteAchievement(Achievements[(int)AchievementID.achievementSalesMaster], 1.0f, 1);
        }

        // Throttle: the sales total is posted only if at least 60 seconds passed since the last
        // sales post. Totals reached inside the window are not posted until a call after the
        // window ends.
        if (Time.time - timeOfLeaderboardSales >= LEADERBOARD_UPDATE_INTERVAL)
        {
            timeOfLeaderboardSales = Time.time;
            // The int total widens to the float score parameter of UpdateLeaderboard.
            UpdateLeaderboard(Leaderboards[(int)LeaderBoardID.shopSales], totalSoldAmount);
        }

    }

    //We are starting the application so all leaderboards are reset, have to start them off at a value so not to spam the leaderboards
    public static void OnStartApplication()
    {
        // Seeding with 60 - 10 = 50 means the first post needs Time.time - 50 >= 60, which holds
        // only from Time.time 110 on.
        timeOfLeaderboardXP = LEADERBOARD_UPDATE_INTERVAL-10.0f;
        timeOfLeaderboardSales = LEADERBOARD_UPDATE_INTERVAL-10.0f;
        timeOfLeaderboardOrders = LEADERBOARD_UPDATE_INTERVAL-10.0f;
        // A player who signed in before is signed in again.
        if (PlayerPrefs.GetInt(LOGGED_IN_BEFORE_KEY) == 1)
        {
            LogIn();
        }
    }

    public static void UnlockedLandArea(int landAreaNumber)
    {
        // Else-if chain: one land area number can complete at most one of the three achievements
        // per call.
        if (landAreaNumber == UNLOCKED_EXPLORER_1)
        {
            //Need to unlock explorer objective
            Debug.Log("UNLOCK EXPLORER 1");
            CompleteAchievement(Achievements[(int)AchievementID.achievementCurious], 1.0f, 1);
        }
        else if (landAreaNumber == UNLOCKED_EXPLORER_2)
        {
            Debug.Log("UNLOCK EXPLORER 2");
            CompleteAchievement(Achievements[(int)AchievementID.achievementTraveller], 1.0f, 1);
        }
        else if (landAreaNumber == UNLOCKED_EXPLORER_3)
        {
            Debug.Log("UNLOCK EXPLORER 3");
            CompleteAchievement(Achievements[(int)AchievementID.achievementExplorer], 1.0f, 1);
        }
    }

    public static void UpdateXPScore(int xpAmountForLevel,int currentLevel)
    {
        int totalXP = xpAmountForLevel;

        // Adds the XP of every finished level, 0 through currentLevel - 1, to the XP earned inside
        // the current level. Level 3 with 120 XP gives 120 + xp(0) + xp(1) + xp(2). A currentLevel
        // of 0 or less leaves just xpAmountForLevel.
        for(int i = 0;i<currentLevel;i++)
        {
            // The sum is kept in an int before it is widened to the float score.
            totalXP += ObjectValues.Instance().GetXpForLevel(i);
        }

        // The total is summed on every call even when this check skips the post.
        if (Time.time - timeOfLeaderboardXP >= LEADERBOARD_UPDATE_INTERVAL)
        {
            timeOfLeaderboardXP = Time.time;
            UpdateLeaderboard(Leaderboards[(int)LeaderBoardID.experiencePoints], totalXP);
        }

    }

    public static void UpdatePlaneOrders(int orders)
    {
        // Each leaderboard has its own timestamp, so a sales or XP post never delays an orders
        // post.
        if (Time.time - timeOfLeaderboardOrders >= LEADERBOARD_UPDATE_INTERVAL)
        {
            timeOfLeaderboardOrders = Time.time;
            UpdateLeaderboard(Leaderboards[(int)LeaderBoardID.planeOrders], orders);
        }
    }

    //This method is called whenever a user completes an machine
    public static void CompleteAchievementsForObject(MapController.ObjectTypes objectType)
    {
        Debug.Log("CompleteAchievementsForObject " + objectType);
        // Stays null for object types with no case; those are logged and nothing is sent.
        GSAchievement achievement = null;

        // Each case maps one MapController object type to one AchievementID position. A type
        // without a case falls to default.
        switch (objectType)
        {
            case MapController.ObjectTypes.Wheat:
                {
                    achievement = Achievements[(int)AchievementID.achievementWheaty];
                    break;
                }
            case MapController.ObjectTypes.Grass:
                {
                    achievement = Achievements[(int)AchievementID.achievementGrasser];
                    break;
                }
            case MapController.ObjectTypes.SunFlower:
                {
                    achievement = Achievements[(int)AchievementID.achievementSunflower];
                    break;
                }
            case MapController.ObjectTypes.Corn:
                {
                    achievement = Achievements[(int)AchievementID.achievementCorny];
                    break;
                }
            case MapController.ObjectTypes.SugarCane:
                {
                    achievement = Achievements[(int)AchievementID.achievementSugarCaned];
                    break;
                }
            case MapController.ObjectTypes.Tomato:
                {
                    achievement = Achievements[(int)AchievementID.achievementHelloTomato];
                    break;
                }
            case MapController.ObjectTypes.Peppers:
                {
                    achievement = Achievements[(int)AchievementID.achievementPepperMeUp];
                    break;
                }
            case MapController.ObjectTypes.Milk:
                {
                    achievement = Achievements[(int)AchievementID.achievementMilkyMilky];
                    break;
                }
            case MapController.ObjectTypes.Leather:
                {
                    achievement = Achievements[(int)AchievementID.achievementLeathery];
                    break;
                }
            case MapController.ObjectTypes.Honey:
                {
                    achievement = Achievements[(int)AchievementID.achievementHeyHoney];
                    break;
                }
            case MapController.ObjectTypes.HoneyComb:
                {
                    achievement = Achievements[(int)AchievementID.achievementCombOver];
                    break;
                }
            case MapController.ObjectTypes.Eggs:
                {
                    achievement = Achievements[(int)AchievementID.achievementEggsellent];
                    break;
                }
            case MapController.ObjectTypes.Feather:
                {
                    achievement = Achievements[(int)AchievementID.achievementTicklish];
                    break;
                }
            case MapController.ObjectTypes.Bacon:
                {
                    achievement = Achievements[(int)AchievementID.achievementMakingBacon];
                    break;
                }
            case MapController.ObjectTypes.Trotter:
                {
                    achievement = Achievements[(int)AchievementID.achievementTrottOn];
                    break;
                }
            case MapController.ObjectTypes.Apple:
                {
                    achievement = Achievements[(int)AchievementID.achievementDemApples];
                    break;
                }
            case MapController.ObjectTypes.Bread:
                {
                    achievement = Achievements[(int)AchievementID.achievementBakerStreet];
                    break;
                }
            case MapController.ObjectTypes.Banana:
                {
                    achievement = Achievements[(int)AchievementID.achievementBananaRama];
                    break;
                }
            case MapController.ObjectTypes.Cheddar:
                {
                    achievement = Achievements[(int)AchievementID.achievementCheeseyEasy];
                    break;
                }
            case MapController.ObjectTypes.CowFeed:
                {
                    achievement = Achievements[(int)AchievementID.achievementMooHappy];
                    break;
                }
            case MapController.ObjectTypes.Sugar:
                {
                    achievement = Achievements[(int)AchievementID.achievementSweetSugar];
                    break;
                }
            case MapController.ObjectTypes.Donut:
                {
                    achievement = Achievements[(int)AchievementID.achievementDonutKing];
                    break;
                }
            case MapController.ObjectTypes.BananaBread:
                {
                    achievement = Achievements[(int)AchievementID.achievementBakedBananas];
                    break;
                }
            case MapController.ObjectTypes.Waffle:
                {
                    achievement = Achievements[(int)AchievementID.achievementWaffleMaster];
                    break;
                }
            case MapController.ObjectTypes.ChickenFeed:
                {
                    achievement = Achievements[(int)AchievementID.achievementPeckPeckPeck];
                    break;
                }
            case MapController.ObjectTypes.Berry:
                {
                    achievement = Achievements[(int)AchievementID.achievementBerryCool];
                    break;
                }
            case MapController.ObjectTypes.CornSyrup:
                {
                    achievement = Achievements[(int)AchievementID.achievementSweetNCorn];
                    break;
                }
            case MapController.ObjectTypes.RedDye:
                {
                    achievement = Achievements[(int)AchievementID.achievementRedDye];
                    break;
                }
            case MapController.ObjectTypes.BlueDye:
                {
                    achievement = Achievements[(int)AchievementID.achievementBlueDye];
                    break;
                }
            case MapController.ObjectTypes.GreenDye:
                {
                    achievement = Achievements[(int)AchievementID.achievementGreenDye];
                    break;
                }
            case MapController.ObjectTypes.PinkDye:
                {
                    achievement = Achievements[(int)AchievementID.achievementPinkDye];
                    break;
                }
            case MapController.ObjectTypes.CandyFloss:
                {
                    achievement = Achievements[(int)AchievementID.achievementFlossin];
                    break;
                }
            case MapController.ObjectTypes.FullEnglish:
                {
                    achievement = Achievements[(int)AchievementID.achievementAllTheBreakfasts];
                    break;
                }
            case MapController.ObjectTypes.Milkshake:
                {
                    achievement = Achievements[(int)AchievementID.achievementShakeIt];    
                    break;
                }
            case MapController.ObjectTypes.PigFeed:
                {
                    achievement = Achievements[(int)AchievementID.achievementPigOut];
                    break;
                }
            case MapController.ObjectTypes.MarshMallows:
                {
                    achievement = Achievements[(int)AchievementID.achievementMallowOn];
                    break;
                }
            case MapController.ObjectTypes.Bee:
                {
                    achievement = Achievements[(int)AchievementID.achievementBeeKeeper];
                    break;
                }
            case MapController.ObjectTypes.Butterfly:
                {
                    achievement = Achievements[(int)AchievementID.achievementEntomologist];
                    break;
                }
            case MapController.ObjectTypes.ButterflyDust:
                {
                    achievement = Achievements[(int)AchievementID.achievementButterflyDust];
                    break;
                }
            case MapController.ObjectTypes.LadyBug:
                {
                    achievement = Achievements[(int)AchievementID.achievementShesALady];
                    break;
                }
            case MapController.ObjectTypes.LadybugSpots:
                {
                    achievement = Achievements[(int)AchievementID.achievementSpotty];
                    break;
                }
            case MapController.ObjectTypes.Cricket:
                {
                    achievement = Achievements[(int)AchievementID.achievementJimmy];
                    break;
                }
            case MapController.ObjectTypes.GreenShell:
                {
                    achievement = Achievements[(int)AchievementID.achievementShellyGood];
                    break;
                }
            case MapController.ObjectTypes.Spider:
                {
                    achievement = Achievements[(int)AchievementID.achievementArachnophobia];
                    break;
                }
            case MapController.ObjectTypes.SpiderWeb:
                {
                    achievement = Achievements[(int)AchievementID.achievementWebSpinning];
                    break;
                }
            default: 
                {
                    // Logged only. No achievement is submitted and no exception is raised.
                    Debug.Log("Achievement object does not exist " + objectType);
                    break;
                }

        }

        if (achievement != null)
        {
            // Each finished object posts full progress (1.0, 1 step), and a repeat completion
            // posts the same values again.
            CompleteAchievement(achievement, 1.0f, 1);
        }
    }

    #region Game Services Logic
    /// <summary>
    /// Passes progress and steps straight to the services layer. Every caller in this class sends
    /// 1.0f and 1.
    /// </summary>
    public static void CompleteAchievement(GSAchievement achievement,float progress,int steps)
    {
        // When signed out the update is simply skipped; nothing here keeps it to send later.
        if (GameServicesInterface.Instance.IsSignedIn())
        {
            GameServicesInterface.Instance.UpdateAchievement(achievement, progress, steps);
        }
    }

    /// <summary>
    /// The score is a float; the int counts from the throttled methods convert implicitly.
    /// </summary>
    public static void UpdateLeaderboard(GSLeaderboard leaderboard,float score)
    {
        //Only update leaderboards when the user is signed in (no use in calling cloud functions to cause a sign in)
        if (GameServicesInterface.Instance.IsSignedIn())
        {
            GameServicesInterface.Instance.UpdateScore(leaderboard, score);
        }
    }

    public static void OpenLeaderBoard()
    {

        // When signed out this starts a sign-in instead. This method does not open the
        // leaderboards after that sign-in, so the player must open them again.
        if (GameServicesInterface.Instance.IsSignedIn())
        {
            GameServicesInterface.Instance.ShowLeaderboards();
        }
        else
        {
            LogIn();
        }
    }

    public static void OpenAchievements()
    {
        // Same as OpenLeaderBoard: signed out means a sign-in attempt, and the achievements view
        // is not shown in that call.
        if (GameServicesInterface.Instance.IsSignedIn())
        {
            GameServicesInterface.Instance.ShowAchievements();
        }
        else
        {
            LogIn();
        }
    }

    public static void LogIn()
    {
        // The flag is stored before SignIn, whatever its outcome, so every later
        // OnStartApplication will call LogIn again.
        PlayerPrefs.SetInt(LOGGED_IN_BEFORE_KEY, 1);
        GameServicesInterface.Instance.SignIn();
    }
    #endregion


}
