// Stand-in for the CnControls package: virtual joysticks, buttons and touchpads on screen, read through CnInputManager.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    internal interface IVirtualControl
    {
        float Axis(string axisName);
        bool Button(string buttonName);
        bool ButtonDown(string buttonName);
    }

    // Answers from the enabled controls on active objects; a name no control gives falls back to Input, as the package does.
    // The controls are those registered: each registers in OnEnable and unregisters in OnDisable, which the engine
    // calls on every disable, deactivation and destroy.
    public static class CnInputManager
    {
        static readonly List<IVirtualControl> controls = new List<IVirtualControl>();

        internal static void Register(IVirtualControl c) { if (!controls.Contains(c)) controls.Add(c); }
        internal static void Unregister(IVirtualControl c) { controls.Remove(c); }

        public static float GetAxis(string axisName)
        {
            foreach (IVirtualControl c in controls)
            {
                float v = c.Axis(axisName);
                if (v != 0f) return v;
            }
            return Input.GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            foreach (IVirtualControl c in controls) if (c.Button(buttonName)) return true;
            return Input.GetButton(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            foreach (IVirtualControl c in controls) if (c.ButtonDown(buttonName)) return true;
            return Input.GetButtonDown(buttonName);
        }
    }

    // The stick follows the pointer from where it was pressed; the axes are the offset over MovementRange, each in -1..1.
    public class SimpleJoystick : MonoBehaviour, IVirtualControl, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        Vector2 pressPosition;
        Vector2 value;

        void OnEnable() { CnInputManager.Register(this); }
        // As the package does, hiding only unregisters: a stick held when hidden is still held when shown again.
        void OnDisable() { CnInputManager.Unregister(this); }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressPosition = eventData.position;
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 d = Vector2.ClampMagnitude(eventData.position - pressPosition, MovementRange);
            value = MovementRange > 0f ? d / MovementRange : Vector2.zero;
        }

        public void OnPointerUp(PointerEventData eventData) { PointerUpWithoutEvent(); }

        public void PointerUpWithoutEvent() { value = Vector2.zero; }

        float IVirtualControl.Axis(string axisName)
        {
            if (axisName == HorizontalAxisName) return value.x;
            if (axisName == VerticalAxisName) return value.y;
            return 0f;
        }
        bool IVirtualControl.Button(string buttonName) { return false; }
        bool IVirtualControl.ButtonDown(string buttonName) { return false; }
    }

    // Held while a pointer is down on it; GetButtonDown is true only in the frame the press began.
    public class SimpleButton : MonoBehaviour, IVirtualControl, IPointerDownHandler, IPointerUpHandler
    {
        public string ButtonName = "Jump";
        bool pressed;
        int pressFrame = -1;

        void OnEnable() { CnInputManager.Register(this); }
        // Hiding only unregisters; the press stays until released (ResetButtons does it before an ad).
        void OnDisable() { CnInputManager.Unregister(this); }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!pressed) pressFrame = Time.frameCount;
            pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData) { Reset(); }

        public void Reset() { pressed = false; }

        float IVirtualControl.Axis(string axisName) { return 0f; }
        bool IVirtualControl.Button(string buttonName) { return pressed && buttonName == ButtonName; }
        bool IVirtualControl.ButtonDown(string buttonName) { return pressed && buttonName == ButtonName && pressFrame == Time.frameCount; }
    }

    // The axes are the pointer's drag delta of this frame; with no drag this frame they are zero.
    public class Touchpad : MonoBehaviour, IVirtualControl, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        Vector2 value;
        int dragFrame = -1;

        void OnEnable() { CnInputManager.Register(this); }
        void OnDisable() { CnInputManager.Unregister(this); OnPointerUp(); }

        public void OnPointerDown(PointerEventData eventData) { value = Vector2.zero; }

        public void OnDrag(PointerEventData eventData)
        {
            value = eventData.delta;
            dragFrame = Time.frameCount;
        }

        public void OnPointerUp(PointerEventData eventData = null)
        {
            value = Vector2.zero;
            dragFrame = -1;
        }

        float IVirtualControl.Axis(string axisName)
        {
            if (dragFrame != Time.frameCount) return 0f;
            if (axisName == HorizontalAxisName) return value.x;
            if (axisName == VerticalAxisName) return value.y;
            return 0f;
        }
        bool IVirtualControl.Button(string buttonName) { return false; }
        bool IVirtualControl.ButtonDown(string buttonName) { return false; }
    }
}
