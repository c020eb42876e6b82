/*
 * Default museum item keys, with a membership test.
 */
using System;

public class MuseumSetting : SettingBase<MuseumSetting>
{
    public string[] DefaultItems;

    public bool CheckIsDefault(string key)
    {
        return Array.IndexOf(DefaultItems, key) >= 0;
    }
}
