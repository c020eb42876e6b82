using System;
using System.IO;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's statics are global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a new empty scene with no saved data and reads what the game logs.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter m_Console = Console.Out;
    private readonly StringWriter m_Log = new StringWriter();

    protected string Log { get { return m_Log.ToString(); } }

    protected GameTest()
    {
        Console.SetOut(m_Log);
        SceneManager.LoadScene("Level1");
        PlayerPrefs.DeleteAll();
        GameManager.IsShowHint = false;
        IapManager.SetAnswer(IapManager.IapResult.Failed, "0");
        WJUtils.HideAds();
    }

    public void Dispose()
    {
        Console.SetOut(m_Console);
    }

    protected static void Tap(string name)
    {
        GameObject.Find(name).SendMessage("OnMouseDown");
    }

}
