/*
 * Checkpoint variant for the carriage section. When the minigame succeeds it swaps the main camera
 * for the carriage camera, then plays the success animation and sound the same way the base class
 * does. Unlike the base class, it does not raise m_onCheckpointEnded.
 */
using UnityEngine;

public class CheckPoint_Carriage_Script : CheckPoint_Script 
{
    public Camera m_mainCamera;
    public Camera m_carriageCamera; 

    protected override void OnMinigameEnded(bool succeeded)
    {
        if (succeeded) 
        {
            if (m_mainCamera != null)
            {
                m_mainCamera.enabled = false;
            }

            if (m_carriageCamera != null)
            {
                m_carriageCamera.enabled = true;
            }

            if (m_onSucceededAnimationSource != null && m_onSucceededAnimationName != null)
            {
                m_onSucceededAnimationSource.CrossFade(m_onSucceededAnimationName.name);
            }
            
            if (m_onSucceededAudioSource != null)
            {
                m_onSucceededAudioSource.Play();
            }
        }

        // Removing the handler here means each subscription made in StartCheckpoint handles a
        // single minigame end.
        m_miniGameScript.m_onCheckpointEnded -= OnMinigameEnded;
    }
}
