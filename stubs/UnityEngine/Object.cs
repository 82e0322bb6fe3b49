// Stand-in of the Unity engine, not Unity's code: objects, components and messages as the scripts use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type m_type;
        public RequireComponent(Type p_type) { m_type = p_type; }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null reference is false here; in Unity an object that was destroyed also compares
        /// false.
        /// </summary>
        public static implicit operator bool(Object p_object) { return !ReferenceEquals(p_object, null); }

        // the active objects, or the components on active objects, of a type
        public static Object[] FindObjectsOfType(Type p_type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.m_objects.ToArray())
            {
                if (!go.activeInHierarchy) { continue; }
                if (p_type.IsInstanceOfType(go)) { found.Add(go); }
                foreach (Component c in go.m_components)
                {
                    if (p_type.IsInstanceOfType(c)) { found.Add(c); }
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        bool m_active = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string p_name, params Type[] p_components)
        {
            name = p_name;
            Engine.m_objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (Type t in p_components) { AddComponent(t); }
        }

        public bool activeSelf { get { return m_active; } }
        internal bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public void SetActive(bool p_value)
        {
            if (m_active == p_value) { return; }
            m_active = p_value;
            if (p_value && activeInHierarchy) { Engine.Activated(this); }
        }

        // the components that the added one requires come first
        public Component AddComponent(Type p_type)
        {
            foreach (RequireComponent r in p_type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_type) == null) { AddComponent(r.m_type); }
            }
            Component c = (Component)Activator.CreateInstance(p_type, true);
            c.gameObject = this;
            m_components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type p_type)
        {
            foreach (Component c in m_components)
            {
                if (p_type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // itself and its active children, depth first
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> p_found) where T : Component
        {
            if (!m_active) { return; }
            foreach (Component c in m_components)
            {
                if (c is T) { p_found.Add((T)c); }
            }
            foreach (Transform child in transform.m_children) { child.gameObject.Collect(p_found); }
        }

        /// <summary>
        /// The SendMessageOptions argument is ignored. With RequireReceiver, Unity logs an error
        /// when no script has the method, while this stub stays silent.
        /// </summary>
        public void BroadcastMessage(string p_method, SendMessageOptions p_options) { Broadcast(p_method, false, null); }

        public void BroadcastMessage(string p_method, object p_value, SendMessageOptions p_options) { Broadcast(p_method, true, p_value); }

        // every script of it, disabled scripts too, while it is active
        public void SendMessage(string p_method, SendMessageOptions p_options)
        {
            if (activeInHierarchy) { Send(p_method, false, null); }
        }

        void Send(string p_method, bool p_hasValue, object p_value)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour) { Engine.Call((MonoBehaviour)c, p_method, p_hasValue, p_value); }
            }
        }

        // every script of it and of its active children, disabled scripts too
        void Broadcast(string p_method, bool p_hasValue, object p_value)
        {
            if (!activeInHierarchy) { return; }
            Send(p_method, p_hasValue, p_value);
            foreach (Transform child in transform.m_children.ToArray()) { child.gameObject.Broadcast(p_method, p_hasValue, p_value); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Camera camera { get { return gameObject.camera; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public void BroadcastMessage(string p_method, SendMessageOptions p_options) { gameObject.BroadcastMessage(p_method, p_options); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) { return; }
                m_enabled = value;
                // Turning a script off calls no OnDisable here, and SetActive(false) calls none
                // either, whereas Unity calls OnDisable in both cases.
                if (value) { Engine.Enabled(this); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        public bool useGUILayout = true;

        public void Invoke(string p_method, float p_time) { Engine.Invoke(this, p_method, p_time); }

        public void StartCoroutine(string p_method) { Engine.StartCoroutine(this, p_method); }
    }
}
