/*
 * Combines slow-motion requests from several owner objects and a timed pause into Time.timeScale.
 * Owners call AnimSlowMoOn and AnimSlowMoOff, and AnimPauseTime freezes time; each Update drops
 * destroyed owners, takes the slowest requested multiplier and writes it to Time.timeScale, or
 * writes 0 while a pause runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemTimeManager : MonoBehaviour {
    
    /// <summary>
    /// Parallel lists: the value at each index belongs to the owner at the same index, so every add
    /// and removal touches both.
    /// </summary>
    private List<GameObject> m_listOfSlowMoGameObjects = new List<GameObject>();
    private List<float> m_listOfSlowMoValues = new List<float>();

    private bool m_paused;
    private float m_pauseLength;
    private float m_pauseTimer;

    private float m_slowMoValue = 1;

    public float m_minimumSlowMoMultiplier  = 0.001f;
    

    void Start () {
    }
	

	void Update () {

        CheckForNullObjectsAndRemoveThem();

        if (m_listOfSlowMoGameObjects.Count == 0)
            m_slowMoValue = 1;
        else
        {
            m_slowMoValue = 1;
            // The scale is the smallest value, starting from 1, so requests above 1 never speed
            // time up: owners at 0.5 and 0.2 give 0.2, and removing the 0.2 owner gives 0.5.
            for (int i = m_listOfSlowMoGameObjects.Count - 1; i > -1; i--)
            {
                if (m_listOfSlowMoValues[i] < m_slowMoValue)
                {
                    m_slowMoValue = m_listOfSlowMoValues[i];
                }
            }
        }

        // The pause is measured in real seconds since startup because game time stands still while
        // timeScale is 0.
        if (m_paused == true && Time.realtimeSinceStartup > m_pauseTimer + m_pauseLength)
            m_paused = false;
                
        if (m_paused)
            Time.timeScale = 0;
        else
        {
            if (Time.timeScale != m_slowMoValue)
                Time.timeScale = m_slowMoValue;
        }
            
	}

    private void CheckForNullObjectsAndRemoveThem()
    {
        for (int i = m_listOfSlowMoGameObjects.Count - 1; i > -1; i--)
        {
            if (m_listOfSlowMoGameObjects[i] == null)
            {
                m_listOfSlowMoGameObjects.RemoveAt(i);
                m_listOfSlowMoValues.RemoveAt(i);
                m_slowMoValue = 1;
            }
        }
    }

    //############################################USABLE FUNCTIONS#############################################

    //Checks if the new overwrites the old, or adds a slow-mo layer
    public void AnimSlowMoOn(float timeMultiplier, GameObject ownerObject) //1 is the start, lower numbers are slower
    {
        if (timeMultiplier < m_minimumSlowMoMultiplier)
            timeMultiplier = m_minimumSlowMoMultiplier;

        bool wasAboutToBeAdded = false;
        // An owner already in the list has its value replaced rather than a second entry added.
        for (int i = m_listOfSlowMoGameObjects.Count - 1; i > -1; i--)
            { if (m_listOfSlowMoGameObjects[i] == ownerObject) { m_listOfSlowMoValues[i] = timeMultiplier; wasAboutToBeAdded = true; } }
        
        if (!wasAboutToBeAdded) { m_listOfSlowMoGameObjects.Add(ownerObject); m_listOfSlowMoValues.Add(timeMultiplier); }
    }

    //remove the slow mo value
    public void AnimSlowMoOff(GameObject ownerObject)
    {
        for (int i = m_listOfSlowMoGameObjects.Count - 1; i > -1; i--)
        { if (m_listOfSlowMoGameObjects[i] == ownerObject) { m_listOfSlowMoGameObjects.RemoveAt(i); m_listOfSlowMoValues.RemoveAt(i); } }
    }

    /// <summary>
    /// Calling again restarts the pause from now with the new length.
    /// </summary>
    public void AnimPauseTime(float pauseLength)
    {
        m_paused = true;
        m_pauseLength = pauseLength;
        m_pauseTimer = Time.realtimeSinceStartup;
    }

}
