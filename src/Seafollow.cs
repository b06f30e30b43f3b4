/*
 * Copies the main camera's x and z each frame after movement, keeping the object's own height.
 */
using UnityEngine;

public class Seafollow : MonoBehaviour
{
    void Start()
    {

    }
    void LateUpdate()
    {
        Vector3 position = Camera.main.transform.position;
        position.y = transform.position.y;
        transform.position = position;
    }
}
