/*
 * Keeps play statistics for each level under an int key and saves them as JSON through GameData.
 * PlayerLevelData holds the entries in a dictionary for lookup and copies them to and from a
 * serialized list around JsonUtility calls, because JsonUtility does not serialize dictionaries.
 * LevelDataManager loads on Awake, and the Add methods create missing entries and save. The
 * first-clear getters report counts only once the level is marked clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class LevelData
{
    public int Key;
    public int TotalTimes;
    /// <summary>
    /// Plays counted while IsClear was false, so it stops growing after the first clear.
    /// </summary>
    public int FirstClearTimes;
    public int FirstClearReviveTimes;
    public int FirstClearHintTimes;
    public bool IsClear;

    public LevelData(int key)
    {
        Key = key;
    }
}


[Serializable]
public class PlayerLevelData : ISerializationCallbackReceiver
{
    [SerializeField] private List<LevelData> List_Data = new List<LevelData>();
    public Dictionary<int, LevelData> Dic_Data = new Dictionary<int, LevelData>();

    /// <summary>
    /// Rebuilds the list from the dictionary just before serialization; between serializations the
    /// list is stale.
    /// </summary>
    public void OnBeforeSerialize()
    {
        List_Data = new List<LevelData>(Dic_Data.Values);
    }
    /// <summary>
    /// Entries go into the existing dictionary without clearing it; if a key repeats, the last list
    /// entry wins.
    /// </summary>
    public void OnAfterDeserialize()
    {
        foreach (LevelData config in List_Data)
        {
            Dic_Data[config.Key] = config;
        }
    }

}

public class LevelDataManager : MonoBehaviour
{
    public static LevelDataManager Instance { get; private set; }

    protected PlayerLevelData m_Data;

    void Awake()
    {
        Instance = this;
        Load();
    }

    public void Load()
    {
        string dataStr = GameData.GetLevelData();
        // A missing or empty saved string starts with empty data.
        if (string.IsNullOrEmpty(dataStr))
        {
            m_Data = new PlayerLevelData();
        }
        else
        {
            m_Data = JsonUtility.FromJson<PlayerLevelData>(dataStr);
        }
    }

    public void Save()
    {
        string json = JsonUtility.ToJson(m_Data);
        GameData.SetLevelData(json);
    }

    /// <summary>
    /// Creates the entry on first play and always saves. Example: three calls before SetLevelClear
    /// give TotalTimes 3 and FirstClearTimes 3; a fourth call after clearing gives TotalTimes 4,
    /// and FirstClearTimes stays 3.
    /// </summary>
    public void AddPlayTimes(int key)
    {
        if (m_Data == null)
        {
            m_Data = new PlayerLevelData();
        }
        if (!m_Data.Dic_Data.ContainsKey(key))
        {
            m_Data.Dic_Data.Add(key, new LevelData(key));
        }
        m_Data.Dic_Data[key].TotalTimes++;
        if (!m_Data.Dic_Data[key].IsClear)
        {
            m_Data.Dic_Data[key].FirstClearTimes++;
        }
        Save();
    }
    public void AddReviveTimes(int key)
    {
        if (m_Data == null)
        {
            m_Data = new PlayerLevelData();
        }
        if (!m_Data.Dic_Data.ContainsKey(key))
        {
            m_Data.Dic_Data.Add(key, new LevelData(key));
        }
        // Saves only when the counter changes; once the level is clear, the call changes nothing.
        if (!m_Data.Dic_Data[key].IsClear)
        {
            m_Data.Dic_Data[key].FirstClearReviveTimes++;
            Save();
        }
    }
    public void AddHintTimes(int key)
    {
        if (m_Data == null)
        {
            m_Data = new PlayerLevelData();
        }
        if (!m_Data.Dic_Data.ContainsKey(key))
        {
            m_Data.Dic_Data.Add(key, new LevelData(key));
        }
        if (!m_Data.Dic_Data[key].IsClear)
        {
            m_Data.Dic_Data[key].FirstClearHintTimes++;
            Save();
        }
    }

    /// <summary>
    /// Does nothing for a key with no entry, so a play must have been recorded first. It does not
    /// call Save, so the flag is written at the next Save.
    /// </summary>
    public void SetLevelClear(int key)
    {
        if (m_Data == null || !m_Data.Dic_Data.ContainsKey(key))
        {
            return;
        }
        m_Data.Dic_Data[key].IsClear = true;
    }

    public int GetTotalTimes(int key)
    {
        if (m_Data == null)
        {
            return 0;
        }
        if (m_Data.Dic_Data.ContainsKey(key))
        {
            return m_Data.Dic_Data[key].TotalTimes;
        }
        return 0;
    }
    /// <summary>
    /// Returns 0 until the level is clear, so callers only ever see a completed first-clear count.
    /// </summary>
    public int GetFirstClearTimes(int key)
    {
        if (m_Data == null)
        {
            return 0;
        }
        if (m_Data.Dic_Data.ContainsKey(key))
        {
            return m_Data.Dic_Data[key].IsClear ? m_Data.Dic_Data[key].FirstClearTimes : 0;
        }
        return 0;
    }
    public int GetFirstClearReviveTimes(int key)
    {
        if (m_Data == null)
        {
            return 0;
        }
        if (m_Data.Dic_Data.ContainsKey(key))
        {
            return m_Data.Dic_Data[key].IsClear ? m_Data.Dic_Data[key].FirstClearReviveTimes : 0;
        }
        return 0;
    }
    public int GetFirstClearHintTimes(int key)
    {
        if (m_Data == null)
        {
            return 0;
        }
        if (m_Data.Dic_Data.ContainsKey(key))
        {
            return m_Data.Dic_Data[key].IsClear ? m_Data.Dic_Data[key].FirstClearHintTimes : 0;
        }
        return 0;
    }
}
