using System;
using UnityEngine;

/// <summary>
/// The character to rescue: unlocked once every plug that holds it is pulled.
/// </summary>
public class RescueRole : MonoBehaviour, ILevelTarget
{
    public PlugUnitBase[] m_HoldPlugs;

    public bool IsUnlock
    {
        get { return Array.TrueForAll(m_HoldPlugs, x => x.IsPulled); }
    }
}
