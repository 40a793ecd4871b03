/*
 * Runs a checkpoint when the player enters this trigger. It can play an animation, then either
 * saves the position through the minigame script or puts the player into the checkpoint state. In
 * the second case it waits for the player's m_onCheckpointEvent to call StartCheckpoint, which
 * starts the minigame. When the minigame ends, OnMinigameEnded notifies listeners, plays the
 * success effects and unsubscribes. StartMinigame takes the same route without the trigger.
 */
using UnityEngine;

public class CheckPoint_Script : MonoBehaviour
{
    public bool m_triggerSaveCheckpoint = false;
    public bool m_checkpointOnTriggerWithPlayer = true;
    public bool m_triggerAnination = true;

    public string m_checkpointAnimation = string.Empty;
    
    public int m_miniGameCombinations = 4;
    public float m_miniGameTime = 15.0f;
    public float m_combinationDisplayTime = 5.0f;
    public Player_Controller_Script.State m_playerCheckpointState = Player_Controller_Script.State.Checkpoint;
    public Player_Controller_Script.State m_playerPosCheckpointState = Player_Controller_Script.State.PosCheckpoint;

    public Player_Controller_Script m_playerScript;
    public Animation m_animationComponent;
    public MiniGame_Script m_miniGameScript;

    public int m_scoreFactor = 10;

    public Animation m_onSucceededAnimationSource;
    public AnimationClip m_onSucceededAnimationName;
    public AudioSource m_onSucceededAudioSource;

    /// <summary>
    /// Player position at trigger entry, moved 0.5 along x. It is used both for SaveCheckpoint and
    /// as the minigame's checkpoint position.
    /// </summary>
    Vector3 m_colliderPosition;

    /// <summary>
    /// Raised from OnMinigameEnded with the success flag. Enter_Carriage_Script listens to it.
    /// </summary>
    public event MiniGame_Script.OnCheckpointEnded m_onCheckpointEnded;

    /// <summary>
    /// Raises the object 50 units and turns off isTrigger, so this collider stops acting as a
    /// trigger.
    /// </summary>
    public void MoveTrigger()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + 50.0f, transform.position.z);
        collider.isTrigger = false;
    }

    /// <summary>
    /// Subscribes and then calls StartCheckpoint at once. That call removes the subscription again,
    /// so the minigame starts without waiting for the player event.
    /// </summary>
    public void StartMinigame() 
    {
        if (m_playerScript == null)
        {
            return;
        }

        m_playerScript.StartState(m_playerCheckpointState);
        m_playerScript.m_onCheckpointEvent += StartCheckpoint;
        StartCheckpoint();
    }

    protected void OnTriggerEnter(Collider other) 
    {
        if (other.gameObject.tag != "Player")
        {
            return;
        }

        if (!m_checkpointOnTriggerWithPlayer)
        {
            return;
        }

        m_colliderPosition = other.transform.position;
        m_colliderPosition.x += 0.5f;

        if (m_triggerAnination)
        {
            if (string.IsNullOrEmpty(m_checkpointAnimation) && m_miniGameScript != null)
            {
                print("WARNING: CheckPoint_Script::OnTriggerEnter invalid animation name - " + name);
            }

            if (m_animationComponent == null)
            {
                print("WARNING: CheckPoint_Script::OnTriggerEnter invalid animation component object -" + name);
            }

            m_animationComponent.Play(m_checkpointAnimation);
        }

        // A save checkpoint only records the position and starts no minigame.
        if (m_triggerSaveCheckpoint)
        {
            m_miniGameScript.SaveCheckpoint(m_colliderPosition);
        }
        else
        {
            if (Main_Menu_Script.IsPlaytomicEnabled) 
            {
                Playtomic.Log.CustomMetric("Checkpoint", name);
            }

            if (m_playerScript != null)
            {
                m_playerScript.StartState(m_playerCheckpointState);
                // StartCheckpoint runs later, when the player controller raises
                // m_onCheckpointEvent.
                m_playerScript.m_onCheckpointEvent += StartCheckpoint;
            }
        }
    }

    /// <summary>
    /// Copies this checkpoint's settings into a MiniGameData and starts the minigame. It then
    /// removes itself from the player event so a single event starts a single minigame. It needs
    /// m_playerScript to be set.
    /// </summary>
    protected void StartCheckpoint()
    {
        if (m_miniGameScript != null)
        {
            // Setup checkpoint data.
            MiniGame_Script.MiniGameData data = new MiniGame_Script.MiniGameData();
            data.m_combinations = m_miniGameCombinations;
            data.m_totalTime = m_miniGameTime;
            data.m_combinationDisplayTime = m_combinationDisplayTime;
            data.m_checkpointPosition = m_colliderPosition;
            data.m_checkpointScript = this;
            data.m_scoreFactor = m_scoreFactor;
            data.m_minigameEndedPlayerState = m_playerPosCheckpointState;
            
            // OnMinigameEnded removes this handler itself once the minigame reports its end.
            m_miniGameScript.m_onCheckpointEnded += OnMinigameEnded;
            m_miniGameScript.StartMiniGame(data);
        }

        m_playerScript.m_onCheckpointEvent -= StartCheckpoint;
    }

    /// <summary>
    /// Virtual so CheckPoint_Carriage_Script can replace the end handling.
    /// </summary>
    protected virtual void OnMinigameEnded(bool succeeded)
    {
        if (m_onCheckpointEnded != null) 
        {
            // Listeners hear the result before the success animation and sound start.
            m_onCheckpointEnded(succeeded);
        }

        if (succeeded)
        {
            if (m_onSucceededAnimationSource != null && m_onSucceededAnimationName != null)
            {
                m_onSucceededAnimationSource.CrossFade(m_onSucceededAnimationName.name);
            }
            
            if (m_onSucceededAudioSource != null)
            {
                m_onSucceededAudioSource.Play();
            }
        }

        m_miniGameScript.m_onCheckpointEnded -= OnMinigameEnded;
    }
}
