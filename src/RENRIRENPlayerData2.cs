/*
 * Keeps the player's progress: for each level, a comma-separated string of crossed stages, a lock
 * flag, and a shared hint count. Awake publishes the component through the static instance, then
 * loads the data. Loading reads a binary save file from the persistent data path, or seeds 15
 * locked levels with nothing crossed and 10 hints if the file is absent. Both paths then apply the
 * VIP unlock. SetLevelCrossed appends a stage and writes the whole object back with SaveData.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class RENRIRENPlayerData2 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken, and a later instance
    /// replaces it.
    /// </summary>
    public static RENRIRENPlayerData2 instance = null;

    [System.Serializable]
    public class PlayerInfoObj
    {
        /// <summary>
        /// Values look like "0,3,5". The leading "0" is the placeholder that new data starts with.
        /// </summary>
        public Dictionary<int, string> levelcross;

        /// <summary>
        /// 0 means locked. UpdateLevelStatuses writes 1 for every level when the player is a VIP.
        /// </summary>
        public Dictionary<int, int> currentLevel;

        public int totalhints;
    }

    // 只允许存档中出现的类型
    private sealed class PlayerInfoBinder : SerializationBinder
    {
        /// <summary>
        /// Rebuilds the type from the stored assembly and type names. Anything unresolved or not
        /// allowed throws, which makes Deserialize fail rather than create that type.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type. Generic types from System.Collections.Generic
        /// pass only when every type argument passes, so Dictionary&lt;int, string&gt; is accepted
        /// and Dictionary&lt;int, float&gt; is not.
        /// </summary>
        private static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type == typeof(PlayerInfoObj) || type == typeof(int) || type == typeof(string))
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (System.Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    public Dictionary<int, string> TotalStageCrossed { get; set; }
    public int NumberOfHints{ get; set; }

    public Dictionary<int, int> LEVELUNLOCKED { get; set; }
    // Use this for initialization
    void Awake()
    {
        instance = this;
        LoadData();
    }

    /// <summary>
    /// "0,3,5" splits into 3 parts, and subtracting the placeholder gives 2 crossed stages. A level
    /// index missing from the dictionary throws.
    /// </summary>
    public int stageCrossedForOneLevel(int levelIndex)
    {
        //获取通关数据
        string passedlevel = TotalStageCrossed[levelIndex];
        string[] leveldataArr = passedlevel.Split(',');
        return leveldataArr.Length - 1;
    }

    public bool IsStageCrossed(int levelIndex, int stageToWatch)
    {
        //获取通关数据
        string passedlevel = TotalStageCrossed[levelIndex];
        string[] leveldataArr = passedlevel.Split(',');
        foreach (string num in leveldataArr)
        {
            // A part that is not a number makes int.Parse throw. Stage 0 always matches the
            // placeholder.
            int eachNumberInt = int.Parse(num);
            if (eachNumberInt == stageToWatch)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Duplicate stages are ignored, and the file is written only when something changes.
    /// </summary>
    public void SetLevelCrossed(int levelIndex, int stage)
    {
        //获取通关数据

        if (!IsStageCrossed(levelIndex,stage))
        {
            //存数据
            string crossedStages = TotalStageCrossed[levelIndex];
            // For example, "0" with stage 4 becomes "0,4".
            crossedStages = crossedStages + "," + stage;
            TotalStageCrossed[levelIndex] = crossedStages;
            SaveData();
        }
    }

    void LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/userInfo3.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Restricts deserialization to the types PlayerInfoBinder allows.
            bf.Binder = new PlayerInfoBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/userInfo3.dat", FileMode.Open);
            // The cast requires the file's root object to be a PlayerInfoObj.
            PlayerInfoObj data = (PlayerInfoObj)bf.Deserialize(file);
            TotalStageCrossed = data.levelcross;
            LEVELUNLOCKED = data.currentLevel;
            NumberOfHints = data.totalhints;
            file.Close();
        }
        else
        {
            // Levels are keyed 1 to 15. "0" means no stage crossed yet.
            Dictionary<int, string> levelcross = new Dictionary<int, string>();
            // 0表示未通关
            levelcross.Add(1, "0");
            levelcross.Add(2, "0");
            levelcross.Add(3, "0");
            levelcross.Add(4, "0");
            levelcross.Add(5, "0");
            levelcross.Add(6, "0");
            levelcross.Add(7, "0");
            levelcross.Add(8, "0");
            levelcross.Add(9, "0");
            levelcross.Add(10, "0");
            levelcross.Add(11, "0");
            levelcross.Add(12, "0");
            levelcross.Add(13, "0");
            levelcross.Add(14, "0");
            levelcross.Add(15, "0");
			
            this.TotalStageCrossed = levelcross;
            // Starting hint count for a new save.
            this.NumberOfHints = 10;
            
            // 默认锁关
            Dictionary<int, int> levelUnlocked = new Dictionary<int, int>();
            // 0表示上锁
            levelUnlocked.Add(1, 0);
            levelUnlocked.Add(2, 0);
            levelUnlocked.Add(3, 0);
            levelUnlocked.Add(4, 0);
            levelUnlocked.Add(5, 0);
            levelUnlocked.Add(6, 0);
            levelUnlocked.Add(7, 0);
            levelUnlocked.Add(8, 0);
            levelUnlocked.Add(9, 0);
            levelUnlocked.Add(10, 0);
            levelUnlocked.Add(11, 0);
            levelUnlocked.Add(12, 0);
            levelUnlocked.Add(13, 0);
            levelUnlocked.Add(14, 0);
            levelUnlocked.Add(15, 0);
            this.LEVELUNLOCKED = levelUnlocked;
        }

        // Runs after both branches, so VIP status applies to loaded and fresh data alike. It never
        // relocks a level.
        UpdateLevelStatuses();
    }

    public void UpdateLevelStatuses()
    {
        if (RENRIRENVipManager.GetIsVIP())
        {
            //会员解锁所有关卡
            List<int> newKeys = new List<int>();
            // The keys are copied first so that values can be assigned while looping without
            // touching the collection being enumerated.
            newKeys.AddRange(LEVELUNLOCKED.Keys);
            foreach (int index in newKeys)
            {
                LEVELUNLOCKED[index] = 1;
            }
        }
    }

    public void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/userInfo3.dat",
            FileMode.OpenOrCreate);
        // Packs the current dictionaries and hint count into the same shape that LoadData reads
        // back.
        PlayerInfoObj data = new PlayerInfoObj {levelcross = this.TotalStageCrossed, currentLevel = this.LEVELUNLOCKED,
            totalhints = this.NumberOfHints};
        bf.Serialize(file, data);
        file.Close();
    }

}
