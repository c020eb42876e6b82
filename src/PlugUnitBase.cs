using System.Collections;
using UnityEngine;

/// <summary>
/// A plug the player pulls with a tap. One plug moves at a time; once out, it reports its index
/// to the plug sequence and lets GameManager check the level target.
/// </summary>
public class PlugUnitBase : MonoBehaviour
{
    private static bool b_IsLocked;

    public int m_Index;
    public Vector3 m_PullOffset = new Vector3(0, 3);
    public float m_PullTime = 0.5f;
    public float m_HintTime = 1f;

    public bool IsPulled { get; private set; }

    public static void ResetLockState()
    {
        b_IsLocked = false;
    }

    void OnMouseDown()
    {
        if (IsPulled || b_IsLocked || GameManager.Instance.IsGameOver)
        {
            return;
        }
        StartCoroutine(_PullOut());
    }

    IEnumerator _PullOut()
    {
        b_IsLocked = true;
        Vector3 start = transform.position;
        float time = 0;
        while (time < m_PullTime)
        {
            yield return null;
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(start, start + m_PullOffset, time / m_PullTime);
        }
        b_IsLocked = false;
        IsPulled = true;
        GameManager.Instance.AddPlugSequence(m_Index);
        GameManager.Instance.CheckLevelTarget();
    }

    public IEnumerator DoHint()
    {
        Debug.Log("Hint: " + gameObject.name);
        yield return new WaitForSeconds(m_HintTime);
    }
}
