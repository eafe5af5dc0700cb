// Engine stand-in: Transform (hierarchy, position, scale, angles; no rotation math) and RectTransform (UI rect).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform m_parent;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();
        private Vector3 m_localPosition, m_localScale = Vector3.one, m_localEuler;

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value);
        }

        public Transform root => m_parent == null ? this : m_parent.root;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves under p (null: a root); worldPositionStays keeps the world position, scale and angles.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool wasActive = go.activeInHierarchy, wasLive = Engine.Live(go);
            SceneState scene = Engine.SceneOf(go);
            m_parent?.children.Remove(this);
            m_parent = p;
            if (p == null) go.scene = scene;
            else p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                eulerAngles = euler;
            }
            bool nowActive = go.activeInHierarchy;
            if (!Engine.Live(go)) return;
            if ((!wasActive || !wasLive) && nowActive) Engine.Activate(go);
            else if (wasActive && wasLive && !nowActive) Engine.Deactivate(go);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        /// <summary>World position: the parent's world position plus the parent's world scale times localPosition.</summary>
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
            set
            {
                if (m_parent == null)
                {
                    m_localPosition = value;
                    return;
                }
                Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        /// <summary>World angles in degrees (0..360): the parents' angles added up.</summary>
        public Vector3 eulerAngles
        {
            get => Wrap(m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler);
            set => m_localEuler = Wrap(m_parent == null ? value : value - m_parent.eulerAngles);
        }

        private static float Wrap(float a) => a - 360f * Mathf.Floor(a / 360f);

        private static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));

        /// <summary>Puts t in this transform's place (same object, parent, children and values).</summary>
        internal void ReplaceWith(Transform t)
        {
            t.go = go;
            t.m_parent = m_parent;
            t.children = children;
            t.m_localPosition = m_localPosition;
            t.m_localScale = m_localScale;
            t.m_localEuler = m_localEuler;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = t;
            foreach (Transform child in children) child.m_parent = t;
            go.components[0] = t;
            children = new List<Transform>();
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>The position in the parent (anchors and pivot at the centre): localPosition's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The rect on the screen, in pixels from the bottom left: centred on position, sizeDelta times the world scale.</summary>
        public Rect ScreenRect
        {
            get
            {
                Vector3 p = position, s = lossyScale;
                float w = System.Math.Abs(sizeDelta.x * s.x), h = System.Math.Abs(sizeDelta.y * s.y);
                return new Rect(p.x - w / 2f, p.y - h / 2f, w, h);
            }
        }
    }
}
