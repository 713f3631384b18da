/*
 * Swaps every Image under a transform, inactive ones included, to one of two shared materials and
 * tints it with a given colour. The materials are built lazily on the first call from shaders
 * looked up by name, then reused by all later calls, so every affected Image shares the same two
 * instances. Images whose sprite carries an alpha split texture get the second material, all
 * others the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShaderTool
    {
    private static Material mMaterial;

    private static Material mMaterialETC1;

    private static Shader gShader;
    private static Shader gShaderETC1;

    public static void SetShader(Transform target, Color color)
        {
        if (mMaterial == null)
            {
            gShader = Shader.Find("Unlit/GrayColored");
            mMaterial = new Material(gShader);
            }
        if( mMaterialETC1 == null )
            {
            gShaderETC1 = Shader.Find("UI/ETC1_Gray");
            mMaterialETC1 = new Material(gShaderETC1);
            }

        Image[] imageComponentArray = target.GetComponentsInChildren<Image>(true);
        foreach (var imageComponent in imageComponentArray)
            {
            // Images with no sprite or no material keep both their material and their colour.
            if (imageComponent.sprite == null || imageComponent.material == null)
                {
                continue;
                }

            if( imageComponent.sprite.associatedAlphaSplitTexture )
                {
                if (imageComponent.material.shader != gShaderETC1)
                    {
                    imageComponent.material = mMaterialETC1;
                    }
                }else
                {
                if (imageComponent.material.shader != gShader)
                    {
                    imageComponent.material = mMaterial;
                    }
                }
            imageComponent.color = color;
            }
        }
    }
