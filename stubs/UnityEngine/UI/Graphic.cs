// Stand-in for the Unity engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage,
// BaseMeshEffect, VertexHelper, DefaultControls) and UIVertex. No rendering: a dirty
// graphic is rebuilt once per frame (after LateUpdate) by running OnPopulateMesh and then every
// BaseMeshEffect on its GameObject; the resulting mesh stays readable in Graphic.vertices/indices.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.UI
{
    /// <summary>A vertex list with triangle indices; a quad is 4 vertices and the triangles (0,1,2) (2,3,0).</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int s = m_Verts.Count;
            for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
            m_Indices.AddRange(new[] { s, s + 1, s + 2, s + 2, s + 3, s });
        }
        /// <summary>Appends the vertices and the triangles of indices (indices count from the first added vertex).</summary>
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = m_Verts.Count;
            if (verts != null) m_Verts.AddRange(verts);
            if (indices != null) foreach (var i in indices) m_Indices.Add(start + i);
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
        static Material s_DefaultMaterial;
        static Graphic() { Host.s_EndOfFrame += RebuildDirty; }

        [SerializeField] Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_VertsDirty;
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
            m_VertsDirty = false;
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
        /// <summary>The set material, else the shared "Default UI Material" (shader UI/Default).</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        /// <summary>Stand-in: the mesh made by the last rebuild (what the engine would hand to the CanvasRenderer).</summary>
        public IList<UIVertex> vertices => m_Vertices.AsReadOnly();
        /// <summary>Stand-in: the triangle indices into <see cref="vertices"/> from the last rebuild.</summary>
        public IList<int> indices => m_Indices.AsReadOnly();

        public virtual void SetAllDirty() => SetVerticesDirty();
        /// <summary>Queues a rebuild and calls the dirty-vertices callbacks (nested calls from them stop at depth 4).</summary>
        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            if (!s_Dirty.Contains(this)) s_Dirty.Add(this);
            if (m_VertsCallbackDepth >= 4) return;
            m_VertsCallbackDepth++;
            try { m_OnDirtyVerts?.Invoke(); }
            finally { m_VertsCallbackDepth--; }
        }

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
            SetVerticesDirty();
        }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); SetAllDirty(); }

        /// <summary>Rebuilds every queued graphic; the frame loop calls this after LateUpdate.</summary>
        internal static void RebuildDirty()
        {
            var list = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (var g in list)
            {
                if (g == null || !g.IsActive() || !g.m_VertsDirty) continue;
                g.m_VertsDirty = false;
                try { g.UpdateGeometry(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>OnPopulateMesh, then ModifyMesh of every BaseMeshEffect on the GameObject, into <see cref="vertices"/>.</summary>
        void UpdateGeometry()
        {
            var vh = new VertexHelper();
            var r = rectTransform.rect;
            if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh);
            foreach (var m in GetComponents<BaseMeshEffect>()) m.ModifyMesh(vh);
            vh.CopyTo(m_Vertices, m_Indices);
        }

        /// <summary>Default mesh: one quad over the rect in the graphic's colour (bottom-left, top-left, top-right, bottom-right).</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color, new Vector4(0, 0, 1, 1));
        }
        internal static void AddQuad(VertexHelper vh, float x0, float y0, float x1, float y1, Color32 c, Vector4 uv) =>
            vh.AddUIVertexQuad(new[]
            {
                new UIVertex { position = new Vector3(x0, y0), color = c, uv0 = new Vector2(uv.x, uv.y) },
                new UIVertex { position = new Vector3(x0, y1), color = c, uv0 = new Vector2(uv.x, uv.w) },
                new UIVertex { position = new Vector3(x1, y1), color = c, uv0 = new Vector2(uv.z, uv.w) },
                new UIVertex { position = new Vector3(x1, y0), color = c, uv0 = new Vector2(uv.z, uv.y) },
            });
    }

    public abstract class MaskableGraphic : Graphic
    {
        protected MaskableGraphic() { }
    }

    /// <summary>Draws its sprite as one quad.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        // Sprite pixels per unit over the canvas reference pixels per unit (100).
        float PixelsPerUnit => m_Sprite.pixelsPerUnit / 100f;
        public virtual float preferredWidth => m_Sprite == null ? 0 : m_Sprite.rect.width / PixelsPerUnit;
        public virtual float preferredHeight => m_Sprite == null ? 0 : m_Sprite.rect.height / PixelsPerUnit;

        /// <summary>Sizes the rect to the sprite's pixel size (over its pixels per unit / 100); anchors are collapsed to anchorMin.</summary>
        public void SetNativeSize()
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
            var r = rectTransform.rect;
            var uv = new Vector4(0, 0, 1, 1);
            var tex = sp.texture;
            if (tex != null && tex.width > 0 && tex.height > 0)
            {
                var tr = sp.textureRect;
                uv = new Vector4(tr.xMin / tex.width, tr.yMin / tex.height, tr.xMax / tex.width, tr.yMax / tex.height);
            }
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color, uv);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        protected RawImage() { }
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color, new Vector4(m_UVRect.xMin, m_UVRect.yMin, m_UVRect.xMax, m_UVRect.yMax));
        }
    }

    /// <summary>Base of the mesh effects: ModifyMesh runs on every rebuild of the Graphic on the same object.</summary>
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect() { }
        protected override void OnEnable() { base.OnEnable(); GetComponent<Graphic>()?.SetVerticesDirty(); }
        protected override void OnDisable() { GetComponent<Graphic>()?.SetVerticesDirty(); base.OnDisable(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public static class DefaultControls
    {
        public struct Resources { }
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
