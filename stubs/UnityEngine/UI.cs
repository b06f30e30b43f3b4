// Stand-in for Unity's UI and event system (Unity itself is not here; nothing is drawn): graphics hold
// their colour, text and sprite; buttons hold their click event; when Return is pressed the event system
// sends Submit to the selected object's EventTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>Makes this the event system's selected object.</summary>
        public void Select() { EventSystem.currentSelectedGameObject = gameObject; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public enum EventTriggerType { Submit = 15 }

    public class BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }

    public static class EventSystem
    {
        /// <summary>
        /// Selection is one static field here, while Unity keeps it on each EventSystem instance
        /// and reads it through EventSystem.current.
        /// </summary>
        public static GameObject currentSelectedGameObject;

        /// <summary>Return sends Submit to the EventTriggers of the selected, active object.</summary>
        internal static void Process()
        {
            GameObject selected = currentSelectedGameObject;
            // Only the Return key submits here, and only EventTrigger Submit entries receive it;
            // in Unity a selected Button also fires onClick on Submit.
            if (!Input.GetKeyDown(KeyCode.Return) || selected == null || !selected.activeInHierarchy)
                return;
            foreach (EventTrigger trigger in selected.GetComponents<EventTrigger>())
                foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
                    if (entry.eventID == EventTriggerType.Submit)
                        entry.callback.Invoke(new BaseEventData());
        }
    }
}
