/*
 * Tracks which museum items the player owns as a list of string keys, saved to PlayerPrefs as JSON
 * under one key. Ownership checks also accept keys that MuseumSetting treats as default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MuseumData
{
    public List<string> Own = new List<string>();
}

public class MuseumDataManager : MonoBehaviour
{
    private const string DATA_KEY = "PlayerMuseumData";
    public static MuseumDataManager Instance { get; private set; }

    private MuseumData m_Data;

    void Awake()
    {
        Instance = this;
        Load();
    }

    public void Load()
    {
        string dataStr = PlayerPrefs.GetString(DATA_KEY, string.Empty);
        if (string.IsNullOrEmpty(dataStr))
        {
            m_Data = new MuseumData();
        }
        else
        {
            m_Data = JsonUtility.FromJson<MuseumData>(dataStr);
        }
    }

    public void Save()
    {
        string json = JsonUtility.ToJson(m_Data);

        PlayerPrefs.SetString(DATA_KEY, json);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A key already in the list is ignored and causes no save; a new key is written at once.
    /// </summary>
    public void AddItem(string key)
    {
        if (m_Data.Own.Contains(key))
        {
            return;
        }
        m_Data.Own.Add(key);
        Save();
    }
    public bool CheckOwn(string key)
    {
        // m_Data is assigned in Awake, so this must not run before this manager's Awake.
        return m_Data.Own.Contains(key) || MuseumSetting.Instance.CheckIsDefault(key);
    }
}
