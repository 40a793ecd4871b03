/*
 * Swaps the clip on an assigned AudioSource for another clip, either when the player enters this
 * trigger (if m_changeOnTrigger) or when SetNewAudioClip is called, and can start playback right
 * away. Start throws if either reference is missing.
 */
using UnityEngine;

public class Change_Audio_Clip_Script : MonoBehaviour 
{
    public bool m_triggerPlaySound = false;
    public bool m_changeOnTrigger = true;

    public AudioSource m_audioSource;
    public AudioClip m_newAudioClip;

    public void SetNewAudioClip()
    {
        ChangeAudioClip(m_audioSource, m_newAudioClip);
    }

    /// <summary>
    /// Acts on the m_audioSource and m_newAudioClip fields and returns without a change if either
    /// is null.
    /// </summary>
    public void ChangeAudioClip(AudioSource source, AudioClip newClip)
    {
        if (m_audioSource == null || m_newAudioClip == null)
        {
            return;
        }

        m_audioSource.clip = m_newAudioClip;
        
        // Without this flag the new clip is assigned but waits for some other Play call.
        if (m_triggerPlaySound) 
        {
            m_audioSource.Play();
        }
    }

	// Use this for initialization.
	void Start () 
    {
        if (m_audioSource == null)
        {
            string error = "Change_Audio_Clip_Script has an invalid reference to the audio source." + name;
            throw new MissingReferenceException(error);
        }
	    
        if (m_newAudioClip == null)
        {
            string error = "Change_Audio_Clip_Script has an invalid reference to the audio clip." + name;
            throw new MissingReferenceException(error);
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

        // Restores full volume before the swap, so a source muted elsewhere can be heard with the
        // new clip.
        m_audioSource.volume = 1.0f;
        ChangeAudioClip(m_audioSource, m_newAudioClip);
    }

}
