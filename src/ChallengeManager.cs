/*
 * Tracks progress on a configured list of challenge tasks and keeps it in PlayerPrefs. Awake
 * builds three lists that line up with tasks by index (progress counter, done flag, rewarded flag)
 * from keys made of a prefix plus the index, then counts the finished tasks. Gameplay reports
 * progress through ChallengePointsEarned, which adds to or overwrites the counter of every
 * still-available task of that type, marks tasks done when they reach their target, and saves.
 * ClaimReward and Save write all three lists back and recount finished tasks, so both need Awake
 * to have created the lists first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : BaseGameManager<ChallengeManager>
{
    [SerializeField]
    public List<ChallengeTask> tasks;
    public enum ChallengeCategory
    {
        CG_Easy,
        CG_Medium,
        CG_Hard
    }
    public enum ChallengeType
    {
        CT_Circles,
        CT_Circles_In_Row,
        CT_Circles_Green,
        CT_Circles_Green_In_Row,
        CT_Zone,
        CT_Score,
        CT_Score_One_Session,
        CT_Game_Start,
        CT_Score_Second_Chance,
        CT_Second_Chance_Count,
        CT_Days,
        CT_Skins,
    }

    /// <summary>
    /// Number of configured tasks, set once in Awake.
    /// </summary>
    public int challengeOverall;
    /// <summary>
    /// Count of tasks flagged done, recomputed in Awake and after every Save.
    /// </summary>
    public int challengeUnlocked;
    public List<int> challengeCounter;
    public List<int> price;
    public List<bool> challengeDone;
    public List<bool> challengeRewarded;
    /// <summary>
    /// Set when any task completes and stays true until ResetChallengeFinished clears it.
    /// </summary>
    public bool challengeFinished;
    /// <summary>
    /// Best score a player needs before medium tasks count as available, compared against the
    /// stored bestScoreNew float; the hard threshold below works the same way.
    /// </summary>
    [SerializeField]
    private float taskMediumTreshold = 200;
    [SerializeField]
    private float taskHardTreshold = 300;
    private void Awake()
    {
        this.challengeCounter = new List<int>();
        this.challengeDone = new List<bool>();
        this.challengeRewarded = new List<bool>();
        this.challengeOverall = this.tasks.Count;
        for (int i = 0; i < this.tasks.Count; i++)
        {
            // Keys are prefix plus index, so task 3 reads challengeCounter3; a missing key starts
            // that task at zero.
            if (PlayerPrefs.HasKey("challengeCounter" + i))
            {
                this.challengeCounter.Add(PlayerPrefs.GetInt("challengeCounter" + i));
            }
            else
            {
                this.challengeCounter.Add(0);
            }
        }
        for (int j = 0; j < this.tasks.Count; j++)
        {
            if (PlayerPrefs.HasKey("challengeDone" + j))
            {
                // Stored as an int, and any value above zero reads as true.
                this.challengeDone.Add(PlayerPrefs.GetInt("challengeDone" + j) > 0);
            }
            else
            {
                this.challengeDone.Add(false);
            }
        }
        for (int k = 0; k < this.tasks.Count; k++)
        {
            if (PlayerPrefs.HasKey("challengeRewarded" + k))
            {
                this.challengeRewarded.Add(PlayerPrefs.GetInt("challengeRewarded" + k) > 0);
            }
            else
            {
                this.challengeRewarded.Add(false);
            }
        }
        // Recount from the loaded flags so the number matches the saved state.
        this.challengeUnlocked = 0;
        for (int l = 0; l < this.tasks.Count; l++)
        {
            if (this.challengeDone[l])
            {
                this.challengeUnlocked++;
            }
        }
    }
    
    public void Save()
    {
        for (int i = 0; i < this.tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeCounter" + i, this.challengeCounter[i]);
        }
        for (int j = 0; j < this.tasks.Count; j++)
        {
            PlayerPrefs.SetInt("challengeDone" + j, this.challengeDone[j] ? 1 : 0);
        }
        for (int k = 0; k < this.tasks.Count; k++)
        {
            PlayerPrefs.SetInt("challengeRewarded" + k, this.challengeRewarded[k] ? 1 : 0);
        }
        this.challengeUnlocked = 0;
        for (int l = 0; l < this.tasks.Count; l++)
        {
            if (this.challengeDone[l])
            {
                this.challengeUnlocked++;
            }
        }
    }
    public void ResetChallengeFinished()
    {
        this.challengeFinished = false;
    }
    /// <summary>
    /// A task can take progress only while its counter is below its target and, for medium and hard
    /// tasks, only once the stored best score reaches the matching threshold; GetFloat returns 0
    /// when no best score is saved, so those tasks stay closed until one is.
    /// </summary>
    public bool ChallengeAvailable(int i)
    {
        // In the GAME_EASEL game, tasks from index 20 on never take progress.
        if (i >= 20 && BaseSceneManager<RopeSwingGame>.Instance.gameId == GameType.GAME_EASEL)
            return false;
        if (challengeCounter[i] >= tasks[i].value)
            return false;
        if (tasks[i].challengeCategory == ChallengeCategory.CG_Easy)
            return true;
        else if (tasks[i].challengeCategory == ChallengeCategory.CG_Medium)
        {
            return PlayerPrefs.GetFloat("bestScoreNew") >= taskMediumTreshold;
        }
        else if (tasks[i].challengeCategory == ChallengeCategory.CG_Hard)
        {
            return PlayerPrefs.GetFloat("bestScoreNew") >= taskHardTreshold;
        }
        return false;
    }
    /// <summary>
    /// Marks the reward as taken and persists all lists at once.
    /// </summary>
    public void ClaimReward(int id)
    {
        challengeRewarded[id] = true;
        Save();
    }
    /// <summary>
    /// A CT_Zone task with value 5 gives "CT_Zone 5".
    /// </summary>
    public string GetChallengeDescription(int id)
    {
        return tasks[id].challengeType.ToString() + " " + tasks[id].value;
    }
    public bool isChallengeDone(int challengeId)
    {
        return this.challengeDone[challengeId];
    }
    public void ChallengePointsEarned(ChallengeManager.ChallengeType challengeType, int value, bool overwrite = false)
    {
        for (int i = 0; i < this.tasks.Count; i++)
        {
            if (this.tasks[i].challengeType == challengeType && ChallengeAvailable(i))
            {
                // Overwrite sets the counter to the reported value; otherwise progress builds up,
                // so 250 plus 60 gives 310.
                if (overwrite)
                {
                    this.challengeCounter[i] = value;
                }
                else
                {
                    this.challengeCounter[i] += value;
                }
                // With a target of 300, the 310 above completes the task, and ChallengeAvailable
                // then rejects it, so it takes no further progress.
                if (this.challengeCounter[i] >= this.tasks[i].value)
                {
                    // Challenge done
                    if (BaseSceneManager<RopeSwingGame>.Instance.gameId == GameType.GAME_PORTALS_FORTUNE)
                    {
                        // first 20 only
                        if (i < 20)
                        {
                            this.challengeFinished = true;
                            this.challengeDone[i] = true;
                        }
                    }
                    else {
                        this.challengeFinished = true;
                        this.challengeDone[i] = true;
                    }

                    // The nested call adds 1 to each available CT_Skins task and saves. A task
                    // already at its target is skipped, so the chain of calls ends.
                    if (i < 20)
                    {
                        // Skin availability trigger
                        ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Skins, 1);
                    }
                }
            }
        }
        this.Save();
    }
}
/// <summary>
/// Serializable so Unity can show and store the tasks list in the inspector.
/// </summary>
[Serializable]
public class ChallengeTask
{
    public ChallengeManager.ChallengeType challengeType;
    public ChallengeManager.ChallengeCategory challengeCategory;
    //eg. '300' circles
    public int value;
    //eg. '50' golds
    public int reward;
    /// <summary>
    /// GetChallengeDescription builds its text from the type and value, not from this field.
    /// </summary>
    public string description;
}
