using System;

[Serializable]
public class SkinConfig
{
    public string Key;
    public int AddProgress;
}

/// <summary>
/// Skins[0] is the default skin; progress starts at Skins[1].
/// </summary>
public class SkinSetting : SettingBase<SkinSetting>
{
    public SkinConfig DefaultSkin;
    public SkinConfig[] Skins;
}
