/*
 * Chapters group level configs; GetLevelChapter scans chapters in order, so a level number listed
 * twice resolves to the earlier chapter.
 */
using System;

[Serializable]
public class LevelConfig
{
    public int Level;
    public string SceneName;
    public bool IsLowGravity;
}

[Serializable]
public class LevelChapter
{
    public int ChapterIndex;
    public LevelConfig[] Levels;
}

public class LevelSetting : SettingBase<LevelSetting>
{
    public LevelChapter[] Chapters;

    /// <summary>
    /// The chapter that holds the level, or null.
    /// </summary>
    public LevelChapter GetLevelChapter(int level)
    {
        return Array.Find(Chapters, x => Array.Exists(x.Levels, config => config.Level == level));
    }
}
