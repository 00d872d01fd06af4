/*
 * Process-wide static state: outcome codes, metadata keys, bundle names, the current mission
 * setup, session statistics, purchases, currency and progress. Because nothing here is
 * per-instance, values persist across scene loads for the whole run. Progress lives in a
 * quest×level×challenge grid. LoadAndSetLevels builds that grid, and SaveLevelData advances it
 * after a match. If the grid was never built, SaveLevelData only banks currency and score, then
 * returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class GameSettings {

    public const int GAME_STATUS_PLAYER_WIN = 0;
    public const int GAME_STATUS_PLAYER_LOSE = 1;
    public const int GAME_STATUS_DRAW = 2;

    public const string META_INITIALTIME = "metaDataLBVA_InitialTime";
    public const string META_AUDIOCONFIG = "metaDataLBVA_AudioConfig";
    public const string META_MUSICCONFIG = "metaDataLBVA_MusicConfig";
    public const string META_GAMEPLAY_SAVE = "metaDataLBVA_GameplaySave";
    public const string META_RATING = "metaDataLBVA_Rating";
    public const string META_NOTIFICATION_DAY1 = "metaDataLBVA_1DayReward";
    public const string META_NOTIFICATION_DAY7 = "metaDataLBVA_7DayReward";
    public const string META_NOTIFICATION_DAY30 = "metaDataLBVA_30DayReward";
    public const string META_SETTINGS = "metaDataLBVA_Settings";
    public const string META_BALLS = "metaDataLBVA_Balls";
    public const string META_POWERUPS = "metaDataLBVA_PowerUps";
    public const string META_PROMO = "metaDataLBVA_Coins";
    public const string META_RANKING_PRICES = "metaDataLBVA_RankingPrices";

    public const string BUNDLE_BALLS = "balls-bundle";
    public const string BUNDLE_POWERUPS = "powerups-bundle";
    public const string BUNDLE_SCENES = "scene-bundle";
    public const string BUNDLE_QUEST = "quests-bundle";
    public const string BUNDLE_LOCALIZATION = "language-bundle";

    public static int maxChallenge;
    public static int maxLevel;
    public static int maxQuests;


    

    public static bool isTreinament = false;
    public static string missionTitle = "et_name";
    public static string missionDescription = "level1_mission1_description";
    public static string missionPic = string.Empty;

    public static float difficultInitialRange = 1;
    public static float difficultFinalRange = 1;
    
    public static int gameTimer = 60;

    public static bool haveOpponent = true;
    public static int opponentBallID = 0;
    public static float opponentThrowHability = 15;
    public static float opponentDelay = 2;
    public static string opponentImage = null;

    public static int initialPoints = 0;
    public static int initialOpponentPoints = 0;
    public static float initialBallBenefit = 0;

    public static bool objectiveWinOpponent = true;
    public static int objectivePoints = 0;
    public static int objectiveSequence = 0;
    public static int objectivePowerUps = 0;
    public static int objectiveDifference = 0;

    public static int rewardBallID = 1;
    public static int rewardPowerupID = -2;
    public static int diffCoinsMultiplier = 1;
    public static int sessionCurrency = 0;

    public static int finishGameStatus = 0;

    public static int throws = 0;
    public static int hitThrows = 0;
    public static int points = 0;
    public static int comboSequence = 0;
    public static int maxComboSequence = 0;
    public static int combos = 0;
    public static int maxCombos = 0;
    public static int usedPowerups = 0;
    public static int opponentComboSequence = 0;

    public static string sceneAsset = "court000Trainning";
    public static string[] hqAsset = new string[1] { "TrainingMagazine_01" };

    public static string playerName = "Player";

    public static int lastPlayedLevel = -1;
    public static int lastPlayedChallenge = -1;

    public static string currentFinal = string.Empty;
    public static string[] currentFinalHQs;
    public static bool showingLevelFinal = false;

    public static string todayData = "29-04-2016";

    public static List<int> selectedPowerUps = new List<int>();

    public static int sessionCount = 0;
    public static int pageCount = 0;

    public static int currentBall = 0;
    /// <summary>
    /// Ball 0 counts as owned from the start.
    /// </summary>
    public static List<int> buyedBalls = new List<int>() { 0 };

    /// <summary>
    /// This has a fixed 13 slots, so a power-up index of 13 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int[] buyedPowerUps = new int[13];

    public static int currentQuest = 0;
    public static int currentLevel = 0;
    public static int currentChallenge = 0;
    /// <summary>
    /// Indexed as [quest, level, challenge]; it stays null until LoadAndSetLevels first runs.
    /// </summary>
    public static int[,,] activateChallenges;

    public static int currency = 0;
    public static int highscore = 0;


    static float _stamina = 100;
    public static float stamina 
    {
        get
        {
            return _stamina;
        }
        // The setter clamps to the range 0 to 100: setting 130 stores 100, and setting −5 stores
        // 0.
        set
        {
            if (value > 100)
            {
                value = 100;
            }
            else if (value < 0)
            {
                value = 0;
            }
            _stamina = value;
        }
    }




    public static bool haveBuyedSomething = false;
    public static bool haveWatchedSomething = false;

    public static string initialData = "29-04-2016";


    public static string lastDateWatchVideo = "29-04-2016";

    public static bool haveEarnedByLoginOnFacebook = false;


    /// <summary>
    /// The final scene and its HQ list are replaced on every call. The counters, limits and grid
    /// are set up only while the grid is null, so later calls with other sizes leave the existing
    /// progress untouched.
    /// </summary>
    public static void LoadAndSetLevels(int maxQuest, int maxLevels, int maxChallenges, string finalScene, string[] finalHQs)
    {
        currentFinal = finalScene;
        currentFinalHQs = finalHQs;
        if (activateChallenges == null)
        {
            currentQuest = 0;
            currentLevel = 0;
            currentChallenge = 0;
            maxQuests = maxQuest;
            maxChallenge = maxChallenges;
            maxLevel = maxLevels;
            activateChallenges = new int[maxQuests, maxLevels, maxChallenges];
            // Only the first challenge of the first level of the first quest is unlocked. It gets
            // the literal 1 in training and the ACTIVATED status otherwise.
            activateChallenges[0, 0, 0] = isTreinament ? 1 : LBVAValues.CHALLENGE_STATUS_ACTIVATED;
        }
    }

    public static List<int> tutorialShowed = new List<int>();

    public static bool gotoFirstLevelImmediatly = true;

    /// <summary>
    /// Returns true only when the last challenge of the last level is completed, which also sends a
    /// FinishQuest analytics event.
    /// </summary>
    public static bool SaveLevelData(bool lost = false)
    {
        bool nextLevel = false;
        bool finalQuest = false;

        // Session currency is banked before any early return, so a lost match or a skipped
        // training run still keeps its coins.
        currency += sessionCurrency;

        if ((isTreinament && !gotoFirstLevelImmediatly) || lost)
            return false;

        // Points reach the highscore only past the loss and training check, even if the grid later
        // turns out to be null.
        highscore += points;

        if (activateChallenges == null)
        {
            return false;
        }

        // Progress advances only when the current cell holds the ACTIVATED status; replaying a
        // cell with another value changes nothing.
        if (activateChallenges[currentQuest, currentLevel, currentChallenge] == LBVAValues.CHALLENGE_STATUS_ACTIVATED)
        {
            activateChallenges[currentQuest, currentLevel, currentChallenge] = 1;

            if (currentLevel < maxLevel)
            {
                if (currentChallenge >= maxChallenge - 1)
                {

                    // Setting −1 here, followed by the increment below, lands on challenge 0 of
                    // the next level. Example with maxLevel 3 and maxChallenge 4: level 0,
                    // challenge 3 becomes level 1, challenge 0, and cell [q,1,0] gets 3.
                    currentChallenge = -1;
                    nextLevel = true;
                    if (currentLevel == maxLevel - 1)
                    {
                        // On the last level the level index is not advanced and no new cell is
                        // marked. Example: level 2, challenge 3 gives finalQuest, with challenge
                        // reset to 0.
                        finalQuest = true;
                    }
                    else
                    {
                        currentLevel++;
                    }
                }
                currentChallenge++;

                if (!finalQuest)
                {
                    activateChallenges[currentQuest, currentLevel, currentChallenge] = 3;
                }

            }

            
        }

        if (finalQuest && nextLevel)
        {
            // currentQuest is never incremented here, so the event reports the quest just
            // finished.
            Analytics.CustomEvent("FinishQuest", new Dictionary<string, object> { { "quest", currentQuest } });
        }

        return (finalQuest && nextLevel);
    }



    public static bool haveRetrievePrizeThisWeek = false;
    public static string retrieveData = "29-04-2016";

}
