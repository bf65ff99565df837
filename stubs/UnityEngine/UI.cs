// Stand-in for Unity's UI, event system and TextMeshPro packages, written from their callers in src/, not from Unity's source.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public EventSystem eventSystem { get; }

        public PointerEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    /// <summary>The host says whether the pointer is over UI (overUI) and clicks objects with Click.</summary>
    public class EventSystem
    {
        /// <summary>
        /// current starts as a new EventSystem here, so it is not null before any scene exists,
        /// unlike Unity, where it stays null until an EventSystem in the scene is enabled.
        /// </summary>
        public static EventSystem current { get; internal set; } = new EventSystem();

        public bool overUI;

        /// <summary>
        /// Both overloads return the host-set overUI flag and ignore pointerId, unlike Unity, which
        /// checks whether that pointer's last raycast hit a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => overUI;
        public bool IsPointerOverGameObject(int pointerId) => overUI;

        /// <summary>
        /// Sends OnPointerDown, then OnPointerUp, then OnPointerClick to the active and enabled
        /// components of go that handle them.
        /// </summary>
        public void Click(GameObject go)
        {
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData(this)));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData(this)));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData(this)));
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (T h in go.GetComponents<T>())
            {
                if (!(h is Component c) || !c.m_On || c.destroyed) continue;
                try { call(h); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    /// <summary>value stays within minValue..maxValue; a change invokes onValueChanged.</summary>
    public class Slider : Behaviour
    {
        float m_Min, m_Max = 1f, m_Value;

        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        void Set(float v)
        {
            v = Mathf.Clamp(v, m_Min, m_Max);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Behaviour
    {
        bool m_IsOn;

        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
    }

    /// <summary>Setting text invokes onValueChanged only on a real change; Select gives it the focus.</summary>
    public class TMP_InputField : Behaviour
    {
        static TMP_InputField focused;
        string m_Text = "";

        [NonSerialized] public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public bool isFocused => ReferenceEquals(focused, this);

        public void Select() => focused = this;
    }
}
