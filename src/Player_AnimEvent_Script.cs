/*
 * Switches hazard colliders on and off to match the player's jump and roll moves. Start collects
 * every object tagged with each TriggerType name. The jump methods enable or disable the colliders
 * of the five low groups, and the roll methods do the same for the four high groups. It also
 * subscribes to the player controller's moving event, which switches every group back on, and
 * SetRunState puts the player into Run unless it is already running.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player_AnimEvent_Script : MonoBehaviour {
	/// <summary>
	/// Member names double as tag names, so names such as GuardLow and GuardHigh must exist as tags
	/// in the project, since Unity's tag search throws for an unknown tag.
	/// </summary>
	public enum TriggerType {
		LowLaser,
		HighLaser,
		TrapDoor,
		LowChompers,
		HighChompers,
		LowGrab,
		HighGrab,
		GuardLow,
		GuardHigh,
	};

	/// <summary>
	/// These lists are snapshots taken in Start, so objects tagged later are not picked up.
	/// </summary>
	private List<GameObject> m_lowLasers;
	private List<GameObject> m_highLasers;
	private List<GameObject> m_trapDoors;
	private List<GameObject> m_lowChompers;
	private List<GameObject> m_highChompers;
	private List<GameObject> m_lowGrab;
	private List<GameObject> m_highGrab;
	private List<GameObject> m_lowGuards;
	private List<GameObject> m_highGuards;

	public void SetRunState() {
		Player_Controller_Script scriptRef = GetComponent<Player_Controller_Script> ();
		if (scriptRef == null) {
			print("ERROR: Player_AnimEvent_Script::SetRunState failed to find player script.");
			return;
		}

		// Only set the state to running if we're not already running.
		//
		if (scriptRef.CurrentState != Player_Controller_Script.State.Run) {
			scriptRef.StartState(Player_Controller_Script.State.Run);
		}
	}

	/// <summary>
	/// Restores the colliders of the five low groups, including trap doors; OnJumpDisableTriggers
	/// switches the same five groups off.
	/// </summary>
	public void OnJumpEnableTriggers() {
		EnableTrigger (true, m_lowLasers);
		EnableTrigger (true, m_trapDoors);
		EnableTrigger (true, m_lowChompers);
		EnableTrigger (true, m_lowGrab);
		EnableTrigger (true, m_lowGuards);
	}

	public void OnJumpDisableTriggers() {
		EnableTrigger (false, m_lowLasers);
		EnableTrigger (false, m_trapDoors);
		EnableTrigger (false, m_lowChompers);
		EnableTrigger (false, m_lowGrab);
		EnableTrigger (false, m_lowGuards);
	}

	/// <summary>
	/// Follows the same pattern for the four high groups; trap doors have no high counterpart.
	/// </summary>
	public void OnRollEnableTriggers() {
		EnableTrigger (true, m_highLasers);
		EnableTrigger (true, m_highChompers);
		EnableTrigger (true, m_highGrab);
		EnableTrigger (true, m_highGuards);
	}
	
	public void OnRollDisableTriggers() {
		EnableTrigger (false, m_highLasers);
		EnableTrigger (false, m_highChompers);
		EnableTrigger (false, m_highGrab);
		EnableTrigger (false, m_highGuards);
	}

	// Use this for initialization
	void Start () {
		m_lowLasers = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.LowLaser.ToString() ));
		m_highLasers = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.HighLaser.ToString() ));
		m_trapDoors = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.TrapDoor.ToString() ));
		m_lowChompers = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.LowChompers.ToString() ));
		m_highChompers = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.HighChompers.ToString() ));		
		m_lowGrab = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.LowGrab.ToString() ));
		m_highGrab = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.HighGrab.ToString() ));
		m_lowGuards = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.GuardLow.ToString() ));
		m_highGuards = new List<GameObject>(GameObject.FindGameObjectsWithTag( TriggerType.GuardHigh.ToString() ));

		// Register against the player controller to receive an event when the player
		// starts moving.
		//
		Player_Controller_Script playerController = GetComponent<Player_Controller_Script> ();
		// Without a Player_Controller_Script on this object, nothing re-enables the triggers when
		// movement starts.
		if (playerController != null) {
			playerController.m_onMovingEvent += OnPlayerStartedMoving;
		}
	}

	/// <summary>
	/// Turns every group back on, so any jump or roll disable still in effect is undone once the
	/// player moves.
	/// </summary>
	private void OnPlayerStartedMoving() {
		EnableTrigger (true, m_lowLasers);
		EnableTrigger (true, m_trapDoors);
		EnableTrigger (true, m_lowChompers);
		EnableTrigger (true, m_lowGrab);
		EnableTrigger (true, m_lowGuards);

		EnableTrigger (true, m_highLasers);
		EnableTrigger (true, m_highChompers);
		EnableTrigger (true, m_highGrab);
		EnableTrigger (true, m_highGuards);
	}

	/// <summary>
	/// Skips a null list and objects without a Collider; GetComponent returns the first Collider
	/// found, so only that one is toggled.
	/// </summary>
	private void EnableTrigger(bool enable, List<GameObject> objects) {

		if (objects == null) {
			return;
		}

		foreach (GameObject go in objects) {
			Collider triggerComponent = go.GetComponent<Collider>();
			if (triggerComponent != null) {
				triggerComponent.enabled = enable;
			}
		}
	}
}
