// Stand-in for the Unity engine's Canvas, RectTransformUtility and UnityEngine.UI CanvasScaler and
// GraphicRaycaster. A root Canvas in screen space drives its RectTransform as the engine does: size =
// screen size / scaleFactor, placed at the screen centre with scale = scaleFactor, so world space is
// screen pixels. Screen-point maths ignores the camera (a screen point is a world point at any depth).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        static Material s_DefaultMaterial;
        RenderMode m_RenderMode;
        float m_ScaleFactor = 1f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; Drive(); } }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get { return m_ScaleFactor; } set { if (value <= 0 || m_ScaleFactor == value) return; m_ScaleFactor = value; Drive(); } }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isRootCanvas => ParentCanvas() == null;
        public Canvas rootCanvas { get { var c = this; for (var p = ParentCanvas(); p != null; p = p.ParentCanvas()) c = p; return c; } }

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
        public static Material GetDefaultCanvasMaterial()
        {
            if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
            return s_DefaultMaterial;
        }

        void OnEnable() => Drive();
        void Update() => Drive();

        // The root screen-space canvas covers the screen.
        void Drive()
        {
            if (gameObject == null || !isActiveAndEnabled || !isRootCanvas) return;
            if (m_RenderMode == RenderMode.WorldSpace || (m_RenderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)) return;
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

        /// <summary>Where the line through the screen point along +z meets the rect's plane (false if parallel).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var n = rect.rotation * Vector3.back;
            var dir = Vector3.forward;
            float denom = Vector3.Dot(dir, n);
            if (Math.Abs(denom) < 1e-6f) return false;
            var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            float t = Vector3.Dot(rect.position - origin, n) / denom;
            worldPoint = origin + dir * t;
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
    }
}

namespace UnityEngine.UI
{
    /// <summary>Sets the root Canvas's scaleFactor from the screen size (on enable and every frame).</summary>
    [RequireComponent(typeof(Canvas)), ExecuteInEditMode]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f, m_ScaleFactor = 1f, m_MatchWidthOrHeight;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;

        protected CanvasScaler() { }
        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Handle(); } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; Handle(); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Handle(); } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; Handle(); } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; Handle(); } }

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();

        /// <summary>ScaleWithScreenSize: 2^lerp(log2(w/refW), log2(h/refH), match), or min (Expand) / max (Shrink) of the ratios.</summary>
        protected virtual void Handle()
        {
            if (!isActiveAndEnabled) return;
            var c = GetComponent<Canvas>();
            if (c == null || !c.isRootCanvas) return;
            float s = m_ScaleFactor;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0 && m_ReferenceResolution.y > 0)
            {
                float rw = Screen.width / m_ReferenceResolution.x, rh = Screen.height / m_ReferenceResolution.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.Expand: s = Math.Min(rw, rh); break;
                    case ScreenMatchMode.Shrink: s = Math.Max(rw, rh); break;
                    default: s = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(rw, 2f), Mathf.Log(rh, 2f), m_MatchWidthOrHeight)); break;
                }
            }
            c.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
            c.scaleFactor = s;
        }
    }

    /// <summary>Hits the canvas's active raycastTarget graphics whose rect holds the pointer position, topmost first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        [SerializeField] bool m_IgnoreReversedGraphics = true;
        [SerializeField] BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField] protected LayerMask m_BlockingMask = -1;

        protected GraphicRaycaster() { }
        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        Canvas canvas => GetComponent<Canvas>();
        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            var graphics = c.GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.canvas != c) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, eventCamera)) continue;
                if (m_IgnoreReversedGraphics && Vector3.Dot(g.transform.rotation * Vector3.forward, Vector3.forward) < 0) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, depth = i, index = resultAppendList.Count,
                    sortingOrder = c.sortingOrder, screenPosition = eventData.position
                });
            }
        }
    }
}
