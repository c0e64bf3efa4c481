// Stand-in for the Unity engine's UI module (UnityEngine.UI widgets hold their state; nothing is
// drawn) and its events (UnityEngine.Events: listeners called in order by Invoke).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        // Copies get their own listener list (see Object.Instantiate).
        internal UnityEventBase Copy()
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.calls = new List<Delegate>(calls);
            return c;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    // Setting a widget's value (Slider.value, clamped; InputField.text; Toggle.isOn) does not call
    // onValueChanged: whoever plays the user sets the value, then invokes onValueChanged.
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float v;
        public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : MonoBehaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string t = "";
        public string text { get => t; set => t = value ?? ""; }
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn = true;
    }

    // verticalNormalizedPosition (1 = top, 0 = bottom) is a plain value. Setting it calls
    // normalizedPositionSet (a hook for whatever drives the content, e.g. a scroller, which then
    // scrolls) and onValueChanged(new Vector2(0, value)). The content driver reports its own
    // scrolling with SetNormalizedPositionWithoutNotify (no hook, no event) and invokes
    // onValueChanged itself when it wants listeners told.
    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public bool vertical = true;
        public RectTransform content;
        public event Action<float> normalizedPositionSet;
        float pos = 1;

        public float verticalNormalizedPosition
        {
            get => pos;
            set
            {
                pos = value;
                normalizedPositionSet?.Invoke(value);
                onValueChanged.Invoke(new Vector2(0, value));
            }
        }

        public void SetNormalizedPositionWithoutNotify(float value) => pos = value;
    }

    public class GridLayoutGroup : MonoBehaviour { }
}
