/*
 * Runs one configurable action when the player enters this trigger: score traps, start a particle
 * system or legacy emitter, play an animation, play this object's own audio, or set a player
 * state. After the action, a separate clip is played as a one-shot unless this object's own clip
 * was already played. The PlayAnim action also subscribes a reset to the respawn script's
 * trap-door death event, and that reset unsubscribes itself once it has run.
 */
using UnityEngine;

public class Trigger_Event_Script : MonoBehaviour {

	/// <summary>
	/// Chosen per instance through m_action; only the matching case in OnTriggerEnter runs.
	/// </summary>
	public enum ActionType
	{
		PlayAnim,
		PlayParticle,
		PlayParticleEmitterOld,
		TrapScore,
		PlayAudio,
		SetPlayerState,
	}
	public ActionType m_action = ActionType.PlayAnim;

	public AudioSource m_audioSouce;
	public AudioClip m_audioClip;

	public GameObject m_actionComponent;

	public string m_animationName = string.Empty;
	public string m_resetAnimationName = string.Empty;

	public bool m_resetAnimationOnDeath = true;

	public Respawn_Script m_respawnScript;
	public Respawn_Script.CauseType m_causeType;

	public Score_Manager_Script m_scoreManager;

	public int m_noofTraps = 1;

	public Player_Controller_Script m_playerScript;
	public Player_Controller_Script.State m_playerState;

	public void OnTriggerEnter(Collider other) 
	{
		if(other.tag != "Player")
		{
			return;
		}

		// Stays false for every action except PlayAudio with a clip present, so those actions fall
		// back to m_audioClip on m_audioSouce.
		bool playedOwnClip = false;

		switch(m_action)
		{
		case ActionType.TrapScore:
			if(m_scoreManager != null)
			{
				// Reports one success per trap, so a value of 3 counts three traps and zero or
				// less reports none.
				for(int i = 0; i < m_noofTraps;i++)
				{
					m_scoreManager.OnTrapSucceeded();
				}
			}
			break;
		case ActionType.PlayParticle:
			PlayParticles();
			break;
		case ActionType.PlayParticleEmitterOld:
			PlayParticleEmitter();
			break;
		case ActionType.PlayAnim:
			PlayAnimation(m_animationName);
			if(m_respawnScript != null)
			{
				// The reset animation plays when the respawn script raises this trap-door death
				// event.
				m_respawnScript.m_onTrapDoorDeathEvent+= ResetAnimation;

			}
			break;
		case ActionType.PlayAudio:
			AudioSource source = GetComponent<AudioSource>();
			if(source != null)
			{
				if(source.clip != null)
				{
					source.Play();
					playedOwnClip = true;
				}
			}
			break;
		case ActionType.SetPlayerState:
			if(m_playerScript != null)
			{
				m_playerScript.StartState(m_playerState);
			}
			break;
		}

		if(playedOwnClip == false)
		{
			if(m_audioSouce != null)
			{
				if(m_audioClip != null)
				{
					m_audioSouce.PlayOneShot(m_audioClip);
				}
			}
		}
	}

	void PlayParticles()
	{
		if(m_actionComponent == null)
		{
			print("ERROR: Trigger_Event_Script::PlayParticles has invalid parameters.");
			return;
		}

		ParticleSystem system = m_actionComponent.GetComponent<ParticleSystem>();
		if(system == null)
		{
			print("ERROR: Trigger_Event_Script::PlayParticles has an invalid particle system. Please make sure the action component contains a valid particle system reference.");
			return;
		}
		system.Play();
	}

	public void PlayParticleEmitter()
	{
		if(m_actionComponent == null)
		{
			print("ERROR: Trigger_Event_Script::PlayParticles has invalid parameters.");
			return;
		}
		
		ParticleEmitter system	 = m_actionComponent.GetComponent<ParticleEmitter>();
		if(system == null)
		{
			print("ERROR: Trigger_Event_Script::PlayParticles has an invalid particle emitter. Please make sure the action component contains a valid particle emitter reference.");
			return;
		}
		// Emit with no argument produces one burst from the legacy emitter.
		system.Emit();
	}

	void PlayAnimation(string animationName)
	{
		if(string.IsNullOrEmpty(animationName))
		{
			Debug.LogError("Trigger_Event_Script::PlayAnimation has an invalid animation name parameter. - "+name );
			return;
		}

		if(m_actionComponent == null)
		{
			Debug.LogError(string.Format( "Trigger_Event_Script::PlayAnimation please make sure the Action Component parameter for entity {0} is valid.", this.name));
			return;
		}

		if(m_actionComponent.animation == null)
		{
			Debug.LogError(string.Format( "Trigger_Event_Script::PlayAnimation please make sure the Action Component parameter for entity {0} has an Animation Component.", this.name));
			return;
		}

		m_actionComponent.animation.Play(animationName);
	}

	void ResetAnimation()
	{
		PlayAnimation(m_resetAnimationName);
		// Removing the handler here makes the reset run once for each subscription added on entry.
		m_respawnScript.m_onTrapDoorDeathEvent -= ResetAnimation;
	}
}
