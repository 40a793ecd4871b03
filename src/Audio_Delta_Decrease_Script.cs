using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(AudioSource))]
public class Audio_Delta_Decrease_Script : MonoBehaviour 
{
    Collider m_collider;

    float m_initalPositionX;
    float m_currentPositionX;

    float m_rate;
    float m_min;
    float m_max;

	// Use this for initialization.
	void Start () 
    {
        audio.volume = 1.0f;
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

        if (delta >= m_min && delta <= m_max) 
        {
            // Volume falls with the ratio of the distance from the entry x to the trigger's width.
            // In a 20-wide box, 5 units in gives 0.75, wherever the zone sits along the x axis.
            audioVolume = 1.0f - delta / collider.bounds.size.x;
            // The band moves forward one step, so volume only changes once per step crossed in +x.
            m_min = m_max;
            m_max += m_rate;
        }
        
        audio.volume = audioVolume;
	}

    void OnTriggerEnter(Collider other) 
    {
        if (other.tag != "Player")
        {
            return;
        }

        m_collider = other;
        m_initalPositionX = m_collider.transform.position.x; 
        // The step is one tenth of half the trigger's width. A 20-wide box gives steps of 1 unit.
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
