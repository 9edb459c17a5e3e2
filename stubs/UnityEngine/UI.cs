// Stand-in for Unity's UI, events and event-system namespaces: components that hold what the
// scripts set (nothing is drawn) and a button whose clicks the host passes on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToList())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color32 color { get; set; } = new Color32(255, 255, 255, 255);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Button : MonoBehaviour
    {
        [NonSerialized] private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } }

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }
}
