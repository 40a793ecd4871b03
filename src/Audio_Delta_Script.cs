/*
 * Fades this object's audio up and back down as the player walks along x through the box trigger.
 * On entry it optionally starts playback, records the player's x and sets a step width. Update
 * then moves the volume by 0.1 each time the player's offset from the entry point lands in the
 * next step window. On exit the source is muted.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
[RequireComponent (typeof(BoxCollider))]
public class Audio_Delta_Script : MonoBehaviour 
{
    public bool m_playAudio = true;

    Collider m_collider;

    float m_initalPositionX;
    float m_currentPositionX;

    /// <summary>
    /// Direction of the next 0.1 step. It is reset to true on every entry and switched to false
    /// once the volume reaches 1.0.
    /// </summary>
    bool m_increaseSound = true;

    float m_rate;
    float m_min;
    float m_max;

	// Use this for initialization.
	void Start () 
    {
        audio.volume = 0.0f;
        m_collider = null;
	}
	
	// Update is called once per frame.
	void Update () 
    {
        if (m_collider == null)
        {
            return;
        }

        m_currentPositionX = m_collider.transform.position.x;

        float delta = m_currentPositionX - m_initalPositionX;
        float audioVolume = audio.volume;

        // Offsets left of the entry point are negative and never fall in the first window, which
        // starts at 0.
        if (delta >= m_min && delta <= m_max) 
        {
            if (m_increaseSound)
            {
                audioVolume += 0.1f;
            }
            else
            {
                audioVolume -= 0.1f;
            }

            m_min = m_max;
            m_max += m_rate;
        
            if (audioVolume >= 1.0f) 
            {
                m_increaseSound = false;
            }
        }
        
        audio.volume = audioVolume;
	}

    void OnTriggerEnter(Collider other) 
    {
        if (other.tag != "Player")
        {
            return;
        }

        if (m_playAudio)
        {
            audio.Play();
        }

        m_increaseSound = true;

        m_collider = other;
        m_initalPositionX = m_collider.transform.position.x; 
        // Each step is a tenth of half the box width. A 20-wide box gives m_rate 1 and windows
        // [0,1], [1,2] and so on.
        m_rate = collider.bounds.size.x / 2.0f / 10.0f;
        m_min = 0.0f;
        m_max = m_rate;
   }

    void OnTriggerExit(Collider other) 
    {
        if (other.tag != "Player")
        {
            return;
        }

        m_collider = null;
        audio.volume = 0.0f;
    }
}
