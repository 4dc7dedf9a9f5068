// Plain stand-in for the Unity engine: Transform (parent/child hierarchy, local and world position,
// rotation and scale) and RectTransform (size, pivot, anchors kept simple).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent/child tree of transforms whose world position, rotation and scale are found
    /// by walking up the parents. Space has no World member here, unlike Unity, so only Self names
    /// a value, and Translate moves along world axes for any other value.
    /// </summary>
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos;
        Quaternion lrot = Quaternion.identity;
        Vector3 lscale = Vector3.one;

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? lpos : parentT.TransformPoint(lpos);
            set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : parentT.rotation * lrot;
            set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lpos + lrot * Vector3.Scale(lscale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lrot) * (p - lpos);
            return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Dead(p)) p = null;
            if (p == parentT) return;
            for (var a = p; a != null; a = a.parentT) if (a == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasActive = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) Engine.Refresh(go);
        }

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.Self ? rotation * t : t;
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // AddComponent<RectTransform>() turns the object's plain Transform into a RectTransform, as in Unity.
        internal void ReplaceWith(Transform t)
        {
            t.go = go; t.lpos = lpos; t.lrot = lrot; t.lscale = lscale; t.parentT = parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            t.children.AddRange(children);
            foreach (var c in children) c.parentT = t;
            children.Clear();
            go.comps[go.comps.IndexOf(this)] = t;
            go.tr = t;
            parentT = null;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect
        {
            get
            {
                Vector2 s = sizeDelta;
                // The rect comes only from sizeDelta and pivot, and the anchors and the parent's
                // size are ignored. In Unity, when anchorMin and anchorMax differ, the rect also
                // adds the parent's anchored span.
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
    }
}
