/*
 * Tracks owned skins, the skin in use, and progress toward the next skin, saved as JSON in
 * PlayerPrefs. The progress target is SkinSetting.Skins[ProgressIndex]. AddProgress fills a value
 * from 0 to 100, and at 100 SetNewUnlockSkin resets the value and picks the next unowned skin.
 * AddSkin records ownership and moves the target on if the target itself was obtained, and
 * OnUseSkinChange fires when the skin in use changes.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinOwn
{
    public int ProgressIndex;
    public int ProgressValue;
    public string UseSkin;

    public List<string> Own = new List<string>();

    /// <summary>
    /// Reads SkinSetting.Instance, so that must exist when Load creates fresh data; progress starts
    /// at index 1.
    /// </summary>
    public SkinOwn()
    {
        UseSkin = SkinSetting.Instance.DefaultSkin.Key;
        ProgressIndex = 1;
        ProgressValue = 0;
    }
}

public class SkinManager : MonoBehaviour
{
    private const string DATA_KEY = "PlayerSkinData";

    public static SkinManager Instance { get; private set; }

    private SkinOwn m_SkinOwn;

    public int CurrentProgressIndex { get { return m_SkinOwn.ProgressIndex; } }
    public int CurrentProgressValue { get { return m_SkinOwn.ProgressValue; } }
    /// <summary>
    /// Progress amount of the target skin, or 0 once the index is past the end.
    /// </summary>
    public int SkinConfigProgress {
        get
        {
            if (CurrentProgressIndex < SkinSetting.Instance.Skins.Length)
            {
                return SkinSetting.Instance.Skins[CurrentProgressIndex].AddProgress;
            }
            else
            {
                return 0;
            }
        }
    }
    public string UseSkin { get { return m_SkinOwn.UseSkin; } }
    public Action OnUseSkinChange;

    private bool _IsNewUnlock;
    /// <summary>
    /// Read-once flag: it returns true once after AddSkin adds a new key, then false until the next
    /// new key.
    /// </summary>
    public bool IsNewUnlock
    {
        get
        {
            if (_IsNewUnlock)
            {
                _IsNewUnlock = false;
                return true;
            }
            return false;
        }
    }

    void Awake()
    {
        Instance = this;
        Load();
    }

    public void Load()
    {
        string dataStr = PlayerPrefs.GetString(DATA_KEY,  string.Empty);
        if (string.IsNullOrEmpty(dataStr))
        {
            m_SkinOwn = new SkinOwn();
        }
        else
        {
            m_SkinOwn = JsonUtility.FromJson<SkinOwn>(dataStr);
        }
    }

    public void Save()
    {
        string json = JsonUtility.ToJson(m_SkinOwn);

        PlayerPrefs.SetString(DATA_KEY, json);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 外部解锁皮肤调用,设定目前使用这个皮肤时调用
    /// </summary>
    public void SetNewUnlockSkin()
    {
        m_SkinOwn.ProgressValue = 0;
        m_SkinOwn.ProgressIndex++;
        // If the next skin is past the end or already owned, the search restarts at index 0 for
        // the first unowned skin. When every skin is owned, the incremented index stays; if it is
        // past the end, further progress stops.
        if(m_SkinOwn.ProgressIndex >= SkinSetting.Instance.Skins.Length || CheckSkinOwn(SkinSetting.Instance.Skins[m_SkinOwn.ProgressIndex].Key))
        {
            for(int i=0;i< SkinSetting.Instance.Skins.Length; i++)
            {
                if (!CheckSkinOwn(SkinSetting.Instance.Skins[i].Key))
                {
                    m_SkinOwn.ProgressIndex = i;
                    break;
                }
            }
        }
    }

    public int AddProgress(int value)
    {
        // Once past the last skin, progress is frozen and the stored value is returned.
        if (CurrentProgressIndex >= SkinSetting.Instance.Skins.Length)
            return m_SkinOwn.ProgressValue;
        // Example: 90 plus 25 clamps to 100, which triggers the unlock; the method returns 100
        // even though the stored value is reset to 0. Negative totals clamp to 0.
        int pValue = m_SkinOwn.ProgressValue = Mathf.Clamp(m_SkinOwn.ProgressValue + value, 0, 100);
        if (m_SkinOwn.ProgressValue >= 100)
        {
            SetNewUnlockSkin();
        }
        Save();
        return pValue;
    }

    public void AddSkin(string key)
    {
        if (m_SkinOwn.Own.Contains(key))
        {
            return;
        }
        m_SkinOwn.Own.Add(key);
        _IsNewUnlock = true;
        // The target moves on only when the newly added key is the current progress target.
        if(CurrentProgressIndex < SkinSetting.Instance.Skins.Length && key == SkinSetting.Instance.Skins[m_SkinOwn.ProgressIndex].Key)
        {
            SetNewUnlockSkin();
        }
        Save();
    }
    public bool CheckSkinOwn(string key)
    {
        return m_SkinOwn.Own.Contains(key) || (SkinSetting.Instance.DefaultSkin != null && key == SkinSetting.Instance.DefaultSkin.Key);
    }

    /// <summary>
    /// 这里必需加1,是因为初始皮肤是不记录的,有需要可以修改为记录模式
    /// </summary>
    public int GetOwnSkinCount()
    {
        return m_SkinOwn.Own.Count + 1;
    }

    public void SetUseSkin(string key)
    {
        // Stored without an ownership check, and saved before listeners are notified.
        m_SkinOwn.UseSkin = key;
        Save();
        if(OnUseSkinChange != null)
        {
            OnUseSkinChange();
        }
    }
}
