/*
 * Kills the player when they stand near this trap, then restores them. While no death is pending,
 * Update checks the player's x against the box collider each frame and calls TriggerDeath, which
 * hides the player, plays the chomp animation, reports the death and starts the death state. After
 * m_timeToReset seconds, Update plays the reset animation, shows the player, returns them to the
 * checkpoint and sets them idle.
 */
using UnityEngine;

public class Trigger_Chomp_Death_Script : MonoBehaviour {

	public AudioSource m_audioSouce;
	public GameObject m_animationComponent;

	public string m_animationName = string.Empty;
	public string m_resetAnimationName = string.Empty;

	public bool m_resetAnimationOnDeath = true;

	public Score_Manager_Script m_scoreManager;

	public int m_noofTraps = 1;

	public Player_Controller_Script m_playerScript;
	public SkinnedMeshRenderer m_playerRenderer;

	/// <summary>
	/// Seconds to respawn: a death at Time.time 10 with the default 2 resets on the first frame at
	/// or after 12.
	/// </summary>
	public float m_timeToReset = 2f;
	private float m_timer = 0;
	/// <summary>
	/// While true, the proximity check is skipped, so one death is not triggered again before the
	/// reset.
	/// </summary>
	private bool m_timerActive = false;

	private BoxCollider m_boxCollider = null;

	public void OnTriggerEnter(Collider other) 
	{
		if(other.tag != "Player")
		{
			return;
		}
	}

	void TriggerDeath()
	{
		m_timer = Time.time;
		m_timerActive = true;

		if(m_playerRenderer != null)
		{
			m_playerRenderer.renderer.enabled = false;
		}
		PlayAnimation(m_animationName);

		if(m_scoreManager != null)
		{
			m_scoreManager.OnDeath();
		}
		if(m_audioSouce != null)
		{
			m_audioSouce.Play();
		}
		if(m_playerScript != null)
		{
			m_playerScript.StartDeathState();
		}
	}
	
	// Use this for initialization
	void Start () {
		m_boxCollider = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {

		if(m_timerActive)
		{
			if(m_playerScript == null)
			{
				return;
			}
			float delta = Time.time - m_timer;
			if(delta >= m_timeToReset)
			{
				ResetAnimation();
				if(m_playerRenderer != null)
				{
					m_playerRenderer.renderer.enabled = true;
				}
				m_playerScript.ResetPositionToSavedCheckpoint();
				m_playerScript.StartState(Player_Controller_Script.State.IdleLookingAround);
				m_timerActive = false;
				
			}
		}
		else
		{
			if(m_boxCollider == null)
			{
				return;
			}
			
			// A disabled collider switches the trap off.
			if(m_boxCollider.enabled == false)
			{
				return;
			}

			Vector3 player = m_playerScript.transform.position;
			Vector3 chomp = m_boxCollider.transform.position;

			// The hit zone spans from 0.3 units before to 1 unit past the collider's x: with the
			// collider at 5, a player x from 4.7 to 6 dies.
			if(player.x >= chomp.x - 0.3f && player.x <= chomp.x + 1f)
			{
				TriggerDeath();
			}
		}


	}
	
	
	void PlayAnimation(string animationName)
	{

		if(string.IsNullOrEmpty(animationName))
		{
			Debug.LogError("Trigger_Event_Script::PlayAnimation has an invalid animation name parameter. - "+name );
			return;
		}
		
		if(m_animationComponent == null)
		{
			Debug.LogError(string.Format( "Trigger_Event_Script::PlayAnimation please make sure the Action Component parameter for entity {0} is valid.", this.name));
			return;
		}
		
		if(m_animationComponent.animation == null)
		{
			Debug.LogError(string.Format( "Trigger_Event_Script::PlayAnimation please make sure the Action Component parameter for entity {0} has an Animation Component.", this.name));
			return;
		}
		
		m_animationComponent.animation.Play(animationName);
	}
	
	void ResetAnimation()
	{
		PlayAnimation(m_resetAnimationName);
	}
}
