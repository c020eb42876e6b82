using UnityEngine;

/// <summary>
/// Settings data: Instance loads Resources/&lt;class name&gt; once.
/// </summary>
public class SettingBase<T> : ScriptableObject where T : SettingBase<T>
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = Resources.Load<T>(typeof(T).Name);
            }
            return m_Instance;
        }
    }
}
