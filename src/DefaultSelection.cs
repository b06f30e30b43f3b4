/*
 * Selects this object's Selectable once, on the first key press that comes after a frame with no
 * key held, so keys still held when the object appears are ignored until released; after that
 * Update does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Selectable))]
public class DefaultSelection : MonoBehaviour
{
    bool noKeysDown = false;
    bool noKeysUp = false;

    void Update()
    {
        if (noKeysUp)
        {
            return;
        }

        if (!noKeysDown && Input.anyKey)
        {
            return;
        }
        else
        {
            noKeysDown = true;
        }

        if (!Input.anyKeyDown)
        {
            return;
        }
        noKeysUp = true;
        GetComponent<Selectable>().Select();
    }
}
