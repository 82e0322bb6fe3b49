// Stand-in of the Unity engine, not Unity's code: a transform in a hierarchy, children following their parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // setting it keeps the world position and rotation
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (m_parent != null) { m_parent.m_children.Remove(this); }
                m_parent = value;
                if (value != null) { value.m_children.Add(this); }
                position = p;
                // localScale is left unchanged here, so the world scale shifts under a scaled
                // parent, while Unity's parent setter adjusts localScale to keep the world scale.
                localRotation = value == null ? r : Quaternion.Inverse(value.rotation) * r;
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        internal Quaternion rotation { get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; } }

        internal Vector3 TransformPoint(Vector3 p_local)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, p_local);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 p_world)
        {
            Vector3 p = (m_parent == null ? p_world : m_parent.InverseTransformPoint(p_world)) - localPosition;
            p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float p_a, float p_b) { return p_b == 0 ? 0 : p_a / p_b; }

        // along its own axes
        public void Translate(Vector3 p_translation) { position = position + rotation * p_translation; }
    }
}
