// Stand-in of the Unity engine, not Unity's code: the mouse, touches, the screen and immediate-mode GUI buttons.
namespace UnityEngine
{
    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity gives the size of the game window or device screen.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    public static class Input
    {
        // what the host set, taken at the start of each frame
        internal static Vector3 m_nextMouse;
        internal static bool m_nextPressed;
        internal static Touch[] m_nextTouches = new Touch[0];
        static bool m_lastPressed;
        static bool m_pressed;
        internal static bool m_down;
        static Touch[] m_touches = new Touch[0];
        static int m_lastTouchCount;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return m_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])m_touches.Clone(); } }

        public static bool GetMouseButtonDown(int p_button) { return p_button == 0 && m_down; }
        public static bool GetMouseButton(int p_button) { return p_button == 0 && m_pressed; }

        // clears this frame's input
        public static void ResetInputAxes()
        {
            m_down = false;
            m_pressed = false;
            m_touches = new Touch[0];
        }

        internal static void NextFrame()
        {
            mousePosition = m_nextMouse;
            m_pressed = m_nextPressed;
            m_down = m_nextPressed && !m_lastPressed;
            m_lastPressed = m_nextPressed;
            m_touches = m_nextTouches;
            // a finger already down last frame is held, a new one began
            for (int i = 0; i < m_touches.Length; i++) { m_touches[i].phase = i < m_lastTouchCount ? TouchPhase.Stationary : TouchPhase.Began; }
            m_lastTouchCount = m_touches.Length;
        }

        internal static void Clear()
        {
            m_nextMouse = Vector3.zero;
            m_nextPressed = false;
            m_nextTouches = new Touch[0];
            m_lastPressed = false;
            m_lastTouchCount = 0;
            NextFrame();
        }
    }

    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public static class GUIUtility
    {
        public static Vector2 ScreenToGUIPoint(Vector2 p_screen) { return p_screen; }
    }

    public static class GUI
    {
        // true on the frame the mouse went down inside the rect (y from the top); the first such button uses the click up
        public static bool Button(Rect p_rect, string p_text, GUIStyle p_style)
        {
            float x = Input.mousePosition.x;
            float y = Screen.height - Input.mousePosition.y;
            // True on mouse down here; Unity's button returns true on release over it.
            if (!Input.m_down || x < p_rect.x || x > p_rect.x + p_rect.width || y < p_rect.y || y > p_rect.y + p_rect.height)
            {
                return false;
            }
            Input.m_down = false;
            return true;
        }
    }
}
