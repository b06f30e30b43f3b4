/*
 * Adds an EventTrigger in Awake whose Submit entry invokes the sibling Button's onClick, so a
 * submit event from the EventSystem runs the same listeners as a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof (Button))]
public class AutoSubmitTrigger : MonoBehaviour {
    

    void Awake()
    {
        var parent = GetComponent<Button>();
        var trigger = gameObject.AddComponent<EventTrigger>();

        var pointerEvent = new EventTrigger.Entry();
        pointerEvent.eventID = EventTriggerType.Submit;

        pointerEvent.callback.AddListener((eventData) => { parent.onClick.Invoke(); });
        trigger.triggers.Add(pointerEvent);
    }
}
