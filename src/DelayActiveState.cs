/*
 * Cycles through objects with an overlap: when an object's show time runs out, NextShow activates
 * the next one, and PreHide hides the current one only after its own delay. The three lists are
 * matched by index and must be non-empty, since Awake reads entry 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DelayActiveState : MonoBehaviour
{
    public List<GameObject> m_arrGameObjects = null;
    public List<float> m_arrShowTime = null;
    public List<float> m_arrDelayHideTime = null;

    private float m_fDelayHideTime;
    private float m_fCurrentShowTime;
    private int m_uCurrentIndex;
    private int m_uOldIndex;
    private bool m_blNextShow;

    void Awake()
    {
        m_blNextShow = false;
        m_uCurrentIndex = 0;
        m_fCurrentShowTime = m_arrShowTime[m_uCurrentIndex];
        m_fDelayHideTime = m_arrDelayHideTime[m_uCurrentIndex];
    }

    void Update()
    {
        m_fCurrentShowTime -= Time.deltaTime;
        // With show times [2, 3] and delays [0.5, 0.5], object 1 turns on at 2 s and object 0
        // turns off at 2.5 s; then object 0 turns on at 5 s and object 1 turns off at 5.5 s.
        if (m_fCurrentShowTime <= 0)
        {
            NextShow();
        }

        if (m_blNextShow)
        {
            m_fDelayHideTime -= Time.deltaTime;
            if (m_fDelayHideTime <= 0)
            {
                PreHide();
            }
        }
    }

    private void NextShow()
    {
        if (m_arrGameObjects.Count > 0)
        {
            int uNextIndex = (m_uCurrentIndex + 1) < m_arrGameObjects.Count ? (m_uCurrentIndex + 1) : 0;
            m_arrGameObjects[uNextIndex].SetActive(true);

            m_fCurrentShowTime = m_arrShowTime[uNextIndex];
            m_blNextShow = true;
        }
    }

    private void PreHide()
    {
        if (m_arrGameObjects.Count > 0)
        {
            m_arrGameObjects[m_uCurrentIndex].SetActive(false);
            m_uCurrentIndex = (m_uCurrentIndex + 1) < m_arrGameObjects.Count ? (m_uCurrentIndex + 1) : 0;

            m_fDelayHideTime = m_arrDelayHideTime[m_uCurrentIndex];

            m_blNextShow = false;
        }
    }
}
