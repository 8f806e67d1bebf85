// Stand-in for Unity's Input (UnityEngine.Input, Touch, TouchPhase, KeyCode): there is no device. The host presses keys
// with the stand-in call Input.SimulateKey: the key is down (GetKeyDown) during the next frame and up (GetKeyUp)
// in the frame after. No touches; the pointer (the mouse, or one finger) is moved and its button pressed and let go by the
// host (mousePosition, SimulateMouseButton).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressFrame = new Dictionary<KeyCode, int>();

        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition { get; set; }

        // Stand-in only: press key k for the next frame.
        public static void SimulateKey(KeyCode k) { pressFrame[k] = Time.frameCount + 1; }
        internal static void Reset() { pressFrame.Clear(); mouseHeld = false; mouseUpFrame = -1; }

        static bool mouseHeld;
        static int mouseUpFrame = -1;

        // Stand-in only: the pointer's button goes down (true) or is let go (false); let go, GetMouseButtonUp(0) is true
        // during the next frame.
        public static void SimulateMouseButton(bool down)
        {
            if (mouseHeld && !down) mouseUpFrame = Time.frameCount + 1;
            mouseHeld = down;
        }

        static bool At(KeyCode k, int offset)
        {
            int f;
            return pressFrame.TryGetValue(k, out f) && Time.frameCount == f + offset;
        }

        public static bool GetKeyDown(KeyCode key) { return At(key, 0); }
        public static bool GetKeyUp(KeyCode key) { return At(key, 1); }

        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == mouseUpFrame; }

    }
}
