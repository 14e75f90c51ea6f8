// Stand-in for Unity's UI modules: UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI, Canvas and CanvasGroup.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are kept in a plain list, so Instantiate carries them to the copy as it does a scene's persistent calls.
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate d) { if (d != null) (calls ??= new List<Delegate>()).Add(d); }
        // A snapshot: listeners added during Invoke take effect from the next call, as in Unity.
        internal Delegate[] Snapshot() { return calls == null ? new Delegate[0] : calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    // No raycasting here: the host delivers pointer events by calling the handlers of the object it means.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped in this stub, while Unity's BaseEventData keeps
        /// it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    // Only the pointer down and up events (with Unity's values) are here.
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    // Calls the callbacks of its entries for the event it is given.
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in m_Delegates) if (e.eventID == id) e.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // Whether the groups over a transform let it be used (Unity's rule for Selectable).
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Interactable itself and not locked by a CanvasGroup above it.
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.AllowsInteraction(transform); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// Any pointer click counts in this stub, while Unity's Button returns early unless the
        /// left button was used.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
        public float normalizedValue { get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        protected virtual void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    // Only the chosen index among the options' count: no caption is shown.
    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<string> m_Options = new List<string>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }
        public int value
        {
            get { return m_Value; }
            set
            {
                // As in play mode: an unchanged value or an empty list leaves the value alone.
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> options) { m_Options.AddRange(options); }
    }

    // Holds its content only: nothing drags it here.
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    }
}
