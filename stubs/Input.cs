// Stand-in for Unity's Input System, not the package: actions whose values the host sets, and the keyboard's shift key,
// written from what the game's scripts call (see README.md).
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        Vector2 value;
        bool held, isEnabled;
        int pressFrame = -1;

        public InputAction(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public void Enable()
        {
            isEnabled = true;
        }

        public void Disable()
        {
            isEnabled = false;
        }

        // The host's keyboard and mouse: the control is held at a value until Release; its press begins in the next frame.
        public void Press(float x, float y)
        {
            if (!held) pressFrame = Time.frameCount + 1;
            held = true;
            value = new Vector2(x, y);
        }

        public void Release()
        {
            held = false;
            value = new Vector2(0f, 0f);
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            Vector2 read = IsPressed() ? value : new Vector2(0f, 0f);
            return typeof(TValue) == typeof(float) ? (TValue)(object)read.x : (TValue)(object)read;
        }

        public bool IsPressed() => isEnabled && held;
        public bool WasPressedThisFrame() => IsPressed() && pressFrame == Time.frameCount;
        public bool triggered => WasPressedThisFrame();
    }

    public struct InputActionProperty
    {
        public InputActionProperty(InputAction action)
        {
            this.action = action;
        }

        public InputAction action { get; }
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();
        public KeyControl leftShiftKey { get; } = new KeyControl();
    }

    public class KeyControl
    {
        // Set by the host.
        public bool isPressed { get; set; }
    }
}
