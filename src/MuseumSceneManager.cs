/*
 * Drives the museum scene's camera and item reveals. Before the scene loads, SetMuseumAward stores
 * static requests: an interview chapter, the level to play next, and an item key to reveal. Awake
 * acts on them. It sorts and initialises the item units and collects camera stops from the
 * children of "CameraPoints". It then either frames the interview or jumps to the awarded item's
 * chapter and reveals the item after a second. IsMove is true while a scripted camera motion runs,
 * and the static requests are cleared when a scene unloads.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MuseumSceneManager : MonoBehaviour
{
    public static MuseumSceneManager Instance { get; private set; }

    public GameObject[] ChapterRoot;
    public GameObject InterviewRoot;
    private List<MuseumItemUnit> List_Units;
    /// <summary>
    /// Read-only view of the units, sorted by their config Index.
    /// </summary>
    public IList<MuseumItemUnit> Units { get { return List_Units.AsReadOnly(); } }

    /// <summary>
    /// Camera stops in child order; ClampCameraPosition uses the first stop's x as the lower bound
    /// and the last stop's x as the upper bound.
    /// </summary>
    private Transform[] CameraPoints;

    private static bool b_IsInterview = false;
    public static int InterViewChapter { get; private set; }
    public static bool IsInterview { get { return b_IsInterview; } }
    /// <summary>
    /// 采访完成后直接开始游戏
    /// </summary>
    public static LevelConfig NextLevelConfig { get; private set; }
    //进入博物馆后需要显示的新解锁物品
    public static string ShowAwardKey { get; private set; }

    public float MoveSpeed = 10f;
    public float SizeDuration = 1f;

    public bool IsMove { get; private set; }

    void Awake()
    {
        Instance = this;
        // The unload handler clears the static requests and removes itself on the first unload.
        SceneManager.sceneUnloaded += OnSceneUnloaded;

        List_Units = new List<MuseumItemUnit>( GetComponentsInChildren<MuseumItemUnit>() );
        List_Units.Sort((x, y) => { return x.m_Config.Index.CompareTo(y.m_Config.Index); });
        List_Units.ForEach(x => { x.Init(); });

        IsMove = false;
        // set the camera position
        Transform posRoot = GameObject.Find("CameraPoints").transform;
        CameraPoints = new Transform[posRoot.childCount];
        for(int i = 0; i < CameraPoints.Length; i++)
        {
            CameraPoints[i] = posRoot.GetChild(i);
        }
        // The camera starts at the first stop unless an interview or award below overrides it.
        Camera.main.transform.position = CameraPoints[0].position;

        if (b_IsInterview)
        {
            Camera.main.transform.position = ChapterRoot[InterViewChapter].transform.Find("CameraPoint").position;
            InterviewRoot.transform.position = ChapterRoot[InterViewChapter].transform.Find("InterviewPoint").position;
            InterviewRoot.SetActive(true);
            // The interview zooms to size 6 and leaves IsMove true until the move started by
            // CameraQuitInterview finishes.
            Camera.main.orthographicSize = 6;
            IsMove = true;
        }
        if (ShowAwardKey != string.Empty)
        {
            foreach(var item in List_Units)
            {
                if(item.m_Config.Key == ShowAwardKey)
                {
                    // The awarded unit is hidden so that WaitShowAward can reveal it after a
                    // one-second pause.
                    item.gameObject.SetActive(false);
                    if (!b_IsInterview)
                    {
                        int index = LevelSetting.Instance.GetLevelChapter(item.m_Config.UnlockLevel).ChapterIndex;
                        // Two chapters share one camera stop: chapter 5 maps to stop 2, and any
                        // result past the last stop is clamped to it.
                        int pointIndex = Mathf.Clamp(index / 2, 0, CameraPoints.Length - 1);
                        Camera.main.transform.position = CameraPoints[pointIndex].position;
                    }
                    StartCoroutine( WaitShowAward(item) );
                    break;
                }
            }
        }
    }

    IEnumerator WaitShowAward(MuseumItemUnit item)
    {
        IsMove = true;
        yield return new WaitForSeconds(1);
        item.Show();
        IsMove = false;
    }

    /// <summary>
    /// Moves to the last stop, pauses one second, then pans linearly back to the first stop over as
    /// many seconds as there are stops; for example, 4 stops take 4 seconds.
    /// </summary>
    public IEnumerator FirstShowCameraMotion()
    {
        IsMove = true;
        yield return StartCoroutine(MoveTo(CameraPoints[CameraPoints.Length - 1].position) );
        yield return new WaitForSeconds(1);
        Camera.main.transform.position = CameraPoints[CameraPoints.Length - 1].position;
        float duration = CameraPoints.Length;
        float time = 0;
        yield return new WaitWhile( delegate {
            Camera.main.transform.position = Vector3.Lerp( CameraPoints[CameraPoints.Length - 1].position, CameraPoints[0].position, time/duration );
            time += Time.deltaTime;
            return time < duration;
        });
        IsMove = false;
    }

    private void OnSceneUnloaded(Scene current)
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
        b_IsInterview = false;
        NextLevelConfig = null;
        ShowAwardKey = string.Empty;
    }
    
    public static void SetMuseumAward(int? chapter, LevelConfig nextConfig, string showKey)
    {
        if (chapter != null)
        {
            InterViewChapter = chapter.Value;
            b_IsInterview = true;
        }
        NextLevelConfig = nextConfig;
        ShowAwardKey = showKey;
    }


    /// <summary>
    /// Only x is compared, but the whole position, y and z included, snaps to the end stop.
    /// </summary>
    public void ClampCameraPosition()
    {
        if (Camera.main.transform.position.x < CameraPoints[0].position.x)
        {
            Camera.main.transform.position = CameraPoints[0].position;
        }
        else if (Camera.main.transform.position.x > CameraPoints[CameraPoints.Length - 1].position.x)
        {
            Camera.main.transform.position = CameraPoints[CameraPoints.Length - 1].position;
        }
    }

    Coroutine Co_MoveTo;
    public void UnlockItemMove(int chapterIndex)
    {
        int pointIndex = Mathf.Clamp(chapterIndex / 2, 0, CameraPoints.Length - 1);
        // Stops any unfinished move first, so two moves never fight over the camera.
        if(Co_MoveTo != null) StopCoroutine(Co_MoveTo);
        Co_MoveTo = StartCoroutine( MoveTo(CameraPoints[pointIndex].position) );
    }

    /// <summary>
    /// Each frame covers a share of the remaining distance equal to deltaTime × MoveSpeed, so the
    /// camera slows near the target. Within 1 unit it snaps to the exact position and runs
    /// onMoveOver.
    /// </summary>
    IEnumerator MoveTo(Vector3 pos, Action onMoveOver = null)
    {
        IsMove = true;
        yield return new WaitUntil(delegate
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, pos, Time.deltaTime * MoveSpeed);
            return Vector3.Distance(Camera.main.transform.position, pos) < 1f;
        });
        Camera.main.transform.position = pos;
        IsMove = false;
        if (onMoveOver != null) onMoveOver();
    }

    /// <summary>
    /// Zooms linearly from the current size to the target over SizeDuration seconds, then sets the
    /// exact size.
    /// </summary>
    IEnumerator LerpSize(float size)
    {
        float duration = 0f;
        float oldSize = Camera.main.orthographicSize;
        yield return new WaitUntil(delegate
        {
            Camera.main.orthographicSize = Mathf.Lerp(oldSize, size, duration / SizeDuration);
            duration += Time.deltaTime;
            return duration >= SizeDuration;
        });
        Camera.main.orthographicSize = size;
    }

    public void CameraQuitInterview(Action onOver)
    {
        // Uses the same two-chapters-per-point mapping, clamped to the last point.
        Vector3 pos = CameraPoints[Mathf.Clamp(InterViewChapter / 2, 0, CameraPoints.Length - 1)].position;
        StartCoroutine(MoveTo(pos, onOver));
        // Zoom and move run side by side; onOver fires when the move ends, not when the zoom ends.
        StartCoroutine(LerpSize(9.8f));
        InterviewRoot.SetActive(false);
    }

    [ContextMenu("Test Lerp Size")]
    void TestLerpSize()
    {
        StartCoroutine(LerpSize(9.8f));
    }
}
