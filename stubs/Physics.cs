// Plain stand-in for the Unity engine's physics: box colliders in world space (as axis-aligned boxes around the
// rotated box), trigger-enter messages, Raycast/SphereCast against them, and bodies falling under gravity onto y = 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parentT) { var r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        internal bool Active => enabled && !destroyed && go.activeInHierarchy && !go.IsPrefabPart();
        internal virtual bool WorldBox(out Vector3 min, out Vector3 max) { min = max = default; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            var t = transform;
            for (int i = 0; i < 8; i++)
            {
                var local = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f;
                var p = t.TransformPoint(local);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        Vector3 angular;
        public Vector3 angularVelocity // radians per second, capped at Unity's default 7
        {
            get => angular;
            set => angular = value.magnitude > 7f ? value.normalized * 7f : value;
        }
    }

    /// <summary>
    /// Only distance is ever set; Unity's RaycastHit also carries point, normal and collider, which
    /// this stub does not have.
    /// </summary>
    public struct RaycastHit
    {
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
            Cast(origin, direction, 0f, maxDistance, out _);
        /// <summary>
        /// The box is grown by the radius on every side, so its corners stay square: a sphere that
        /// passes just outside a box corner counts as a hit here, though Unity's rounded sweep
        /// would miss it.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            Cast(origin, direction, radius, maxDistance, out hitInfo);

        // A ray against each active box (grown by the radius); boxes the cast starts inside are not hit, as in Unity.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                if (!c.WorldBox(out var min, out var max)) continue;
                var grow = new Vector3(radius, radius, radius);
                min -= grow; max += grow;
                if (!Slab(origin, d, min, max, out float t) || t > best) continue;
                best = t; found = true;
                hit = new RaycastHit { distance = t };
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
        {
            float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
            tEnter = 0;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tn = Math.Max(tn, t1);
                tf = Math.Min(tf, t2);
                if (tn > tf) return false;
            }
            if (tn < 0) return false; // starts inside, or the box is behind
            tEnter = tn;
            return true;
        }

        static List<Collider> Colliders()
        {
            var l = new List<Collider>();
            foreach (var c in Engine.LiveComponents()) if (c is Collider col && col.Active) l.Add(col);
            return l;
        }

        // Called by Engine.Step after LateUpdate.
        internal static void Simulate()
        {
            // Steps once per rendered frame with that frame's delta time, whereas Unity steps
            // physics at its fixed time step, apart from the frame rate.
            float dt = Time.deltaTime;
            foreach (var c in Engine.LiveComponents())
            {
                if (!(c is Rigidbody rb) || rb.isKinematic || !rb.go.activeInHierarchy || rb.go.IsPrefabPart()) continue;
                var t = rb.transform;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                Vector3 p = t.position + v * dt;
                Vector3 w = rb.angularVelocity;
                if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
                if (p.y <= 0f)
                {
                    // resting on the ground: no fall, and ground friction slows the slide and the spin
                    p.y = 0f; v.y = 0f;
                    Vector3 flat = new Vector3(v.x, 0, v.z);
                    float s = flat.magnitude;
                    v = s <= 6f * dt ? Vector3.zero : flat * ((s - 6f * dt) / s);
                    rb.angularVelocity = w * Math.Max(0f, 1f - 5f * dt);
                }
                t.position = p;
                rb.velocity = v;
            }

            // Only trigger overlaps are looked for: non-trigger boxes never stop or push bodies
            // and no OnCollisionEnter is sent, unlike Unity.
            var all = Colliders();
            var boxes = new Dictionary<Collider, (Vector3 min, Vector3 max)>();
            foreach (var c in all) if (!Leaving(c) && c.WorldBox(out var mn, out var mx)) boxes[c] = (mn, mx);
            var now = new HashSet<(Collider, Collider)>();
            var enter = new List<(Collider, Collider)>();
            foreach (var a in boxes.Keys)
            {
                var body = a.attachedRigidbody;
                if (body == null) continue;
                foreach (var b in boxes.Keys)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger)) continue;
                    var bodyB = b.attachedRigidbody;
                    if (bodyB == body) continue;
                    if (bodyB != null && b.id < a.id) continue; // each pair of bodies once
                    var (amin, amax) = boxes[a]; var (bmin, bmax) = boxes[b];
                    if (amin.x >= bmax.x || bmin.x >= amax.x || amin.y >= bmax.y || bmin.y >= amax.y || amin.z >= bmax.z || bmin.z >= amax.z) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enter.Add((a, b));
                }
            }
            touching = now;
            // Only entering is reported; Unity also sends OnTriggerStay and OnTriggerExit, which
            // never reach scripts here.
            foreach (var (a, b) in enter)
            {
                Tell(a, b);
                Tell(b, a);
            }
        }

        // Unity steps physics before Update, so what a script destroyed this frame is gone by then.
        static bool Leaving(Collider c)
        {
            if (c.destroyQueued) return true;
            for (var t = c.transform; t != null; t = t.parentT) if (t.go.destroyQueued) return true;
            return false;
        }

        // OnTriggerEnter(other) on the scripts of the collider's object and of its body's object
        static void Tell(Collider c, Collider other)
        {
            if (!c.Active || !other.Active) return;
            Send(c.go, other);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.go != c.go) Send(rb.go, other);
        }
        static void Send(GameObject go, Collider other)
        {
            foreach (var comp in go.comps.ToArray())
                if (comp.awoken && !comp.destroyed && !(comp is Transform)) Engine.Call(comp, "OnTriggerEnter", other);
        }

        internal static void Reset() => touching.Clear();
    }
}
