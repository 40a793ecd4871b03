/*
 * Lets the player skip a cutscene with two key presses. After an initial delay, and once the
 * cutscene has started, the first key press shows the skip text meshes. A second press while they
 * are shown loads m_nextSceneName. If no key is pressed within m_skipTextOnDisplayTime seconds,
 * the text hides again and the next press only shows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cutscene_Skip_Text_Script : MonoBehaviour 
{
    public List<TextMesh> m_skipTextMeshes = new List<TextMesh>();
    public float m_skipTextOnDisplayTime = 5.0f;

    public string m_nextSceneName;
    public Cutscene_Script m_cutsceneScript;
    public float m_delayToSkipSeconds;

    bool m_textOnDisplay = false;
    float m_textTimer;
    bool m_updateText = false;

    float m_delaySkipTimer;
    /// <summary>
    /// Stays true until m_delayToSkipSeconds have passed since Start. The delay is measured from
    /// Start, not from the cutscene start.
    /// </summary>
    bool m_delaySkipTextActive = true;

    void Start()
    {
        if (string.IsNullOrEmpty(m_nextSceneName))
        {
            Debug.LogError("Cutscene_Skip_Text_Script has an invalid NextSceneName reference - " + name);
        }

        if (m_skipTextMeshes.Count == 0)
        {
            Debug.LogError("Cutscene_Skip_Text_Script has no text meshes to be displayed - " + name);
        }

        foreach (TextMesh mesh in m_skipTextMeshes)
        {
            mesh.renderer.enabled = false;   
        }

        if (m_cutsceneScript != null)
        {
            m_cutsceneScript.m_onCutsceneStarted += OnCutsceneStarted;       
        }
        else
        {
            // Without a cutscene script there is no event to wait for, so key presses count from
            // the start.
            m_updateText = true;
        }

        m_delaySkipTimer = Time.time;
    }

    void OnCutsceneStarted()
    {
        m_updateText = true;
    }

	// Update is called once per frame.
	void Update () 
    {
        // Check skip text delay.
        if (m_delaySkipTextActive)
        {
            float timeElapsed = Time.time - m_delaySkipTimer;
            
            // With a delay of 3, every key press in the first 3 seconds after Start is ignored.
            if (timeElapsed < m_delayToSkipSeconds)
            {
                return;
            }

            m_delaySkipTextActive = false;
        }

	    // Check if there are text meshes.
	    if (m_skipTextMeshes.Count == 0)
	    {
	        return;
        }

	    if (!m_updateText)
	    {
	        return;
	    }

        // Check is any key has been pressed.
	    if (Input.anyKeyDown)
	    {
            // Skip to next scene if text is on display.
	        if (m_textOnDisplay)
	        {
	            // A second press while the text is visible hides it and leaves the scene.
	            m_textOnDisplay = false;
	     
                foreach (TextMesh mesh in m_skipTextMeshes)
                {
                    mesh.renderer.enabled = false;   
                }

                // Load next level.
                Application.LoadLevel(m_nextSceneName);
	        }
            else // Diplay text 
	        {
	            // The first press shows the text and starts its display timer.
	            m_textTimer = Time.time;
                m_textOnDisplay = true;
	        
                foreach (TextMesh mesh in m_skipTextMeshes)
                {
                    mesh.renderer.enabled = true;   
                }
	        }
	    }
	    
        // Check how long the text has been displayed.
	    if (m_textOnDisplay)
	    {
	        float timeElapsed = Time.time - m_textTimer;

	        // With the default 5 seconds, text shown at t=10 hides at t=15 unless a key loads the
	        // next scene first.
	        if (timeElapsed >= m_skipTextOnDisplayTime)
	        {
	            m_textOnDisplay = false;
	
                foreach (TextMesh mesh in m_skipTextMeshes)
                {
                    mesh.renderer.enabled = false;   
                }
            }
        }
	}
}
