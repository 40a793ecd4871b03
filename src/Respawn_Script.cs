using UnityEngine;
using System.Collections.Generic;

/*!
 * \class Respawn_Script.
 * \note Death on trigger, starts camera to kill the player and spawn the respawn anim.
 */
public class Respawn_Script : MonoBehaviour
{
	/*!
	 * \enum CauseType.
	 * \note Used to determine which animation to play.
	 */
	public enum CauseType
	{
		Laser = 0,
		Ground,
		Chop,
		Guard,
		Chasm,
		LowGrab,
		HighGrab,
		None,
		Bridge
	};
#region Public Members

	/*! The link to the cause of the death*/
	public CauseType m_reSpawnCause;

	/*! Reference to the player in the game */
	public Player_Controller_Script	m_playerScript;

	/*! Camera and Animation references for Death.*/
	public Animation				m_effectObject;

	/*! The camera that will play the death sequence for the player.*/
	public Camera					m_effectCamera;
	/*! The camera that will relay the action to the player.*/
	public Camera					m_mainCamera;

	/*! The delay between the spawn effect, and the resuming of gameplay. */
	public float					m_delay;

	/*! Score Manager Script for tracking scores. */
	public Score_Manager_Script		m_scoreManager;

	/*! Delegate for Death event callbacks. */
	public delegate void OnDeathEvent();

#endregion

#region Public Events

	/*! A Laser Respawn event. */
	public event OnDeathEvent m_onLaserDeathEvent;
	/*! A Trap Door Respawn event. */
	public event OnDeathEvent m_onTrapDoorDeathEvent;
	/*! A Door Chomper Respawn event. */
	public event OnDeathEvent m_onChompersDeathEvent;
	/*! A Guard Bullet Respawn event. */
	public event OnDeathEvent m_onGuardBulletDeathEvent;
	/*! A Chasm Respawn event. */
	public event OnDeathEvent m_onChasmDeathEvent;
	/*! A Grab Respawn event. */
	public event OnDeathEvent m_onGrabDeathEvent;
	/*! A Bridge Respawn Event. */
	public event OnDeathEvent m_onBridgeDeathEvent;

#endregion

	/*! Moved from Start to be at director's disposition. */
	public void TriggerDeath()
	{
		// Metrics are sent only when the main menu has enabled Playtomic.
		if (Main_Menu_Script.IsPlaytomicEnabled)
		{
			Playtomic.Log.CustomMetric("DeathTrap",this.name);
			Playtomic.Log.LevelCounterMetric("Checkpoint", Application.loadedLevelName);
		}

		// The player enters Death before the effect starts; Update returns them to Run only after
		// the effect ends and m_delay passes.
		m_playerScript.StartState(Player_Controller_Script.State.Death);
		SpawnEffect();
		
		ResetTrapDoors();

		// The score manager clears the combo and charges the death penalty.
		m_scoreManager.OnDeath(); 
	}

	void Start()
	{
		//error checking
		if (m_playerScript == null )
		{
			string error = string.Format("ERROR: make sure the {0} entity has a valid Player_Controller_Script.", this.name);
			throw new MissingReferenceException(error);
		}

		//error checking
		if (m_effectObject == null )
		{
			string error = string.Format("ERROR: make sure the {0} entity has a valid effect object reference.", this.name);
			throw new MissingReferenceException(error);
		}
		
		if (m_effectCamera == null )
		{
			string error = string.Format("ERROR: make sure the {0} entity has a valid effect camera reference.", this.name);
			throw new MissingReferenceException(error);
		}

		//gets and stores all the trap doors in the scene
		GameObject[] all = GameObject.FindGameObjectsWithTag("TrapDoor");
		m_trapDoors = new List<GameObject>(all);
	}

	private float m_timer;

	private bool m_activatedEffect = false;

	private bool m_timerActive = false;

	void Update()
	{
		if (m_activatedEffect)
		{
			// The effect counts as finished once its "idle" clip plays, so each death clip must
			// end by moving into "idle".
			if (m_effectObject.IsPlaying("idle"))
			{
				// The respawn delay runs from this moment, not from the death.
				m_timer = Time.time;

				m_effectCamera.enabled = false;
				m_mainCamera.enabled = true;
				
				m_activatedEffect = false;

				m_timerActive = true;
			}
		}

		if (m_timerActive)
		{
			//current time - last recorded time
			float timeCounter = Time.time - m_timer;

			//if current timer is more than the delay, resume player
			if (timeCounter >= m_delay)
			{
				m_playerScript.StartState(Player_Controller_Script.State.Run);


				m_timerActive = false;
			}
		}
	}

	void SpawnEffect()
	{
		//switch cameras
		m_effectCamera.enabled = true;
		m_mainCamera.enabled = false;

		// Ground and Chasm share one clip but raise separate events; LowGrab and HighGrab raise
		// the same grab event.
		switch (m_reSpawnCause)
		{
			case CauseType.Laser:
				m_effectObject.Play("laserDeath");
				if (m_onLaserDeathEvent != null)
				{
					m_onLaserDeathEvent.Invoke();
				}
				break;

			case CauseType.Chop:
				m_effectObject.Play("chomperDeath");
				if (m_onChompersDeathEvent != null)
				{
					m_onChompersDeathEvent.Invoke();
				}
				break;

			case CauseType.Ground:
				m_effectObject.Play("pittfallDeath");
				if (m_onTrapDoorDeathEvent != null)
				{
					m_onTrapDoorDeathEvent.Invoke();
				}
				break;

			case CauseType.Guard:
				m_effectObject.Play("bulletDeath");
				if (m_onGuardBulletDeathEvent != null)
				{
					m_onGuardBulletDeathEvent.Invoke();
				}
				break;
			
			case CauseType.Chasm:
				m_effectObject.Play("pittfallDeath");
				if (m_onChasmDeathEvent != null)
				{
					m_onChasmDeathEvent.Invoke();
				}
				break;
				
			case CauseType.LowGrab:
				m_effectObject.Play("lowGrabDeath");
				if (m_onGrabDeathEvent != null)
				{
					m_onGrabDeathEvent.Invoke();
				}
				break;
		
			case CauseType.HighGrab:
				m_effectObject.Play("highGrabDeath");
				if (m_onGrabDeathEvent != null)
				{
					m_onGrabDeathEvent.Invoke();
				}
				break;

			case CauseType.Bridge:
				m_effectObject.Play("bridge");
				if (m_onBridgeDeathEvent != null)
				{
					m_onBridgeDeathEvent.Invoke();
				}
				break;

			// CauseType.None lands here, logging an error while cameras stay switched and
			// m_activatedEffect is still set.
			default:
				Debug.LogError("Respawn_Script: Unknown spawn effect type.");
				break;
		}
		
		m_activatedEffect = true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		//trigger only when the player enters trigger area
		if( other.gameObject.tag != "Player" )
		{
			return;
		}
		TriggerDeath();
	}
	
	//runs through the list of trap doors, they'll revert to being hidden below
	void ResetTrapDoors()
	{
		foreach( GameObject trapDoor in m_trapDoors )
		{
			// Doors without an Animation are skipped instead of stopping the reset.
			if( trapDoor.animation == null )
			{
				continue;
			}
			
			trapDoor.animation.Play("trapDoorIdle");
		}
	}
	
	//traps to revert
	List<GameObject> m_trapDoors;
}
