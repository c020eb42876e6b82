using UnityEngine;

/// <summary>
/// The main camera: stays where it is put, or follows the player.
/// </summary>
public class CameraController : MonoBehaviour
{
    public enum EState
    {
        Stay,
        Follow,
    }

    public static CameraController Instance { get; private set; }

    public EState MotionState { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        if (MotionState == EState.Follow && PlayerController.Instance != null)
        {
            Vector3 target = PlayerController.Instance.transform.position;
            transform.position = new Vector3(target.x, target.y, transform.position.z);
        }
    }
}
