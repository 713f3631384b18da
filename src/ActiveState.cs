/*
 * Cycles through a list of objects, showing one at a time for m_showTime seconds. Update counts a
 * timer down, and NextShow hides the current object, advances the index, rewinds the next object's
 * cached particle systems and activates it. Awake leaves each object's starting active state as
 * the scene set it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveState : MonoBehaviour
{
    public List<GameObject> m_arrGameObjects = null;
    public float m_showTime;

    private Dictionary<GameObject, ParticleSystem[]> m_dictParticle = null;
    private float m_fCurrentShowTime;
    private int m_uCurrentIndex;

    void Awake()
    {
        m_dictParticle = new Dictionary<GameObject, ParticleSystem[]>();
        for (int i = 0; i < m_arrGameObjects.Count; ++i)
        {
            // The same object may appear only once in the list, since Dictionary.Add throws on a
            // repeated key.
            m_dictParticle.Add(m_arrGameObjects[i], m_arrGameObjects[i].GetComponentsInChildren<ParticleSystem>(true));
        }

        m_uCurrentIndex = 0;
        m_fCurrentShowTime = m_showTime;
    }
    void Update()
    {
        m_fCurrentShowTime -= Time.deltaTime;
        if (m_fCurrentShowTime <= 0)
        {
            NextShow();
        }
    }

    private void NextShow()
    {
        if (m_arrGameObjects.Count > 0)
        {
            m_arrGameObjects[m_uCurrentIndex].SetActive(false);
            // The index wraps to the start: with three objects, index 2 advances to 0.
            m_uCurrentIndex = (m_uCurrentIndex + 1) < m_arrGameObjects.Count ? (m_uCurrentIndex + 1) : 0;


            ParticleSystem[] arrParticle = m_dictParticle[m_arrGameObjects[m_uCurrentIndex]];
            for (int j = 0; j < arrParticle.Length; ++j)
            {
                arrParticle[j].Clear();
                arrParticle[j].time = 0;
            }
            m_arrGameObjects[m_uCurrentIndex].SetActive(true);

            m_fCurrentShowTime = m_showTime;
        }
        
    }
}
