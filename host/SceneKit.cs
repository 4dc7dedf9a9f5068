// Small helpers for building scenes in code, the way the Unity editor's hierarchy would hold them.
using UnityEngine;

namespace Host
{
    static class SceneKit
    {
        /// <summary>A new object named <paramref name="name"/> under <paramref name="parent"/> (a root when null).</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A new object carrying a component of type <typeparamref name="T"/>.</summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        /// <summary>A template that never runs itself: only its clones do.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            Engine.MarkPrefab(go);
            return go;
        }
    }
}
