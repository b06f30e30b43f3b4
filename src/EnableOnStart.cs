/*
 * Activates each GameObject listed in EnableThese when this component awakes.
 */
using UnityEngine;

public class EnableOnStart : MonoBehaviour 
{
    public GameObject[] EnableThese;

    void Awake()
    {
        foreach(var thing in EnableThese)
        {
            thing.SetActive(true);
        }
    }
}
