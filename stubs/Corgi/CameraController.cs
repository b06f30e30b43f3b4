// Stands in for the Corgi Engine (which is not rebuilt here): keeps the camera on the player (x and
// y, its own z) unless another script overrides it.
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// while true, this controller leaves the camera alone
    public bool OverrideCamera;

    protected Transform _target;

    /// <summary>
    /// Finds the player to follow. Called again when the camera is handed back (TeleporterIn).
    /// </summary>
    public void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        _target = player != null ? player.transform : null;
    }

    void LateUpdate()
    {
        if (OverrideCamera)
        {
            return;
        }
        if (_target == null)
        {
            Start();
            if (_target == null)
            {
                return;
            }
        }

        Vector3 position = transform.position;
        position.x = _target.position.x;
        position.y = _target.position.y;
        transform.position = position;
    }
}
