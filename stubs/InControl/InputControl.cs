// Stand-in for InControl's InputControl (InControl input library). Not the real library:
// written from the game's calls. The host sets a pending value; InputManager.Update() makes it
// the current one.
using System;

namespace InControl
{
    public class InputControl
    {
        // A control counts as pressed when |Value| is above this.
        public const float PressThreshold = 0.5f;

        float pendingValue;
        bool lastPressed;

        public float Value { get; private set; }
        public bool IsPressed { get; private set; }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }

        // Host-facing: button state for the next frame.
        public void SetPressed(bool pressed)
        {
            pendingValue = pressed ? 1f : 0f;
        }

        // Host-facing: axis or analog value for the next frame.
        public void SetValue(float value)
        {
            pendingValue = value;
        }

        internal void Commit()
        {
            Value = pendingValue;
            IsPressed = Math.Abs(Value) > PressThreshold;
            WasPressed = IsPressed && !lastPressed;
            WasReleased = !IsPressed && lastPressed;
            lastPressed = IsPressed;
        }

        public static implicit operator float(InputControl control)
        {
            return control.Value;
        }
    }
}
