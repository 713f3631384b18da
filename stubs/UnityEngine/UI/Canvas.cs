// Stand-in for the Unity engine's Canvas, RectTransformUtility and UnityEngine.UI CanvasScaler and
// GraphicRaycaster. A root Canvas (always screen space) drives its RectTransform as the engine does: size =
// screen size / scaleFactor, placed at the screen centre with scale = scaleFactor, so world space is
// screen pixels. Screen-point maths ignores the camera (a screen point is a world point at any depth).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        float m_ScaleFactor = 1f;

        public float scaleFactor { get { return m_ScaleFactor; } set { if (value <= 0 || m_ScaleFactor == value) return; m_ScaleFactor = value; Drive(); } }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public bool isRootCanvas => ParentCanvas() == null;

        Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isActiveAndEnabled) return c;
            }
            return null;
        }

        /// <summary>Rebuilds every dirty graphic now (the frame loop does it after LateUpdate).</summary>
        public static void ForceUpdateCanvases() => Graphic.RebuildDirty();

        void OnEnable() => Drive();
        void Update() => Drive();

        // The root canvas covers the screen.
        void Drive()
        {
            if (gameObject == null || !isActiveAndEnabled || !isRootCanvas) return;
            var rt = (RectTransform)transform;
            float s = m_ScaleFactor;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            var scale = new Vector3(s, s, s);
            if (rt.localScale != scale) rt.localScale = scale;
            var pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            if (rt.position != pos) rt.position = pos;
        }
    }

    public static class RectTransformUtility
    {
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) => CalculateRelativeRectTransformBounds(trans, trans);

        /// <summary>Bounds, in root's local space, of the corners of child's active RectTransforms (child included).</summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var rects = child.GetComponentsInChildren<RectTransform>(false);
            if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            bool first = true;
            var b = new Bounds();
            foreach (var r in rects) Encapsulate(ref b, ref first, root, r);
            return b;
        }
        internal static Bounds RelativeBounds(Transform root, RectTransform r)
        {
            bool first = true;
            var b = new Bounds();
            Encapsulate(ref b, ref first, root, r);
            return b;
        }
        static void Encapsulate(ref Bounds b, ref bool first, Transform root, RectTransform r)
        {
            var corners = new Vector3[4];
            r.GetWorldCorners(corners);
            foreach (var w in corners)
            {
                var p = root.InverseTransformPoint(w);
                if (first) { b = new Bounds(p, Vector3.zero); first = false; }
                else b.Encapsulate(p);
            }
        }

        /// <summary>Where the line through the screen point along +z meets the rect's plane, in the rect's local space
        /// (false if parallel).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var n = rect.rotation * Vector3.back;
            var dir = Vector3.forward;
            float denom = Vector3.Dot(dir, n);
            if (Math.Abs(denom) < 1e-6f) return false;
            var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            float t = Vector3.Dot(rect.position - origin, n) / denom;
            localPoint = rect.InverseTransformPoint(origin + dir * t);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Sets the root Canvas's scaleFactor from the screen size (on enable and every frame).</summary>
    [RequireComponent(typeof(Canvas)), ExecuteInEditMode]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);

        protected CanvasScaler() { }
        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Handle(); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Handle(); } }

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();

        /// <summary>ConstantPixelSize: 1; ScaleWithScreenSize: w/refW (the match-width default of the engine).</summary>
        protected virtual void Handle()
        {
            if (!isActiveAndEnabled) return;
            var c = GetComponent<Canvas>();
            if (c == null || !c.isRootCanvas) return;
            float s = 1f;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0 && m_ReferenceResolution.y > 0)
                s = Screen.width / m_ReferenceResolution.x;
            c.scaleFactor = s;
        }
    }

    /// <summary>Hits the canvas's active raycastTarget graphics whose rect holds the pointer position, topmost first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_BlockingMask = -1;

        protected GraphicRaycaster() { }

        /// <summary>Graphics facing away from the screen are skipped.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = GetComponent<Canvas>();
            if (c == null || !c.isActiveAndEnabled) return;
            var graphics = c.GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.canvas != c) continue;
                var rt = g.rectTransform;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out var local) || !rt.rect.Contains(local)) continue;
                if (Vector3.Dot(g.transform.rotation * Vector3.forward, Vector3.forward) < 0) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, depth = i, sortingOrder = c.sortingOrder });
            }
        }
    }
}
