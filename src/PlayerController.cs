using System.Collections;
using UnityEngine;

/// <summary>
/// The player: walks to points, and is unlocked to leave a level root after a happy run.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public enum EMoveType
    {
        RunHappy,
    }

    public enum EFinishType
    {
        Lose,
    }

    public static PlayerController Instance { get; private set; }

    public float m_Speed = 5f;

    private Transform m_MoveTarget;
    private bool b_IsRunning;

    public bool IsMoveToPoint { get; private set; }
    public bool IsUnlock { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!IsMoveToPoint)
        {
            return;
        }
        float step = m_Speed * Time.deltaTime;
        float distance = Vector3.Distance(transform.position, m_MoveTarget.position);
        transform.position = Vector3.Lerp(transform.position, m_MoveTarget.position, step / distance);
        IsMoveToPoint = step < distance;
    }

    public void SetStartPoint(Transform point)
    {
        transform.position = point.position;
    }

    public void MoveToPoint(Transform point)
    {
        m_MoveTarget = point;
        IsMoveToPoint = true;
    }

    /// <summary>
    /// Runs for the given time, then the player is unlocked and the level target is checked again.
    /// </summary>
    public void StartMove(float duration, EMoveType type)
    {
        if (b_IsRunning)
        {
            return;
        }
        StartCoroutine(_StartMove(duration, type));
    }

    IEnumerator _StartMove(float duration, EMoveType type)
    {
        b_IsRunning = true;
        Debug.Log("Player: " + type);
        yield return new WaitForSeconds(duration);
        b_IsRunning = false;
        IsUnlock = true;
        GameManager.Instance.CheckLevelTarget();
    }

    /// <summary>
    /// Stands still; the next level root starts locked again.
    /// </summary>
    public void SetWinState()
    {
        IsMoveToPoint = false;
        IsUnlock = false;
    }

    /// <summary>
    /// Ends the game lost. No revive is offered here, so canRevive changes nothing.
    /// </summary>
    public void SetFinishState(EFinishType type, bool canRevive)
    {
        IsMoveToPoint = false;
        Debug.Log("Player: " + type);
        GameManager.Instance.GameOver(false);
    }
}
