/*
 * Keeps the player's progress as a singleton and persists it as JSON under persistentDataPath
 * through Newtonsoft. levelArr holds a 0/1 completion flag for each stage of each level,
 * levelUnlock holds a 0/1 flag per level, and numberOfHints is a counter. LoadData runs in Awake,
 * either restoring the saved file or building fresh lists, and then unlocks every level for VIP
 * users. FinishStage and BecomeVip update the lists and save straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public class RENRIRENPlayerData : MonoBehaviour
{
    [Serializable]
    private class PlayerDataObj
    {
        public List<List<int>> levelArr;
        public List<int> levelUnlock;
        public int numberOfHints;
    }
    
    public static RENRIRENPlayerData instance = null;
    
    /// <summary>
    /// True only when no save file existed at load.
    /// </summary>
    public bool isFirstLoad { get; set; }
    public List<List<int>> levelArr { get; set; }
    public List<int> levelUnlock { get; set; }
    public int numberOfHints { get; set; }
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            LoadData();
        }
    }
    
    public void LoadData()
    {
        if (File.Exists(Application.persistentDataPath + CommonKeyDefine.PlayInfoPath))
        {
            string json = File.ReadAllText(Application.persistentDataPath + CommonKeyDefine.PlayInfoPath);

            PlayerDataObj data = JsonConvert.DeserializeObject<PlayerDataObj>(json);

            isFirstLoad = false;
            // Loaded lists keep their saved lengths. They are not resized if TOTAL_LEVEL or
            // STAGES_PER_LEVEL change, so an index beyond a saved length throws.
            levelArr = data.levelArr;
            levelUnlock = data.levelUnlock;
            numberOfHints = data.numberOfHints;
        }
        else
        {
            // On first run, numberOfHints keeps its default of 0, and nothing is written until the
            // first save.
            isFirstLoad = true;
            levelArr = new List<List<int>>();

            for (int i = 0; i < CommonKeyDefine.TOTAL_LEVEL; i++)
            {
                List<int> stageArr = new List<int>();
                for (int j = 0; j < CommonKeyDefine.STAGES_PER_LEVEL; j++)
                {
                    stageArr.Add(0);
                }
                levelArr.Add(stageArr);
            }

            levelUnlock = new List<int>();
            for (int i = 0; i < CommonKeyDefine.TOTAL_LEVEL; i++)
            {
                // The first FREE_LEVEL_COUNT levels start unlocked; for example, with a count of 2
                // the flags begin 1,1,0,0,...
                if (i < CommonKeyDefine.FREE_LEVEL_COUNT)
                {
                    levelUnlock.Add(1);
                }
                else
                {
                    levelUnlock.Add(0);
                }
            }
        }
        
        // Applied on both paths but not saved here; BecomeVip is what saves the result.
        CheckVipUnlockAllLevel();
    }

    public void SaveData()
    {
        PlayerDataObj data = new PlayerDataObj()
        {
            levelArr = levelArr,
            levelUnlock = levelUnlock,
            numberOfHints = numberOfHints
        };

        File.WriteAllText(Application.persistentDataPath + CommonKeyDefine.PlayInfoPath, JsonConvert.SerializeObject(data));
    }

    public int CheckFinishCountInLevel(int level)
    {
        var stageArr = this.levelArr[level];
        int count = 0;
        // Counts only entries equal to 1; any other value counts as unfinished.
        foreach (var stageFinishState in stageArr)
        {
            if (stageFinishState == 1)
                count++;
        }

        return count;
    }

    private bool CheckFinishLevel(int level)
    {
        int finishCount = CheckFinishCountInLevel(level);
        if (finishCount >= CommonKeyDefine.STAGES_PER_LEVEL)
            return true;

        return false;
    }

    public bool CheckLevelUnlock(int level)
    {
        if (levelUnlock[level] == 1)
            return true;
        
        return false;
    }

    public List<int> GetLevelStatus(int level)
    {
        return this.levelArr[level];
    }

    private bool IsStageFinished(int levelIndex, int stageToWatch)
    {
        var status = this.levelArr[levelIndex][stageToWatch];
        if (status == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void FinishBigStage(int bigStage)
    {
        // Splits a running stage number into level and stage; if STAGES_PER_LEVEL were 10,
        // bigStage 23 would give level 2, stage 3.
        int levelIndex = Mathf.FloorToInt(bigStage / CommonKeyDefine.STAGES_PER_LEVEL);
        int stageIndex = bigStage % CommonKeyDefine.STAGES_PER_LEVEL;
        FinishStage(levelIndex, stageIndex);
    }

    public void FinishStage(int level, int stage)
    {
        levelArr[level][stage] = 1;
        // Reaching COUNT_TO_NEXT finished stages unlocks the next level, and the bound check
        // leaves the last level without a successor. Finishing a stage that is already finished
        // adds nothing to the count but still saves.
        if (CheckFinishCountInLevel(level) >= CommonKeyDefine.COUNT_TO_NEXT && level + 1 < CommonKeyDefine.TOTAL_LEVEL)
            levelUnlock[level + 1] = 1;

        SaveData();
    }

    public void BecomeVip()
    {
        CheckVipUnlockAllLevel();
        SaveData();
    }

    public void CheckVipUnlockAllLevel()
    {
        // Only ever sets flags to 1 and never clears them, so once saved, the unlocks remain.
        if (RENRIRENVipManager.GetIsVIP())
        {
            for (int i = 0; i < levelUnlock.Count; i++)
            {
                levelUnlock[i] = 1;
            }
        }
    }
}
