/*
 * Runs the player's entry into the carriage. A player touching this trigger is set to Idle, and
 * the view switches to the effect camera while "enterCarriage" plays. When the effect object
 * reaches "idle", Update starts the checkpoint minigame. OnCheckpointEnded then either puts the
 * player in the carriage, with the carriage camera, hidden objects and swapped audio, or sends
 * them back to the saved checkpoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enter_Carriage_Script : MonoBehaviour 
{
    public Player_Controller_Script m_playerScript;
    public Animation m_effectObject;
    public Camera m_effectCamera;
    public Camera m_mainCamera;
    public Camera m_carriageCamera;
    public CheckPoint_Script m_checkpointScript;
    public List<GameObject> m_objectsToHide = new List<GameObject>();
    public List<AudioSource> m_audioSources = new List<AudioSource>();
    public List<AudioSource> m_chompersAudio = new List<AudioSource>();
    /// <summary>
    /// Where the player is placed on success. It is also saved as the new checkpoint.
    /// </summary>
    public Vector3 m_carriagePlayerPosition;

    /// <summary>
    /// Set by SpawnEffect and cleared once the effect reaches "idle", so each entry starts the
    /// minigame only once.
    /// </summary>
    bool m_activatedEffect = false;
    bool m_timerActive = false;

    private void Start()
    {
        if (m_playerScript == null)
        {
            string error = string.Format("ERROR: make sure the {0} entity has a valid Player_Controller_Script.", name);
            throw new MissingReferenceException(error);
        }

        if (m_effectObject == null)
        {
            string error = string.Format("ERROR: make sure the {0} entity has a valid effect object reference.", name);
            throw new MissingReferenceException(error);
        }

        if (m_effectCamera == null)
        {
            string error = string.Format("ERROR: make sure the {0} entity has a valid effect camera reference.", name);
            throw new MissingReferenceException(error);
        }

        if (m_carriageCamera == null)
        {
            string error = string.Format("ERROR: make sure the {0} entity has a valid carriage camera reference.", name);
            throw new MissingReferenceException(error);
        }

        if (m_checkpointScript == null)
        {
            string error = string.Format("ERROR: make sure the {0} entity has a valid checkpoint script reference.", name);
            throw new MissingReferenceException(error);
        }

        // This subscription is what makes OnCheckpointEnded run. The base CheckPoint_Script raises
        // the event, but the CheckPoint_Carriage_Script override does not.
        m_checkpointScript.m_onCheckpointEnded += OnCheckpointEnded;
    }

    void OnCheckpointEnded(bool succeeded)
    {
        // Success shows the carriage camera. Failure returns to the main camera.
        m_carriageCamera.enabled = succeeded;
        m_mainCamera.enabled = !succeeded;

        if (succeeded)
        {
            foreach (GameObject obj in m_objectsToHide)
            {
                if (obj.renderer != null)
                {
                    obj.renderer.enabled = false;
                }

                // GetComponentsInChildren also returns renderers on the object itself, so
                // everything in each listed hierarchy is hidden.
                Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            
                foreach (Renderer renderer in renderers)
                {
                    if (renderer != null)
                    {
                        renderer.enabled = false;
                    }
                }
            }

            // Chomper sounds are turned up and the listed ambient sources are muted while inside
            // the carriage. Exit_Carriage_Script mutes the chompers again.
            foreach (AudioSource audio in m_chompersAudio)
            {
                audio.audio.volume = 1.0f;       
            }

            foreach (AudioSource audio in m_audioSources)
            {
                audio.audio.volume = 0.0f;       
            }

            m_playerScript.SetPlayerPosition(m_carriagePlayerPosition);
            // Saving the carriage position as the checkpoint means a later
            // ResetPositionToSavedCheckpoint returns here. SetAlwaysMoving(false) is undone by
            // Exit_Carriage_Script.
            m_playerScript.SaveCheckPoint(m_carriagePlayerPosition);
            m_playerScript.SetAlwaysMoving(false);
        }
        else 
        {
            // On failure the player goes back to the last saved checkpoint and the ambient audio
            // returns to full.
            m_playerScript.ResetPositionToSavedCheckpoint();

            foreach (AudioSource audio in m_audioSources)
            {
                audio.audio.volume = 1.0f;       
            }
        }
    }
    
    void Update()
    {
        // Polled each frame: the minigame starts only when the effect object's "idle" clip is
        // playing, after "enterCarriage".
        if (m_activatedEffect && m_effectObject.IsPlaying("idle"))
        {
            m_effectCamera.enabled = false;
            m_mainCamera.enabled = false;
            m_activatedEffect = false;
            m_timerActive = true;

            if (m_checkpointScript != null)
            {
                m_checkpointScript.StartMinigame();
            }
        }

        if (m_timerActive)
        {
            m_timerActive = false;
        }
    }

    void SpawnEffect()
    {
        m_effectCamera.enabled = true;
        m_mainCamera.enabled = false;
        m_carriageCamera.enabled = false;
        m_effectObject.Play("enterCarriage");
        m_activatedEffect = true;
    }

    void OnTriggerEnter(Collider other) 
    {
        if (other.gameObject.tag != "Player")
        {
            return;
        }
       
        // The player is stopped before the effect takes over the view.
        m_playerScript.StartState(Player_Controller_Script.State.Idle);
        SpawnEffect();
    }
}
