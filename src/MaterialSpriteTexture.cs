/*
 * Feeds a sprite's texture, alpha-split texture and UV sub-rect into the renderer's shared
 * material as _MainTex, _AlphaTex and _Rect. Refresh runs in Awake, in edit mode as well, and on
 * each sprite assignment. With no sprite, both textures are white and the rect spans the whole 0–1
 * range.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MaterialSpriteTexture : Editable
{
    public Sprite sprite
    {
        get { return m_Sprite; }
        set
        {
            m_Sprite = value;
            Refresh();
        }
    }

    [SerializeField] private Sprite m_Sprite;
    private Material m_Material;

    private void Awake()
    {
        // sharedMaterial, so the values are seen by every renderer that uses this material.
        m_Material = GetComponent<Renderer>().sharedMaterial;
        Refresh();
    }

    private void OnDestroy()
    {
    }

    protected override void Refresh()
    {
        if (m_Material == null)
        {
            return;
        }

        Texture useTexture = Texture2D.whiteTexture;
        Texture alphaTexture = Texture2D.whiteTexture;
        Vector4 uvRect = new Vector4(0f, 0f, 1f, 1f);

        if (m_Sprite != null)
        {
            useTexture = m_Sprite.texture;
            if (m_Sprite.associatedAlphaSplitTexture != null)
            {
                alphaTexture = m_Sprite.associatedAlphaSplitTexture;
            }

            // Clamping to 1 keeps the divisions off zero. For example, a 64x32 region at (128, 0)
            // in a 256x256 atlas gives _Rect (0.5, 0, 0.25, 0.125).
            int width = Math.Max(m_Sprite.texture.width, 1);
            int height = Math.Max(m_Sprite.texture.height, 1);
            var rect = m_Sprite.textureRect;
            uvRect.x = rect.x / width;
            uvRect.y = rect.y / height;
            uvRect.z = rect.width / width;
            uvRect.w = rect.height / height;
        }

        m_Material.SetTexture("_MainTex", useTexture);
        m_Material.SetTexture("_AlphaTex", alphaTexture);
        m_Material.SetVector("_Rect", uvRect);
    }
}
