// Plain stand-in for the Unity engine's UI (namespace UnityEngine.UI, and CanvasGroup in UnityEngine):
// nothing is drawn; the components keep what the game sets. Buttons are pressed by the host, which
// invokes onClick; ScrollRect moves its content by its velocity each frame as Unity's does.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => GetComponent<RectTransform>();

        // The nearest Canvas on this object or above it.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        public Text() { color = new Color(0.196f, 0.196f, 0.196f, 1f); }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            Canvas c = canvas;
            RectTransform rt = rectTransform;
            Rect r = rt != null ? rt.rect : default(Rect);
            return new TextGenerationSettings
            {
                fontSize = fontSize,
                scaleFactor = c != null ? c.scaleFactor : 1f,
                generationExtents = extents,
                pivot = new Vector2(r.width != 0 ? -r.x / r.width : 0.5f, r.height != 0 ? -r.y / r.height : 0.5f),
            };
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // As Unity's: interactable, and no CanvasGroup above (up to one ignoring its parents) forbids it.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // Unity's ScrollRect without bounds: after a drag the content keeps the drag's velocity, which decays
    // by decelerationRate per second (unscaled time).
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;

        [NonSerialized] bool dragging;
        [NonSerialized] Vector2 prev;

        /// <summary>Host side: a finger goes down on the view and starts dragging.</summary>
        public void HostBeginDrag()
        {
            velocity = Vector2.zero;
            dragging = true;
        }

        /// <summary>Host side: the finger moves by delta (canvas units) during a drag; call once per frame.</summary>
        public void HostDrag(Vector2 delta)
        {
            if (dragging && content != null) Move((Vector2)content.localPosition + delta);
        }

        /// <summary>Host side: the finger lifts; the content goes on with the velocity it had.</summary>
        public void HostEndDrag() { dragging = false; }

        void Move(Vector2 p)
        {
            Vector3 old = content.localPosition;
            content.localPosition = new Vector3(horizontal ? p.x : old.x, vertical ? p.y : old.y, old.z);
        }

        void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (!dragging && velocity != Vector2.zero)
            {
                Vector2 p = content.localPosition;
                if (inertia)
                {
                    velocity *= Mathf.Pow(decelerationRate, dt);
                    if (Mathf.Abs(velocity.x) < 1f) velocity.x = 0f;
                    if (Mathf.Abs(velocity.y) < 1f) velocity.y = 0f;
                    p += velocity * dt;
                }
                else velocity = Vector2.zero;
                Move(p);
            }
            if (dragging && inertia && dt > 0f)
                velocity = Vector2.Lerp(velocity, ((Vector2)content.localPosition - prev) / dt, dt * 10f);
            prev = content.localPosition;
        }
    }
}
