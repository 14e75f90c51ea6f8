// Stand-in for Unity's UI modules: UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI, Canvas and CanvasGroup.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // Listeners are kept in a plain list, so Instantiate carries them to the copy as it does a scene's persistent calls.
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate d) { if (d != null) (calls ??= new List<Delegate>()).Add(d); }
        internal void Remove(Delegate d) { calls?.RemoveAll(c => c.Equals(d)); }
        // A snapshot: listeners added or removed during Invoke take effect from the next call, as in Unity.
        internal Delegate[] Snapshot() { return calls == null ? new Delegate[0] : calls.ToArray(); }
        public void RemoveAllListeners() { calls?.Clear(); }
        public int GetPersistentEventCount() { return 0; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    // No raycasting here: the host delivers pointer events by calling the handlers of the object it means.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        [SerializeField] GameObject m_FirstSelected;
        GameObject selected;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set { if (value == null) return; systems.Remove(value); systems.Insert(0, value); }
        }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return selected; } }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
        protected override void Start() { if (m_FirstSelected != null && selected == null) selected = m_FirstSelected; }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public GameObject selectedObject
        {
            get { return system == null ? null : system.currentSelectedGameObject; }
            set { if (system != null) system.SetSelectedGameObject(value, this); }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public int index;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public bool isValid { get { return gameObject != null; } }
        public void Clear() { this = default(RaycastResult); }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = true; }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera enterEventCamera { get; set; }
        public Camera pressEventCamera { get; set; }

        GameObject press;
        public GameObject pointerPress
        {
            get { return press; }
            set { if (press == value) return; lastPress = press; press = value; }
        }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float planeDistance { get; set; } = 100f;
        public Camera worldCamera { get; set; }
        public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent) { Canvas c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // Whether the groups over a transform let it be used (Unity's rule for Selectable).
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) ignoreParents = true;
                }
                if (ignoreParents) return true;
            }
            return true;
        }
    }

    // Holds the colour and alpha that Graphic.CrossFadeColor/CrossFadeAlpha drive (Graphic.color stays as set).
    public sealed class CanvasRenderer : Component
    {
        Color crossColor = Color.white;
        public Color GetColor() { return crossColor; }
        public void SetColor(Color color) { crossColor = color; }
        public float GetAlpha() { return crossColor.a; }
        public void SetAlpha(float alpha) { crossColor.a = alpha; }
        public bool cull { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        Coroutine tween;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        public int depth { get { return -1; } }

        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useAlpha && !useRGB) return;
            Color from = canvasRenderer.GetColor();
            Color to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            StartTween(from, to, duration, ignoreTimeScale);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color from = canvasRenderer.GetColor();
            StartTween(from, new Color(from.r, from.g, from.b, alpha), duration, ignoreTimeScale);
        }

        // As Unity's tween runner: over time when the object is active, at once when it is not.
        void StartTween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            if (tween != null) { StopCoroutine(tween); tween = null; }
            if (!gameObject.activeInHierarchy || duration <= 0f) { canvasRenderer.SetColor(to); return; }
            tween = StartCoroutine(Tween(from, to, duration, ignoreTimeScale));
        }
        IEnumerator Tween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration;)
            {
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(t / duration)));
                yield return null;
            }
            tween = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_RichText = true;
        [SerializeField] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        // Interactable itself and not locked by a CanvasGroup above it.
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.AllowsInteraction(transform); }

        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null && IsActive()) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        [SerializeField] Graphic m_Graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public Graphic graphic { get { return m_Graphic; } set { m_Graphic = value; } }
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // A group that does not allow all off keeps its last toggle on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (m_Graphic != null) m_Graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable() { if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this, false); } }
        protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }
        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return toggles.FindAll(t => t.isOn); }
        public void SetAllTogglesOff() { SetAllTogglesOff(true); }
        public void SetAllTogglesOff(bool sendCallback)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] Direction m_Direction;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        bool shown;

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }
        public bool IsExpanded { get { return shown; } }

        // As in play mode: an unchanged value or an empty list leaves the value alone.
        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options != null && m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.enabled = data.image != null; }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        protected override void Start() { RefreshShownValue(); }
        public void Show() { if (IsActive() && IsInteractable()) shown = true; }
        public void Hide() { shown = false; }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
    }

    // Positions are in the viewport's local space; content is taken as a child of the viewport with anchors at its pivot.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Velocity;
        bool dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // The content's and the view's minimum corner and size on one axis.
        bool Axis(int axis, out float contentMin, out float hidden, out float viewMin)
        {
            contentMin = hidden = viewMin = 0f;
            RectTransform view = ViewRect;
            if (m_Content == null || view == null) return false;
            Rect c = m_Content.rect, v = view.rect;
            contentMin = (axis == 0 ? m_Content.anchoredPosition.x + c.xMin : m_Content.anchoredPosition.y + c.yMin);
            viewMin = axis == 0 ? v.xMin : v.yMin;
            hidden = axis == 0 ? c.width - v.width : c.height - v.height;
            return true;
        }

        float GetNormalized(int axis)
        {
            if (!Axis(axis, out float contentMin, out float hidden, out float viewMin)) return 0f;
            if (hidden <= 0f || Mathf.Approximately(hidden, 0f)) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }
        void SetNormalized(float value, int axis)
        {
            if (!Axis(axis, out float contentMin, out float hidden, out float viewMin)) return;
            float shift = (viewMin - value * hidden) - contentMin;
            if (Mathf.Abs(shift) < 0.01f) return;
            MoveContent(axis == 0 ? new Vector2(shift, 0f) : new Vector2(0f, shift));
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        void MoveContent(Vector2 by)
        {
            if (by == Vector2.zero || m_Content == null) return;
            m_Content.anchoredPosition += by;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        // Keeps the content over the view when the movement is bounded (a smaller content counts as the view's size);
        // the elastic spring is taken as settled at once.
        void Bound()
        {
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return;
            Vector2 by = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                if (!Axis(axis, out float contentMin, out float hidden, out float viewMin)) return;
                float off = 0f;
                if (contentMin > viewMin) off = viewMin - contentMin;
                else if (contentMin + Mathf.Max(hidden, 0f) < viewMin) off = viewMin - contentMin - Mathf.Max(hidden, 0f);
                if (off == 0f) continue;
                if (axis == 0) { by.x = off; m_Velocity.x = 0f; } else { by.y = off; m_Velocity.y = 0f; }
            }
            MoveContent(by);
        }

        public void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            dragging = true;
            m_Velocity = Vector2.zero;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive()) return;
            Vector2 d = new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f);
            MoveContent(d);
            Bound();
            float dt = Time.unscaledDeltaTime;
            if (m_Inertia && dt > 0f) m_Velocity = Vector2.Lerp(m_Velocity, d / dt, dt * 10f);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        protected virtual void LateUpdate()
        {
            if (dragging || m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (!m_Inertia) m_Velocity = Vector2.zero;
            if (m_Velocity == Vector2.zero || dt <= 0f) return;
            m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
            if (Mathf.Abs(m_Velocity.x) < 1f) m_Velocity.x = 0f;
            if (Mathf.Abs(m_Velocity.y) < 1f) m_Velocity.y = 0f;
            MoveContent(new Vector2(m_Horizontal ? m_Velocity.x * dt : 0f, m_Vertical ? m_Velocity.y * dt : 0f));
            Bound();
        }
    }
}
