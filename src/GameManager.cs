/*
 * Runs a puzzle scene made of one or more level roots that are played in order. It sets gravity
 * from the static CurrentLevel, which is chosen before the scene loads, and places the player and
 * camera at points found under the active root. It then waits for other code to call
 * CheckLevelTarget. When every ILevelTarget under the root is unlocked and the player is unlocked
 * too, it either moves m_NowIndex to the next root or ends the game through GameOver. Lifecycle
 * moments are announced through the public Action fields, and plug moves are logged for
 * GetPlugSequence.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameManager : PBase
{
    /// <summary>
    /// Assigned by SetConfigToLoadScene before the scene loads, so SuperAwake in the new scene can
    /// read it.
    /// </summary>
    public static LevelConfig CurrentLevel = null;

    public static GameManager Instance { get; private set; }

    /// <summary>
    /// Index into m_LevelRoot of the root being played, and every GetLevelObj lookup reads it.
    /// Because it is static it survives scene loads until SuperStart sets it back to 0.
    /// </summary>
    private static int m_NowIndex;

    public int LevelTotalCount { get { return m_LevelRoot.Length; } }
    /// <summary>
    /// Callers see 0 in place of a negative index.
    /// </summary>
    public int NowLevelIndex { get { return m_NowIndex < 0 ? 0 : m_NowIndex; } }
    public int MaxLevelIndex { get { return m_LevelRoot.Length; } }
    public bool IsGameOver { get; private set; }
    public float GameTime { get; private set; }
    public bool IsWin { get; private set; }
    /// <summary>
    /// Copy of IsShowHint taken in SuperStart; it keeps the value after the start movement clears
    /// the static flag.
    /// </summary>
    public bool IsNowLevelHint { get; private set; }

    public static bool IsShowHint;


    [Header("Binding")]
    [SerializeField] private GameObject[] m_LevelRoot;
    /// <summary>
    /// Hint steps played in array order by ShowHintStep; null slots are allowed.
    /// </summary>
    public PlugUnitBase[] m_PlugHintStep;

    /// <summary>
    /// Checked by this class's OnBannerShow, so that HideBannerAds also stops a banner poll that is
    /// already scheduled.
    /// </summary>
    private bool b_ShowBanner = true;


    protected override void SuperAwake()
    {
        base.SuperAwake();
        Instance = this;
        // Physics2D.gravity is global and would otherwise carry over from the previous scene.
        // Low-gravity levels get a weaker downward pull, and every other level gets the standard
        // 9.81 back.
        if (CurrentLevel != null && CurrentLevel.IsLowGravity)
        {
            Physics2D.gravity = new Vector2(0, -1.6350001f);
        }
        else
        {
            Physics2D.gravity = new Vector2(0, -9.81f);
        }
    }
    /// <summary>
    /// Editor helper that logs the names of all objects tagged "Plug".
    /// </summary>
    [ContextMenu("Find")]
    void FindTest()
    {
        GameObject[] plugs = GameObject.FindGameObjectsWithTag("Plug");
        foreach(GameObject plug in plugs)
        {
            Debug.Log(plug.name);
        }
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        IsGameOver = false;
        IsWin = false;
        IsNowLevelHint = IsShowHint;
        // PlugUnitBase.ResetLockState clears shared lock state before this level's plugs are used.
        PlugUnitBase.ResetLockState();
        m_NowIndex = 0;
        GameTime = 0;

        // Player placement, camera placement and the start movement run only in scenes not named
        // "GameScene".
        if (SceneManager.GetActiveScene().name != "GameScene")
        {
            PlayerController.Instance.SetStartPoint(GetLevelObjTransform("PlayerSpawnPoint"));

            // The camera takes the level's CameraPoint position but keeps z at -10, behind the 2D
            // content.
            Vector3 pos = GetLevelObjTransform("CameraPoint").position;
            // set the camera point at first
            pos.z = -10;
            Camera.main.transform.position = pos;

            StartCoroutine(_GameStartMovement());
        }
    }

    /// <summary>
    /// 设置LevelConfig再跳转场景
    /// </summary>
    /// <param name="config">LevelConfig</param>
    public static AsyncOperation SetConfigToLoadScene(LevelConfig config, bool isAsync = false)
    {
        // Synchronous mode returns null; only an async load returns an operation the caller can
        // poll.
        AsyncOperation operation = null;

        CurrentLevel = config;
        if (isAsync)
        {
            operation = SceneManager.LoadSceneAsync(CurrentLevel.SceneName, LoadSceneMode.Single);
        }
        else
        {
            SceneManager.LoadScene(CurrentLevel.SceneName, LoadSceneMode.Single);
        }
        return operation;
    }

    void Update()
    {
        // GameTime adds scaled frame time from scene start. Each press of H starts another hint
        // playback.
        GameTime += Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.H))
        {
            StartCoroutine(ShowHintStep());
        }
    }

    public void GameStart()
    {
        IsGameOver = false;
        if(OnGameStart != null)
        {
            OnGameStart();
        }
    }

    /// <summary>
    /// Walks the player to PlayerStartPoint, if the root has one, and waits for arrival. The hint
    /// then plays if IsShowHint is set. The flag is cleared first, so the next scene does not
    /// replay the hint.
    /// </summary>
    IEnumerator _GameStartMovement()
    {
        Transform startPoint = GetLevelObjTransform("PlayerStartPoint");
        if (startPoint != null)
        {
            PlayerController.Instance.MoveToPoint(startPoint);
            yield return new WaitWhile(() => { return PlayerController.Instance.IsMoveToPoint; });

        }
        if (IsShowHint)
        {
            yield return new WaitForSeconds(0.5f);
            IsShowHint = false;
            StartCoroutine(ShowHintStep());
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        HideAds();
    }

    public void GameOver(bool win)
    {
        IsWin = win;
        StartCoroutine( _GameOverMovement( win ) );
    }

    /// <summary>
    /// IsGameOver is set at once, so CheckLevelTarget and DestroyTreature ignore calls during the
    /// ending. On a win with a PlayerEndPoint it waits 2 seconds, walks the player there, and waits
    /// until arrival or until 5 seconds pass, whichever comes first. Otherwise it waits 1.5
    /// seconds. OnGameOver fires only after that delay.
    /// </summary>
    IEnumerator _GameOverMovement(bool win)
    {
        IsGameOver = true;

        Transform endPoint = GetLevelObjTransform("PlayerEndPoint");
        if( win && endPoint != null)
        {
            yield return new WaitForSeconds( 2 );

            PlayerController.Instance.MoveToPoint(endPoint);
            float duration = 5;
            yield return new WaitUntil( delegate
            {
                duration -= Time.deltaTime;
                return !PlayerController.Instance.IsMoveToPoint || duration <= 0;
            });
        }
        else
        {
            yield return new WaitForSeconds( 1.5f );
        }

        if (OnGameOver != null) OnGameOver( win );
    }


    public void CheckLevelTarget()
    {
        if (IsGameOver)
            return;
        
        bool isAllLockClear = true;
        //检查当前关卡的营救角色是否已经达成条件
        ILevelTarget[] targets = GetLevelObjControllers<ILevelTarget>();
        // Any locked target stops the scan; an empty target array counts as all clear.
        for (int i = 0; i < targets.Length; i++)
        {
            if (!targets[i].IsUnlock)
            {
                isAllLockClear = false;
                break;
            }
        }

        // Works in two stages. While the player is still locked, only a happy run plays. On a
        // later call, once the player is unlocked, the door opens, the player is fixed in the win
        // state, and the code chooses between the next root and the end of the game.
        if (isAllLockClear && PlayerController.Instance != null)
        {
            //如果关卡目标都已经达成
            if (!PlayerController.Instance.IsUnlock)
            {
                //给玩家一个开心的预兆
                PlayerController.Instance.StartMove(2, PlayerController.EMoveType.RunHappy);
            }
            else
            {
                //如果玩家也可以离开了
                //门动画播放
                Transform door = GetLevelObjTransform("Door");
                if (door != null)
                {
                    door.GetComponent<Animation>().Play();
                }
                //玩家站定
                PlayerController.Instance.SetWinState();

                //需要对游戏成功判断
                if (m_NowIndex < m_LevelRoot.Length - 1)
                {
                    // With three roots, indices 0 and 1 lead on to the next root and index 2 ends
                    // the game with a win.
                    if (OnLevelFinish != null) OnLevelFinish();
                    StartCoroutine( CheckNextLevel() );
                }
                else
                {
                    GameOver( true );
                }
            }
        }
    }

    /// <summary>
    /// After 2 seconds it advances m_NowIndex, so later lookups resolve under the next root. It
    /// then walks the player to that root's PlayerStartPoint and switches the camera to follow.
    /// </summary>
    IEnumerator CheckNextLevel()
    {
        yield return new WaitForSeconds(2.0f);
        m_NowIndex++;
        PlayerController.Instance.MoveToPoint(GetLevelObjTransform("PlayerStartPoint"));
        CameraController.Instance.MotionState = CameraController.EState.Follow;
    }


    /// <summary>
    /// OnHintStart fires before the first step and OnHintOver after the last. Each DoHint is
    /// yielded, so the steps run one after another.
    /// </summary>
    public IEnumerator ShowHintStep()
    {
        if (OnHintStart != null) OnHintStart();

        // Plays every step in order. Null entries are skipped.
        for (int i = 0; i < m_PlugHintStep.Length; i++)
        {
            if (m_PlugHintStep[i] != null)
            {
                yield return m_PlugHintStep[i].DoHint();
            }
        }
        if (OnHintOver != null) OnHintOver();
    }

    /// <summary>
    /// Counts DestroyTreature calls; the 15th call made before game over sets the player to a
    /// losing finish.
    /// </summary>
    int destroyTreatureCount;
    public void DestroyTreature()
    {
        if (IsGameOver)
            return;

        destroyTreatureCount += 1;
        if (destroyTreatureCount >= 15)
        {
            PlayerController.Instance.SetFinishState(PlayerController.EFinishType.Lose, false);
        }
    }


    /// <summary>
    /// Listeners are invoked directly; a null field means there is no listener.
    /// </summary>
    public Action OnGameStart;
    public Action OnLevelFinish;
    public Action<bool> OnGameOver;

    public Action OnPlugMove;  
    public Action OnHintStart;
    public Action OnHintOver;

    /// <summary>
    /// Plug indices in the order they were reported; duplicates are kept.
    /// </summary>
    private List<int> List_PlugSequence = new List<int>();
    public void AddPlugSequence(int index)
    {
        List_PlugSequence.Add(index);
        if (OnPlugMove != null) OnPlugMove();
    }

    /// <summary>
    /// 获取游戏过程中的操作序列,分号分隔
    /// </summary>
    public string GetPlugSequence()
    {
        string sequence = string.Empty;
        // Reported indices 3, 1, 3 give "3;1;3;", with a trailing separator; no reports give an
        // empty string.
        List_PlugSequence.ForEach( x => { sequence += x + ";"; });
        return sequence;
    }


    #region 外部接口
    /// <summary>
    /// 获取当前关卡特定组件
    /// </summary>
    public T GetLevelObjController<T>()
    {
        // Assumes m_LevelRoot and the current index are valid; only GetLevelObjTransform checks
        // for a missing root.
        return m_LevelRoot[m_NowIndex].GetComponentInChildren<T>();
    }
    /// <summary>
    /// 获取当前关卡特定组件
    /// </summary>
    public T[] GetLevelObjControllers<T>()
    {
        return m_LevelRoot[m_NowIndex].GetComponentsInChildren<T>();
    }

    /// <summary>
    /// 获取场景中的特定物体
    /// </summary>
    public Transform GetLevelObjTransform(string name)
    {
        if (m_LevelRoot == null || m_LevelRoot[m_NowIndex] == null)
        {
            return null;
        }
        // Transform.Find matches a path relative to the current root and returns null when nothing
        // is there.
        return m_LevelRoot[m_NowIndex].transform.Find(name);
    }

    public void ShowBannerAds()
    {
        b_ShowBanner = true;
        // Polls every 2 seconds starting now; the base poll cancels itself once a banner is shown.
        InvokeRepeating("OnBannerShow", 0, 2);
    }

    public void HideBannerAds()
    {
        b_ShowBanner = false;
        WJUtils.HideAds();
    }

    /// <summary>
    /// Puts the b_ShowBanner check in front of the base banner poll.
    /// </summary>
    protected new void OnBannerShow()
    {
        if (!b_ShowBanner) return;
        base.OnBannerShow();
    }

    #endregion
}
