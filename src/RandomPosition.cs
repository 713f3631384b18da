/*
 * Cycles the object through the m_arrVector3 positions, fading its children's _TintColor alpha out
 * and back in around each jump. Awake gives each child renderer its own material and saves its
 * tint as both the target and current color, then places the object at index 0. Update counts down
 * a random hold time. Once the hold time runs out, ToAlpha fades every tint toward zero. When all
 * reach zero, SetNextPosition moves the object, draws a new hold time and starts the fade back up
 * to the saved alphas.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomPosition : MonoBehaviour
{
    public List<Vector3> m_arrVector3;
    [HideInInspector]
    public float m_fMinTime;
    [HideInInspector]
    public float m_fMaxTime;
    [HideInInspector]
    public float m_fAlphaSpeed;
    /// <summary>
    /// The index of the next position to use. It wraps to 0 after the last entry.
    /// </summary>
    private int m_uCurrentIndex;
    private float m_fCurrentMoveTime;
    private List<Material> m_listMaterials;
    private List<Color> m_listOldColor;
    private List<Color> m_currentColor;
    private bool m_blChangeAlpha;

    private void Awake()
    {
        m_listMaterials = new List<Material>();
        m_listOldColor = new List<Color>();
        m_currentColor = new List<Color>();
        Renderer[] renders = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            // .material gives each renderer its own instance, destroyed in OnDestroy.
            // OnApplicationQuit still writes the original colors back.
            m_listMaterials.Add(renders[i].material);
            Color color = renders[i].material.GetColor("_TintColor");
            m_listOldColor.Add(color);
            m_currentColor.Add(color);
        }

        SetNextPosition(m_uCurrentIndex);
    }

    private void Update()
    {
        m_fCurrentMoveTime -= Time.deltaTime;
        // ToAlpha keeps running on every frame past the hold time, because only SetNextPosition
        // resets the timer.
        if (m_fCurrentMoveTime <= 0)
        {
            ToAlpha();
        }

        if (m_blChangeAlpha)
        {
            bool changeValue = false;
            for (int i = 0; i < m_currentColor.Count; i++)
            {
                // The second test snaps the alpha to the saved value instead of overshooting it.
                // Alpha moves by deltaTime * m_fAlphaSpeed / 1000 per frame, so a speed of 500
                // gives 0.5 per second.
                if (m_currentColor[i].a < m_listOldColor[i].a
                    && m_currentColor[i].a + Time.deltaTime * m_fAlphaSpeed / 1000 < m_listOldColor[i].a)
                {
                    changeValue = true;
                    Color color = m_currentColor[i];
                    color.a += Time.deltaTime * m_fAlphaSpeed / 1000;
                    m_currentColor[i] = color;
                }
                else
                {
                    m_currentColor[i] = m_listOldColor[i];
                }

                m_listMaterials[i].SetColor("_TintColor", m_currentColor[i]);
            }
            // The fade-in ends on the first frame in which every tint has reached its saved alpha.
            m_blChangeAlpha = changeValue;
        }
    }

    private void ToAlpha()
    {
        // Stays true only if every tint has reached zero on this frame, and only then does the
        // object move on.
        bool nextPosition = true;
        for (int i = 0; i < m_currentColor.Count; i++)
        {
            Color color = m_currentColor[i];
            if (m_currentColor[i].a > 0
                && m_currentColor[i].a - Time.deltaTime * m_fAlphaSpeed / 1000 > 0)
            {
                nextPosition = false;
                color.a += -Time.deltaTime * m_fAlphaSpeed / 1000;
            }
            else
            {
                color.a = 0;
            }
            m_currentColor[i] = color;
            m_listMaterials[i].SetColor("_TintColor", m_currentColor[i]);
        }
        if (nextPosition)
        {
            SetNextPosition(m_uCurrentIndex);
        }
    }

    private void SetNextPosition(int index)
    {
        // With a null or empty list, or an index past the end, the object stays put and the timer
        // is not reset.
        if (m_arrVector3 != null && m_arrVector3.Count > index)
        {
            transform.localPosition = m_arrVector3[index];
            m_fCurrentMoveTime = Random.Range(m_fMinTime, m_fMaxTime);
            m_blChangeAlpha = true;
            m_uCurrentIndex = m_uCurrentIndex + 1 >= m_arrVector3.Count ? 0 : m_uCurrentIndex + 1;
        }
    }

    private void OnApplicationQuit()
    {
        for (int i = 0; i < m_listOldColor.Count; i++)
        {
            m_listMaterials[i].SetColor("_TintColor", m_listOldColor[i]);
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < m_listMaterials.Count; i++)
        {
            Destroy(m_listMaterials[i]);
        }
    }
}
