// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts, images and buttons keep their values; host/ invokes a button's onClick and a trigger's pointer events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; }
    public class Button : Behaviour { public Events.UnityEvent onClick = new Events.UnityEvent(); }
}

namespace UnityEngine
{
    public class RectTransform : Component { public Vector2 anchoredPosition; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}
