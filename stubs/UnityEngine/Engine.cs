// Stand-in of the Unity engine, not Unity's code: the host's side. Unity's player runs the frames and passes on
// the input; here the example and the tests do it through these calls, which are not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Pending
        {
            public MonoBehaviour m_script;
            public string m_method;
            public IEnumerator m_routine;
            public double m_time;
            public int m_frame;
        }

        internal static List<GameObject> m_objects = new List<GameObject>();
        internal static bool m_quit;
        static List<MonoBehaviour> m_toLoad = new List<MonoBehaviour>();
        static bool m_loaded;
        static int m_frame;
        static List<Pending> m_invokes = new List<Pending>();
        static List<Pending> m_coroutines = new List<Pending>();
        static Dictionary<string, MethodInfo> m_methods = new Dictionary<string, MethodInfo>();

        public static bool QuitCalled { get { return m_quit; } }

        // the mouse at a pixel from the bottom left, pressed or not, from the next frame on
        public static void SetMouse(Vector2 p_position, bool p_pressed)
        {
            Input.m_nextMouse = p_position;
            Input.m_nextPressed = p_pressed;
        }

        // the screen points touched from the next frame on; none lifts every finger
        public static void SetTouches(params Vector2[] p_positions)
        {
            Input.m_nextTouches = new Touch[p_positions.Length];
            for (int i = 0; i < p_positions.Length; i++) { Input.m_nextTouches[i].position = p_positions[i]; }
        }

        // an empty world, as before a scene is loaded
        public static void Clear()
        {
            m_objects.Clear();
            m_toLoad.Clear();
            m_invokes.Clear();
            m_coroutines.Clear();
            m_loaded = false;
            m_quit = false;
            m_frame = 0;
            Time.m_time = 0;
            Time.deltaTime = 0;
            Input.Clear();
        }

        // one frame as Unity runs it; the first one wakes what was added before it, as a scene load does
        public static void RunFrame(float p_deltaTime)
        {
            m_frame++;
            Time.deltaTime = p_deltaTime;
            Time.m_time += p_deltaTime;
            Input.NextFrame();
            if (!m_loaded)
            {
                m_loaded = true;
                foreach (MonoBehaviour b in m_toLoad)
                {
                    if (b.gameObject.activeInHierarchy && !b.m_awoken) { Wake(b); }
                }
                m_toLoad.Clear();
            }
            // scripts added during the frame start at the next one
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour b in scripts)
            {
                if (Runs(b) && !b.m_started)
                {
                    b.m_started = true;
                    Call(b, "Start", false, null);
                }
            }
            Each(scripts, "Update");
            foreach (Pending p in m_invokes.ToArray())
            {
                if (p.m_time <= Time.m_time)
                {
                    m_invokes.Remove(p);
                    Call(p.m_script, p.m_method, false, null);
                }
            }
            foreach (Pending p in m_coroutines.ToArray())
            {
                if (p.m_time <= Time.m_time && p.m_frame < m_frame)
                {
                    m_coroutines.Remove(p);
                    if (p.m_script.gameObject.activeInHierarchy) { Step(p); }
                }
            }
            Each(scripts, "LateUpdate");
            // OnGUI runs once a frame here, after LateUpdate. Unity calls it once for each GUI
            // event, so often several times in a frame.
            Each(scripts, "OnGUI");
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in m_objects.ToArray())
            {
                foreach (Component c in go.m_components)
                {
                    if (c is MonoBehaviour) { all.Add((MonoBehaviour)c); }
                }
            }
            return all;
        }

        static bool Runs(MonoBehaviour p_script) { return p_script.m_awoken && p_script.enabled && p_script.gameObject.activeInHierarchy; }

        static void Each(List<MonoBehaviour> p_scripts, string p_method)
        {
            foreach (MonoBehaviour b in p_scripts)
            {
                if (Runs(b) && b.m_started) { Call(b, p_method, false, null); }
            }
        }

        static void Wake(MonoBehaviour p_script)
        {
            p_script.m_awoken = true;
            Call(p_script, "Awake", false, null);
            if (p_script.enabled) { Call(p_script, "OnEnable", false, null); }
        }

        internal static void Added(Component p_component)
        {
            MonoBehaviour b = p_component as MonoBehaviour;
            if (b == null) { return; }
            if (!m_loaded) { m_toLoad.Add(b); }
            else if (b.gameObject.activeInHierarchy) { Wake(b); }
        }

        internal static void Activated(GameObject p_object)
        {
            if (!m_loaded) { return; }
            foreach (MonoBehaviour b in p_object.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.m_awoken) { Wake(b); }
                else if (b.enabled) { Call(b, "OnEnable", false, null); }
            }
        }

        internal static void Enabled(Behaviour p_behaviour)
        {
            MonoBehaviour b = p_behaviour as MonoBehaviour;
            if (m_loaded && b != null && b.m_awoken && b.gameObject.activeInHierarchy) { Call(b, "OnEnable", false, null); }
        }

        internal static void Invoke(MonoBehaviour p_script, string p_method, float p_time)
        {
            m_invokes.Add(new Pending { m_script = p_script, m_method = p_method, m_time = Time.m_time + p_time });
        }

        // runs at once up to its first yield, as in Unity
        internal static void StartCoroutine(MonoBehaviour p_script, string p_method)
        {
            MethodInfo m = Find(p_script.GetType(), p_method, 0);
            Step(new Pending { m_script = p_script, m_routine = (IEnumerator)m.Invoke(p_script, null) });
        }

        static void Step(Pending p_routine)
        {
            // Only a WaitForSeconds sets a delay here, and any other yielded value resumes on the
            // next frame. Unity waits for a yielded coroutine or nested IEnumerator to finish
            // first.
            if (!p_routine.m_routine.MoveNext()) { return; }
            WaitForSeconds wait = p_routine.m_routine.Current as WaitForSeconds;
            p_routine.m_time = Time.m_time + (wait != null ? wait.m_seconds : 0);
            p_routine.m_frame = m_frame;
            m_coroutines.Add(p_routine);
        }

        // a script's method by name, private ones too; one taking the value if there is one, else one taking nothing
        internal static void Call(MonoBehaviour p_script, string p_method, bool p_hasValue, object p_value)
        {
            MethodInfo m = p_hasValue ? Find(p_script.GetType(), p_method, 1) : null;
            object[] args = new object[] { p_value };
            if (m == null)
            {
                m = Find(p_script.GetType(), p_method, 0);
                args = null;
            }
            if (m == null) { return; }
            try
            {
                m.Invoke(p_script, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs a script's exception and goes on with the frame
                Debug.LogError(e.InnerException);
            }
        }

        static MethodInfo Find(Type p_type, string p_method, int p_args)
        {
            string key = p_type.FullName + "." + p_method + "/" + p_args;
            MethodInfo found;
            if (m_methods.TryGetValue(key, out found)) { return found; }
            for (Type t = p_type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == p_method && m.GetParameters().Length == p_args) { found = m; }
                }
            }
            m_methods[key] = found;
            return found;
        }
    }
}
