// Stand-in for the Unity engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage,
// BaseMeshEffect, VertexHelper, DefaultControls) and UIVertex. No rendering: a dirty
// graphic is rebuilt once per frame (after LateUpdate) by running OnPopulateMesh and then every
// IMeshModifier on its GameObject; the resulting mesh stays readable in Graphic.vertices/indices.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0, uv1, uv2, uv3;
        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero, uv2 = Vector2.zero, uv3 = Vector2.zero
        };
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    /// <summary>A vertex list with triangle indices; a quad is 4 vertices and the triangles (0,1,2) (2,3,0).</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public VertexHelper() { }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() => Clear();
        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent) =>
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) =>
            AddVert(position, color, uv0, Vector2.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        public void AddVert(UIVertex v) => m_Verts.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Verts.Count;
            for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        /// <summary>Appends the vertices and the triangles of indices (indices count from the first added vertex).</summary>
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = m_Verts.Count;
            if (verts != null) m_Verts.AddRange(verts);
            if (indices != null) foreach (var i in indices) m_Indices.Add(start + i);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                int s = m_Verts.Count;
                m_Verts.Add(verts[i]); m_Verts.Add(verts[i + 1]); m_Verts.Add(verts[i + 2]);
                AddTriangle(s, s + 1, s + 2);
            }
        }
        /// <summary>One vertex per index: a quad gives v0 v1 v2 v2 v3 v0.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in m_Indices) stream.Add(m_Verts[i]);
        }
        internal void CopyTo(List<UIVertex> verts, List<int> indices)
        {
            verts.Clear(); verts.AddRange(m_Verts);
            indices.Clear(); indices.AddRange(m_Indices);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly List<Graphic> s_Dirty = new List<Graphic>();
        static Graphic() { Host.s_EndOfFrame += RebuildDirty; }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_VertsDirty, m_MaterialDirty;
        int m_VertsCallbackDepth;
        Rect m_LastRect;
        UnityAction m_OnDirtyVerts;
        List<UIVertex> m_Vertices = new List<UIVertex>();
        List<int> m_Indices = new List<int>();

        protected Graphic() { }

        internal override void OnCloned()
        {
            m_Vertices = new List<UIVertex>(m_Vertices); m_Indices = new List<int>(m_Indices);
            m_OnDirtyVerts = null;
            m_VertsDirty = m_MaterialDirty = false;
            m_VertsCallbackDepth = 0;
        }

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>The nearest active and enabled Canvas on this object or above it.</summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }
        public virtual Material defaultMaterial => Canvas.GetDefaultCanvasMaterial();
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        /// <summary>Stand-in: the mesh made by the last rebuild (what the engine would hand to the CanvasRenderer).</summary>
        public IList<UIVertex> vertices => m_Vertices.AsReadOnly();
        /// <summary>Stand-in: the triangle indices into <see cref="vertices"/> from the last rebuild.</summary>
        public IList<int> indices => m_Indices.AsReadOnly();

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        /// <summary>Queues a rebuild and calls the dirty-vertices callbacks (nested calls from them stop at depth 4).</summary>
        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            Queue();
            if (m_VertsCallbackDepth >= 4) return;
            m_VertsCallbackDepth++;
            try { m_OnDirtyVerts?.Invoke(); }
            finally { m_VertsCallbackDepth--; }
        }
        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            Queue();
        }
        void Queue() { if (!s_Dirty.Contains(this)) s_Dirty.Add(this); }

        public void RegisterDirtyVerticesCallback(UnityAction action) => m_OnDirtyVerts += action;
        public void UnregisterDirtyVerticesCallback(UnityAction action) => m_OnDirtyVerts -= action;

        protected override void OnEnable() { base.OnEnable(); m_LastRect = rectTransform.rect; SetAllDirty(); }
        protected override void OnDisable() { s_Dirty.Remove(this); base.OnDisable(); }
        // Like the engine, only a rect that really changed dirties the graphic.
        protected override void OnRectTransformDimensionsChange()
        {
            if (!gameObject.activeInHierarchy) return;
            var r = rectTransform.rect;
            if (r == m_LastRect) return;
            m_LastRect = r;
            SetVerticesDirty(); SetLayoutDirty();
        }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); SetAllDirty(); }

        /// <summary>Rebuilds every queued graphic; the frame loop calls this after LateUpdate.</summary>
        internal static void RebuildDirty()
        {
            var list = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (var g in list)
            {
                if (g == null || !g.IsActive()) continue;
                try { g.Rebuild(CanvasUpdate.PreRender); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>At PreRender: remakes the mesh if the vertices are dirty (and clears the material flag).</summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { m_VertsDirty = false; UpdateGeometry(); }
            if (m_MaterialDirty) { m_MaterialDirty = false; UpdateMaterial(); }
        }

        /// <summary>OnPopulateMesh, then ModifyMesh of every IMeshModifier on the GameObject, into <see cref="vertices"/>.</summary>
        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            var r = rectTransform.rect;
            if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh);
            foreach (var m in GetComponents<IMeshModifier>()) m.ModifyMesh(vh);
            vh.CopyTo(m_Vertices, m_Indices);
        }
        protected virtual void UpdateMaterial() { }

        /// <summary>Default mesh: one quad over the rect in the graphic's colour (bottom-left, top-left, top-right, bottom-right).</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color, new Vector4(0, 0, 1, 1));
        }
        internal static void AddQuad(VertexHelper vh, float x0, float y0, float x1, float y1, Color32 c, Vector4 uv)
        {
            int s = vh.currentVertCount;
            vh.AddVert(new Vector3(x0, y0), c, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(x0, y1), c, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(x1, y1), c, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(x1, y0), c, new Vector2(uv.z, uv.y));
            vh.AddTriangle(s, s + 1, s + 2);
            vh.AddTriangle(s + 2, s + 3, s);
        }

        public Rect GetPixelAdjustedRect() => rectTransform.rect;
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        protected MaskableGraphic() { }
        public bool maskable { get { return m_Maskable; } set { if (m_Maskable == value) return; m_Maskable = value; SetMaterialDirty(); } }
    }

    /// <summary>Draws its sprite as one quad; Filled clips it from the left by fillAmount.</summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField, Range(0, 1)] float m_FillAmount = 1f;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Type type { get { return m_Type; } set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
        /// <summary>Sprite pixels per unit over the canvas reference pixels per unit (100 each by default).</summary>
        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = m_Sprite != null ? m_Sprite.pixelsPerUnit : 100f;
                var c = canvas;
                return spritePpu / (c != null ? c.referencePixelsPerUnit : 100f);
            }
        }
        public virtual float preferredWidth => m_Sprite == null ? 0 : m_Sprite.rect.width / pixelsPerUnit;
        public virtual float preferredHeight => m_Sprite == null ? 0 : m_Sprite.rect.height / pixelsPerUnit;

        /// <summary>Sizes the rect to the sprite's pixel size (over pixelsPerUnit); anchors are collapsed to anchorMin.</summary>
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var sp = m_Sprite;
            if (sp == null) { base.OnPopulateMesh(vh); return; }
            vh.Clear();
            var r = GetPixelAdjustedRect();
            var uv = new Vector4(0, 0, 1, 1);
            var tex = sp.texture;
            if (tex != null && tex.width > 0 && tex.height > 0)
            {
                var tr = sp.textureRect;
                uv = new Vector4(tr.xMin / tex.width, tr.yMin / tex.height, tr.xMax / tex.width, tr.yMax / tex.height);
            }
            if (m_PreserveAspect && sp.rect.height > 0 && r.height > 0)
            {
                float spriteRatio = sp.rect.width / sp.rect.height, rectRatio = r.width / r.height;
                var piv = rectTransform.pivot;
                if (spriteRatio > rectRatio) { float h = r.width / spriteRatio; r.y += (r.height - h) * piv.y; r.height = h; }
                else { float w = r.height * spriteRatio; r.x += (r.width - w) * piv.x; r.width = w; }
            }
            float x0 = r.xMin, y0 = r.yMin, x1 = r.xMax, y1 = r.yMax;
            if (m_Type == Type.Filled)
            {
                if (m_FillAmount <= 0) return;
                x1 = x0 + (x1 - x0) * m_FillAmount; uv.z = uv.x + (uv.z - uv.x) * m_FillAmount;
            }
            AddQuad(vh, x0, y0, x1, y1, color, uv);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        protected RawImage() { }
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color, new Vector4(m_UVRect.xMin, m_UVRect.yMin, m_UVRect.xMax, m_UVRect.yMax));
        }
    }

    /// <summary>Base of the mesh effects: ModifyMesh runs on every rebuild of the Graphic on the same object.</summary>
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected BaseMeshEffect() { }
        protected Graphic graphic => GetComponent<Graphic>();
        protected override void OnEnable() { base.OnEnable(); graphic?.SetVerticesDirty(); }
        protected override void OnDisable() { graphic?.SetVerticesDirty(); base.OnDisable(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public static class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard, background, inputField, knob, checkmark, dropdown, mask;
        }
        /// <summary>A 100x100 GameObject "Image" with an Image.</summary>
        public static GameObject CreateImage(Resources resources)
        {
            var go = new GameObject("Image", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(100f, 100f);
            go.AddComponent<Image>();
            return go;
        }
    }
}
