// Stand-in for the Unity engine, not Unity: the UI that the scripts touch (UnityEngine.UI,
// UnityEngine.EventSystems, TextMeshPro). A slider or toggle tells its listeners when its value
// changes, as the inspector's On Value Changed does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) => listeners.Add(a);
        public void Invoke(T value) { foreach (var a in listeners.ToArray()) a(value); }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float min_value, max_value = 1, current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        public float minValue { get => min_value; set { min_value = value; this.value = current; } }
        public float maxValue { get => max_value; set { max_value = value; this.value = current; } }
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, min_value, max_value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Behaviour
    {
        bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        /// <summary>
        /// Unity's Toggle also updates its ToggleGroup on change, which this stub lacks.
        /// </summary>
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object in this stub, while Unity's EventSystem also sends a deselect
        /// event to the previously selected object and a select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
