/*
 * Sets every listed AudioSource to m_defaultVolume, either at once or as a stepped fade. A player
 * entering the trigger or a call to SetDefaultSoundVolume starts it. With m_changeTimer above 0,
 * Update moves each source 0.1 toward the target every m_changeTimer seconds until a source
 * reaches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Change_Audio_Volume_Script : MonoBehaviour 
{
    public bool m_triggerPlaySound = false;
    public bool m_changeOnTrigger = true;

    public List<AudioSource> m_audioSources = new List<AudioSource>();
    public float m_defaultVolume = 1.0f;

    // Setting this to a value higher than 0 will enabled set over time.
    public float m_changeTimer = -1.0f;
    /// <summary>
    /// Fade state shared by SetDefaultSoundVolume and Update: whether a fade is running, when the
    /// last step happened, and its direction.
    /// </summary>
    bool m_setVolumeOverTime = false;
    float m_timer = 0.0f;
    bool m_increase = false;

    public void SetDefaultSoundVolume()
    {
        if (m_changeTimer > 0.0f)
        {
            if (m_audioSources.Count > 0)
            {
                // Only the first source decides the direction. With an empty list no fade starts.
                if (m_audioSources[0].volume < m_defaultVolume)
                {
                    m_increase = true;
                }
                else
                {
                    m_increase = false;
                }

                m_setVolumeOverTime = true;
                m_timer = Time.time;
            }
        }
        else
        {
            SetSoundVolume(m_defaultVolume);
        }
    }

    public void SetSoundVolume(float newVolume)
    {
        foreach (AudioSource source in m_audioSources)
        {
            source.audio.volume = newVolume;
        }
    }

	// Use this for initialization.
	void Start () 
    {

	}
	
	// Update is called once per frame.
	void Update () 
    {
        if (!m_setVolumeOverTime)
        {
            return;
        }
    
        if (m_audioSources.Count == 0)
        {
            return;
        }

        // For example, from 0.2 toward 1.0 with m_changeTimer 0.5, about eight steps are needed,
        // roughly four seconds.
        float timeElapsed = Time.time - m_timer;

        if (timeElapsed >= m_changeTimer)
        {
            foreach (AudioSource source in m_audioSources)
            {
                if (m_increase)
                {
                    source.audio.volume += 0.1f;
                }
                else
                {
                    source.audio.volume -= 0.1f;
                }

                // The fade stops at m_defaultVolume once a step reaches or passes it.
                if (m_increase ? source.audio.volume >= m_defaultVolume : source.audio.volume <= m_defaultVolume)
                {
                    source.audio.volume = m_defaultVolume;
                    // The first source to reach the target ends the fade for all. Sources that
                    // started at other volumes keep the level they reached in this step.
                    m_setVolumeOverTime = false;
                }
            }

            // The next step is timed from now, not from the first step, so late frames push later
            // steps back.
            m_timer = Time.time;
        }
    }
    
    void OnTriggerEnter(Collider other) 
    {
        if (other.tag != "Player")
        {
            return;
        }

        if (!m_changeOnTrigger)
        {
            return;
        }

        SetDefaultSoundVolume();
    }
}
