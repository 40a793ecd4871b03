/*
 * Runs the player's exit from the carriage. Touching this trigger puts the player in Idle, moves
 * them to m_newPlayerPosition and saves it as a checkpoint. It also shows the effect camera, plays
 * "exitCarriage", mutes the chomper audio and shows the listed objects again. When the effect
 * object reaches "idle", Update returns to the main camera and starts the player running again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Exit_Carriage_Script : MonoBehaviour 
{
    public Player_Controller_Script m_playerScript;
    public Animation m_effectObject;
    public Camera m_effectCamera;
    public Camera m_mainCamera;
    public Camera m_carriageCamera;
    public List<GameObject> m_objectsToShow = new List<GameObject>();
    public List<AudioSource> m_chompersAudio = new List<AudioSource>();
    /// <summary>
    /// Placement after leaving the carriage. It is also saved as the checkpoint.
    /// </summary>
    public Vector3 m_newPlayerPosition;

    /// <summary>
    /// Set in SpawnEffect and cleared once the effect reaches "idle", so the return to running
    /// happens once per entry.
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
    }

    void Update()
    {
        // Waits each frame for the effect object's "idle" clip, after "exitCarriage".
        if (m_activatedEffect && m_effectObject.IsPlaying("idle"))
        {
            m_effectCamera.enabled = false;
            m_carriageCamera.enabled = false;
            m_mainCamera.enabled = true;
            m_activatedEffect = false;
            m_timerActive = true;

            // Reverses the SetAlwaysMoving(false) made by Enter_Carriage_Script, then moves the
            // player into PreRun.
            m_playerScript.SetAlwaysMoving(true);
            m_playerScript.StartState(Player_Controller_Script.State.PreRun);
        }

        if (m_timerActive)
        {
            m_timerActive = false;
        }
    }

    void SpawnEffect()
    {
        m_playerScript.StartState(Player_Controller_Script.State.Idle);
        m_playerScript.SetPlayerPosition(m_newPlayerPosition);
        // The checkpoint is saved before the effect plays, so a reset from here on returns to the
        // exit position.
        m_playerScript.SaveCheckPoint(m_newPlayerPosition);

        m_effectCamera.enabled = true;
        m_mainCamera.enabled = false;
        m_carriageCamera.enabled = false;
        m_effectObject.Play("exitCarriage");
        m_activatedEffect = true;

        foreach (AudioSource audio in m_chompersAudio)
        {
            audio.audio.volume = 0.0f;       
        }
    }

    void OnTriggerEnter(Collider other) 
    {
        if (other.gameObject.tag != "Player")
        {
            return;
        }

        SpawnEffect();

        // Shows each listed object and all renderers in its hierarchy, reversing the hiding done
        // by Enter_Carriage_Script.
        foreach (GameObject obj in m_objectsToShow)
        {
            if (obj.renderer != null)
            {
                obj.renderer.enabled = true;
            }

            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        
            foreach (Renderer renderer in renderers)
            {
                if (renderer != null)
                {
                    renderer.enabled = true;
                }
            }
        }
    }
}
