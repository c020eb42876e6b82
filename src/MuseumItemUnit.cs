using System;
using UnityEngine;

[Serializable]
public class MuseumItemConfig
{
    public string Key;
    public int Index;
    public int UnlockLevel;
}

/// <summary>
/// One collectable item in the museum scene, shown only once the player owns it.
/// </summary>
public class MuseumItemUnit : MonoBehaviour
{
    public MuseumItemConfig m_Config;

    public void Init()
    {
        gameObject.SetActive(MuseumDataManager.Instance.CheckOwn(m_Config.Key));
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Debug.Log("Museum item shown: " + m_Config.Key);
    }
}
