/*
 * Drifts a figure sideways at 2 units per second, pinned at y = 1 and z = -1. It moves right when
 * past the level midpoint and left otherwise.
 */
using UnityEngine;

public class Guy : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {
        Vector3 targetLocation = transform.position;
        targetLocation.z = -1;
        targetLocation.y = 1;

        if (transform.position.x > CatalinaGameManager.Configuration.LevelWidth * 0.5f)
            targetLocation.x += Time.deltaTime * 2;
        else
            targetLocation.x -= Time.deltaTime * 2;

        transform.position = targetLocation;
    }
}
