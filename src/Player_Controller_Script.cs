/*
 * Drives a side-scrolling player through a state machine of movement, jump, roll, checkpoint and
 * carriage states, using a CharacterController for motion and the legacy Animation component for
 * clips. Each frame Update first reads jump and roll keys in UpdateStateChange, then runs
 * per-state logic that may call StartState and adjust m_currentSpeed, and finally moves the
 * controller along x with gravity on y and drags the camera along. StartState handles most
 * transitions: it records the previous state, toggles jump and roll triggers on the
 * animation-event script, sets the clip, speed and breathing sound, and cross-fades. Jump or roll
 * presses made during the other action are queued in m_stateQueue and replayed later. Saved
 * checkpoint positions are used to respawn on death, and death also resets tagged guards and
 * raises m_onDeathEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start fetches this controller with GetComponent, so the attribute guarantees the component
/// exists on the object.
/// </summary>
[RequireComponent (typeof (CharacterController))]
public class Player_Controller_Script : MonoBehaviour
{
	/// <summary>
	/// Update does nothing at all in Death. StartState refuses to leave Checkpoint for anything but
	/// PosCheckpoint or Idle.
	/// </summary>
	public enum State
	{
		Death,
		Idle,
		Walk,
		Jog,
		Run,
		Sprint,
		Jump,
		Roll,
		IntroCutscene,
		EndCutscene,
		StartAnimation,
		PreRun,
        Checkpoint,
        PosCheckpoint,
        EnterCarriage,
        LeaveCarriage,
        IdleLookingAround
	};
	public enum Facing
	{
		Left,
		Right,
	};
	// Public Vars

	public AnimationClip m_startAnimation;
	public AnimationClip m_idleAnimation;
	public AnimationClip m_walkAnimation;
	public AnimationClip m_joggingAnimation;
	public AnimationClip m_runAnimation;
	public AnimationClip m_sprintAnimation;
	public AnimationClip m_jumpAnimation;
	public AnimationClip m_rollAnimation;
    public AnimationClip m_checkpointAnimation;
    public AnimationClip m_posCheckpointAnimation;
    public AnimationClip m_enterCarriageAnimation;
    public AnimationClip m_leaveCarriageAnimation;
    public AnimationClip m_idleLookAroundAnimation;

	/// <summary>
	/// Speeds are in units per second; Update multiplies them by moveX and Time.deltaTime.
	/// </summary>
	public float m_joggingSpeed = 3.0f;
	public float m_runSpeed = 5.0f;
	public float m_sprintSpeed = 5.0f;
	/// <summary>
	/// Scales the fixed upward velocity computed when a jump starts: with gravity 10, height 10 and
	/// a 0.0167 s frame, 10 * 0.0167 * 10 ≈ 1.67.
	/// </summary>
	public float m_jumpHeight = 10.0f;
	public float m_gravity = 10.0f;
    /// <summary>
    /// While the jump clip plays, x and z movement are multiplied by this, so 0.8 keeps 80 percent
    /// of the ground movement.
    /// </summary>
    public float m_airDampOnJump = 0.8f;

    public Camera m_mainCamera;

    /// <summary>
    /// When false, UpdateStateChange stops the player in IdleLookingAround whenever right/D is
    /// released, and Start begins in Idle instead of the start animation.
    /// </summary>
    public bool m_alwaysMoving = true;
    public bool m_alwaysFaceRight = true;
	// Audio clips that are going to potentially assigned per animation
    public List<AudioClip> m_jumpAudioClips = new List<AudioClip>();
    public List<AudioClip> m_rollAudioClips = new List<AudioClip>();
    public List<AudioClip> m_footStepsAudioClips = new List<AudioClip>();

    public AudioSource m_breathAudioSource = null;
    public AudioSource m_animationAudioSource = null;
    public AudioClip m_posCheckpointAudio;

    public delegate void OnDeath();
    /// <summary>
    /// Raised at the end of StartDeathState, after guards are reset and the action queue is
    /// cleared.
    /// </summary>
    public event OnDeath m_onDeathEvent;

    public delegate void OnMoving();
    /// <summary>
    /// Raised whenever StartState enters Jog, Run or Sprint.
    /// </summary>
    public event OnMoving m_onMovingEvent;

    public Texture m_characterTexture;
    public Renderer m_renderer;

    /// <summary>
    /// When assigned, StartState and Update toggle its jump and roll triggers on and off as those
    /// actions start and end.
    /// </summary>
    public Player_AnimEvent_Script m_player_anim_event_script;

    public void SetPlayerPosition( Vector3 newPosition )
    {
        transform.position = newPosition;
    }

    /// <summary>
    /// Switches the mode and starts PreRun, which ramps speed up to a run, or IdleLookingAround.
    /// Neither call has any effect while in Checkpoint, because StartState rejects both there.
    /// </summary>
    public void SetAlwaysMoving(bool alwaysMoving)
    {
        m_alwaysMoving = alwaysMoving;
        
        if(m_alwaysMoving)
        {
            StartState(State.PreRun);
        }
        else
        {
            StartState(State.IdleLookingAround);
        }
    }

	/// <summary>
	/// Floor for speed during Jog and the seed speed for PreRun. Run and the carriage states treat
	/// a speed equal to this as standing and replace it with m_runSpeed.
	/// </summary>
	public float m_minSpeed = 5.0f;
	public float m_maxSpeed	= 20.0f;

	/// <summary>
	/// These rates are added or subtracted once per Update call, not scaled by deltaTime, so they
	/// act per frame.
	/// </summary>
	public float m_increaseSpeedRate = 0.5f;
	public float m_decreaseSpeedRate = 0.5f;
	public float m_normaliseSpeedRate = 0.8f;

	/// <summary>
	/// Horizontal offset kept between the player's x and the camera's x.
	/// </summary>
	public float m_camera_from_player = 2.5f;

	// Private Vars

	private State m_currentState = State.Idle;
	/// <summary>
	/// Read only by the Run case, to skip the cross-fade when coming from PreRun, which already
	/// plays the run clip.
	/// </summary>
	private State m_previousState = State.Idle;

	/// <summary>
	/// Reused each frame as the displacement passed to CharacterController.Move.
	/// </summary>
	private Vector3 m_move = new Vector3();
	/// <summary>
	/// Set once when a jump starts and used as the y velocity for every frame the state stays Jump.
	/// </summary>
	private float m_jumpVelocity = 0.0f;

    /// <summary>
    /// Direction multiplier for x movement: 1 moves along +x, and Jog negates it when m_backwards
    /// is set.
    /// </summary>
    private float m_minMove = 1.0f;

	/// <summary>
	/// Name of the clip that StartState cross-fades to at its end.
	/// </summary>
	private string m_currentAnim = string.Empty;

	private float m_currentSpeed;


	private Animation m_animation;
	private CharacterController m_controller;

	/// <summary>
	/// Unique saved positions. m_currentCheckPoint indexes the most recently added one.
	/// </summary>
	private List<Vector3> m_checkPoints = new List<Vector3>();
	/// <summary>
	/// Pending Jump or Roll actions, each present at most once and consumed from the front.
	/// </summary>
	private List<State> m_stateQueue = new List<State>();

    /// <summary>
    /// Horizontal input used on Android in place of the "Horizontal" axis. It is written from
    /// outside through AndroidX.
    /// </summary>
    private float m_androidX = 0;

    private int m_currentCheckPoint = 0;

    /// <summary>
    /// Plays a sound matching m_currentState on the animation source: footsteps for Jog, Run and
    /// Sprint, the roll or jump lists, or the single PosCheckpoint clip. Any other state plays
    /// nothing.
    /// </summary>
    public void StartAudioForCurrentAction()
    {
        if(m_animationAudioSource == null)
        {
            return;
        }
        List<AudioClip> clips = null;

        switch(m_currentState)
        {
            case State.Jog:
            case State.Run:
            case State.Sprint:
                clips = m_footStepsAudioClips;
                break;
            case State.Roll:
                clips = m_rollAudioClips;
                break;
            case State.Jump:
                clips = m_jumpAudioClips;
                break;
            case State.PosCheckpoint:
                if(m_posCheckpointAudio == null)
                {
                    return;
                }
                m_animationAudioSource.PlayOneShot(m_posCheckpointAudio);
                return;
           default:
                return;
        }

        // An empty list plays nothing. Random.Range with ints excludes the upper bound, so 3 clips
        // yield an index of 0, 1 or 2.
        if(clips.Count > 0)
        {
            int index = Random.Range(0, clips.Count);
            m_animationAudioSource.PlayOneShot(clips[index]);
        }
    }
    public float AndroidX
    {
        get
        {
            return m_androidX;
        }
        set
        {
            m_androidX = value;
        }
    }

    public float CurrentSpeed
    {
        get
        {
            return m_currentSpeed;
        }
    }

    /// <summary>
    /// Teleports to the current checkpoint, or to the origin if none has been saved (see
    /// GetCurrentCheckPoint).
    /// </summary>
    public void MoveToLastCheckpoint()
    {
        transform.position = GetCurrentCheckPoint();
    }

    /// <summary>
    /// A location that Contains already finds is rejected with a warning, and the current index
    /// stays unchanged.
    /// </summary>
    public void SaveCheckPoint(Vector3 location)
    {
        if(m_checkPoints.Contains(location))
        {
            print("Warning: Player_Controller_Script::SaveCheckPoint failed to set checkpoint. Location already stored");
            return;
        }

        m_checkPoints.Add(location);
        // The newest point becomes current, so a third save sets the index to 2.
        m_currentCheckPoint = m_checkPoints.Count - 1;
    }

    /// <summary>
    /// Missing components are only logged, and execution continues. Later uses of m_animation or
    /// m_controller depend on them being present.
    /// </summary>
    void Start()
    {
        if(m_characterTexture != null && m_renderer != null)
        {
            m_renderer.material.mainTexture = m_characterTexture;
        }
        // Get a reference to the animation controller for this character
		m_animation = GetComponent<Animation>();
		if ( m_animation == null)
		{
			Debug.LogError("[Player_Controller] The character you would like to control doesn't have animations.");
		}

		// Get a reference to the controller for this character
		m_controller = GetComponent<CharacterController>();
		if (m_controller == null)
		{
			Debug.LogError("[Player_Controller] Missing character controller component.");
		}

        if(m_startAnimation == null)
        {
            Debug.LogError("[Player_Controller] is missing Start Aniation reference.");
        }

        if(m_alwaysMoving)
        {
            if(m_startAnimation == null)
            {
                StartState(State.Run);
            }
            else
            {
                StartState(State.StartAnimation);
            }
        }
        else
        {
            // m_currentState starts as Idle, so this returns at StartState's same-state check
            // without cross-fading.
            StartState(State.Idle);
        }

        // Only objects tagged Guard that are found at this moment are recorded. ResetGuards works
        // on this list.
        m_guards = new List<GameObject> (GameObject.FindGameObjectsWithTag("Guard"));
    }

    /// <summary>
    /// Switches to Jog directly, bypassing StartState: no previous state, breathing sound or moving
    /// event. It acts only when grounded and not jumping. The negated speed lasts only until the
    /// Jog case in Update subtracts the decrease rate and clamps, e.g. -3 - 0.5 = -3.5, which is
    /// below the minimum of 5, so the speed becomes 5.
    /// </summary>
    public void Jog()
    {
        if (m_controller.isGrounded && m_currentState != State.Jump)
		{
			m_currentSpeed = -m_joggingSpeed;
            m_currentState = State.Jog;
			
			m_currentAnim = m_joggingAnimation.name;
			if (!m_animation.IsPlaying(m_currentAnim)) 
			{
				m_animation.CrossFade(m_currentAnim);
			}
		}
    }

    /// <summary>
    /// Same direct switch as Jog, setting speed to m_sprintSpeed. The Sprint case in Update then
    /// keeps adding m_increaseSpeedRate.
    /// </summary>
    public void Sprint()
    {
        if (m_controller.isGrounded && m_currentState != State.Jump)
        {
            m_currentSpeed = m_sprintSpeed;
            m_currentState = State.Sprint;
            
            m_currentAnim = m_sprintAnimation.name;
            if (!m_animation.IsPlaying(m_currentAnim))
            {
                m_animation.CrossFade(m_currentAnim);
            }
        }
    }

    public delegate void OnCheckpointStart();
    public event OnCheckpointStart m_onCheckpointEvent;

    /// <summary>
    /// Only raises m_onCheckpointEvent, and only if something has subscribed.
    /// </summary>
    public void StartCheckpointCommand()
    {
        if(m_onCheckpointEvent != null)
        {
            m_onCheckpointEvent();
        }
    }

    public State CurrentState
    {
        get
        {
            return m_currentState;
        }
    }

    /// <summary>
    /// Puts every recorded guard back into its "guardIdle" clip and resets its bullet when it has
    /// the event script. A guard without an Animation component is reported and skipped.
    /// </summary>
    public void ResetGuards()
    {
        foreach(GameObject guard in m_guards)
        {
            if(guard.animation == null)
            {
                print("ERROR: Respawn_Script::ResetGuards invalid animation component - " + guard.name);
                continue;
            }
            guard.animation.Play( "guardIdle" );

            Guard_AnimEvent_Script script = guard.GetComponent<Guard_AnimEvent_Script>();
            if(script != null)
            {
                script.ResetBullet();
            }
        }
    }

	/// <summary>
	/// Setting Death first makes Update return immediately from the next frame on. Clearing the
	/// queue keeps a buffered jump or roll from resuming after respawn. This method does not move
	/// the player; the Death case in StartState teleports afterwards.
	/// </summary>
	public void StartDeathState()
	{
        m_currentState = State.Death;
        ResetGuards();
        
        m_currentAnim = m_idleAnimation.name;
		m_animation.CrossFade(m_currentAnim);
		m_currentSpeed = 0f;
        UpdateBreathSound(false);
        m_stateQueue.Clear();

        if(m_onDeathEvent != null)
        {
            m_onDeathEvent();
        }
	}

	public void StartState(State newState)
	{
		// Re-requesting the current state does nothing, so clips and speeds are not restarted.
		if(newState == m_currentState) // halt any new state changes is same as previous state.
		{
			return;
		}

        // While in Checkpoint, every other request is dropped until PosCheckpoint or Idle is asked
        // for.
        if(m_currentState == State.Checkpoint && 
            newState != State.PosCheckpoint && 
            newState != State.Idle)
        {
            return;
        }

        m_previousState = m_currentState;
		m_currentState = newState;


        // Any state other than Jump or Roll re-enables that action's triggers. The Jump and Roll
        // cases below disable their own.
        if(m_player_anim_event_script != null)
        {
            if(m_currentState != State.Jump)
            {
                m_player_anim_event_script.OnJumpEnableTriggers();
            }

            if(m_currentState != State.Roll)
            {
                m_player_anim_event_script.OnRollEnableTriggers();
            }
        }

        switch (m_currentState)
		{
		// Returns before the final cross-fade because StartDeathState has already cross-faded to
		// idle.
		case State.Death:
            StartDeathState();
            transform.position = GetCurrentCheckPoint();
            return;
		case State.Idle:
			m_currentAnim = m_idleAnimation.name;
			m_currentSpeed = 0f;
            UpdateBreathSound(false);
			break;
        case State.IdleLookingAround:
            if(m_idleLookAroundAnimation != null)
            {
                m_currentAnim = m_idleLookAroundAnimation.name;
            }
            else
            {
                m_currentAnim = m_idleAnimation.name;
            }
            m_currentSpeed = 0f;
            UpdateBreathSound(false);
            break;
		case State.Jog:
			m_currentAnim = m_joggingAnimation.name;
            UpdateBreathSound(true);
            if(m_onMovingEvent != null)
            {
                m_onMovingEvent();
            }
			break;
		case State.Run:
            if(m_onMovingEvent != null)
            {
                m_onMovingEvent();
            }
            // A speed of 0 or exactly m_minSpeed, the PreRun seed, counts as standing and jumps to
            // run speed. Any other speed is kept and eased toward m_runSpeed by Update.
            if(m_currentSpeed == 0.0f || m_currentSpeed == m_minSpeed)
            {
                m_currentSpeed = m_runSpeed;
            }
			m_currentAnim = m_runAnimation.name;
            UpdateBreathSound(true);
            // Coming from PreRun, the run clip is already playing, so the cross-fade is skipped.
            if(m_previousState == State.PreRun)
            {
                return;
            }
			break;
		case State.Sprint:
			m_currentAnim = m_sprintAnimation.name;
            UpdateBreathSound(true);
            if (m_onMovingEvent != null)
            {
                m_onMovingEvent();
            }
			break;
		case State.Jump:
            if(m_player_anim_event_script != null)
            {
                m_player_anim_event_script.OnJumpDisableTriggers();
            }
			// The result depends on the frame time at the moment of the jump; see m_jumpHeight for
			// a worked value.
			m_jumpVelocity = m_gravity * Time.deltaTime * m_jumpHeight;
			m_currentAnim = m_jumpAnimation.name;
            UpdateBreathSound(false);

            
			break;
		case State.Roll:
            if(m_player_anim_event_script != null)
            {
                m_player_anim_event_script.OnRollDisableTriggers();
            }
			m_currentAnim = m_rollAnimation.name;
            UpdateBreathSound(false);

			break;
		case State.StartAnimation:
			if (m_startAnimation == null)
			{
				// m_currentState has already been set to the new state when this throws.
				throw new MissingReferenceException("Player_Controller_Script is missing start animation clip.");
			}
			m_currentAnim = m_startAnimation.name;
			m_currentSpeed = 0f;
            UpdateBreathSound(false);
			break;
		case State.PosCheckpoint:
			if (m_posCheckpointAnimation == null)
			{
				throw new MissingReferenceException("Player_Controller_Script is missing pos checkpoint animation clip.");
			}

			// Entering the post-checkpoint animation discards any queued jump or roll.
			m_stateQueue.Clear();
			m_currentAnim = m_posCheckpointAnimation.name;
			m_currentSpeed = 0f;
            UpdateBreathSound(false);

			break;
           
		case State.PreRun:
			// Seeds speed with m_minSpeed; the PreRun case in Update then adds 1 per frame until
			// it reaches m_runSpeed.
			if(m_currentSpeed == 0) // stopped
			{
				m_currentSpeed = m_minSpeed; // make sure it has some momentum for the roll.
			}
			m_currentAnim = m_runAnimation.name;
            UpdateBreathSound(false);
			break;
        case State.EnterCarriage:
            if(m_currentSpeed == 0.0f || m_currentSpeed == m_minSpeed)
            {
                m_currentSpeed = m_runSpeed;
            }
            m_currentAnim = m_enterCarriageAnimation.name;
            break;
        case State.LeaveCarriage:
            if (m_currentSpeed == 0.0f || m_currentSpeed == m_minSpeed)
            {
                m_currentSpeed = m_runSpeed;
            }
            m_currentAnim = m_leaveCarriageAnimation.name;
            break;
        case State.Checkpoint:
            if (m_checkpointAnimation == null)
            {
                throw new MissingReferenceException("Player_Controller_Script is missing checkpoint animation clip.");
            }

            m_stateQueue.Clear();
            m_currentSpeed = 0f;
            m_currentAnim = m_checkpointAnimation.name;

            UpdateBreathSound(false);
            break;
		// Walk, IntroCutscene and EndCutscene land here. They record the state and stop breathing,
		// but change no clip or speed.
		default:
            UpdateBreathSound(false);
			return;
		}

		m_animation.CrossFade(m_currentAnim);
	}

    /// <summary>
    /// Play is called only when the source is not already playing, so a running loop is not
    /// restarted. Stop is unconditional.
    /// </summary>
    private void UpdateBreathSound(bool start)
    {
        if(m_breathAudioSource == null)
        {
            return;
        }

        if(start)
        {
            if(m_breathAudioSource.isPlaying == false)
            {
                m_breathAudioSource.Play();
            }
        }
        else
        {
            m_breathAudioSource.Stop();
        }

    }

    public void ResetPositionToSavedCheckpoint()
    {
        SetPlayerPosition( GetCurrentCheckPoint() );
    }

    /// <summary>
    /// Returns the origin when nothing has been saved, and the last entry if the index is past the
    /// end.
    /// </summary>
    private Vector3 GetCurrentCheckPoint()
    {
        if(m_checkPoints.Count == 0)
        {
            return new Vector3();
        }

        if(m_currentCheckPoint >= m_checkPoints.Count)
        {
            return m_checkPoints[ m_checkPoints.Count - 1];
        }

        return m_checkPoints[ m_currentCheckPoint ];
    }

    /// <summary>
    /// GetKeyDown is true only on the frame of the press, so holding the key does not repeat jumps.
    /// </summary>
    private bool ShouldJump()
    {
        return Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W);
    }

    private bool ShouldRoll()
    {
        return Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S);
    }

    /// <summary>
    /// Jog also responds to a negative horizontal axis, which is how Android input through AndroidX
    /// triggers it.
    /// </summary>
    private bool ShouldJog()
    {
        return Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || GetHorizontalInput() < 0;
    }

    private bool ShouldSprint()
    {
        return Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
    }

    /// <summary>
    /// With no directional input at all the player runs.
    /// </summary>
    private bool ShouldRun()
    {
        return (ShouldJog() == false && ShouldSprint() == false);
    }

    /// <summary>
    /// Jump is checked first, so pressing both keys in one frame jumps.
    /// </summary>
    private bool ShouldChangeToJumpOrRoll()
    {
        if(m_currentState != State.Jump && ShouldJump())
        {
            StartState(State.Jump);
            return true;
        }
        if(m_currentState != State.Roll && ShouldRoll())
        {
            StartState(State.Roll);
            return true;
        }

        return false;
    }

	/// <summary>
	/// Priority is jump/roll, then jog, run, sprint. At most one transition happens per call.
	/// </summary>
	private bool ShouldChangeState()
	{
        if(ShouldChangeToJumpOrRoll())
        {
            return true;
        }
        if(m_currentState != State.Jog && ShouldJog())
        {
            StartState(State.Jog);
            return true;
        }

        if(m_currentState != State.Run && ShouldRun())
        {
            StartState(State.Run);
            return true;
        }

        if(m_currentState != State.Sprint && ShouldSprint())
        {
            StartState(State.Sprint);
            return true;
        }

		return false;
	}

    private List<GameObject> m_guards;
    /// <summary>
    /// Toggled only in DEBUG_MODE with Q and E. It reverses the x direction while jogging.
    /// </summary>
    private bool m_backwards = false;

    private bool DEBUG_MODE = false;

	void Update()
	{
        // A dead player gets no input, gravity or camera follow until something calls StartState
        // with another state.
        if(m_currentState == State.Death)
        {
            return;
        }
		// Runs before the per-state logic. Its result stops the Jump case from ending a jump on
		// the same frame a transition was made.
		bool stateChanged = UpdateStateChange();

        // States that don't set moveX, such as Sprint, use this forward default.
        float moveX = m_minMove;
        // z keeps the controller's current z velocity, used below as the z displacement.
        float moveZ = m_controller.velocity.z;

        if (DEBUG_MODE)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                m_backwards = true;
            }
            else if (Input.GetKeyDown(KeyCode.E))
            {
                m_backwards = false;
            }
        }
        switch (m_currentState)
		{
		case State.Death:
			return;
		// Idle skips movement entirely. States with no case, such as IdleLookingAround, fall
		// through to gravity and camera follow, and with speed 0 their x move is 0.
		case State.Idle:
			return;
		case State.Jog:
            moveX = m_backwards ? -m_minMove : m_minMove;
			ShouldChangeState();
			m_currentSpeed -= m_decreaseSpeedRate;
			if (m_currentSpeed < m_minSpeed)
			{
				m_currentSpeed = m_minSpeed;
			}
			break;
        case State.EnterCarriage:
            moveX = m_minMove;
            // The carriage states last until their clip stops, then hand over to Run or Idle.
            if (m_animation.IsPlaying(m_currentAnim) == false)
            {
                StartState(State.Run);
                return;
            }
            break;
        case State.LeaveCarriage:
            moveX = m_minMove;
            if (m_animation.IsPlaying(m_currentAnim) == false)
            {
                StartState(State.Idle);
                return;
            }
            break;
        case State.Run:
            moveX = m_minMove;
			// A transition made here returns, so this frame applies no movement.
			if (ShouldChangeState())
			{
				return;
			}
			// Eases speed toward m_runSpeed without overshoot: 8 with rate 0.8 goes to 7.2, 6.4,
			// 5.6, then 4.8, which is clamped to 5.
			if (m_currentSpeed > m_runSpeed)
			{
				m_currentSpeed -= m_normaliseSpeedRate;
				if(m_currentSpeed < m_runSpeed)
				{
					m_currentSpeed = m_runSpeed;
				}
			}
			else if (m_currentSpeed < m_runSpeed)
			{
				m_currentSpeed += m_normaliseSpeedRate;
				if (m_currentSpeed > m_runSpeed)
				{
					m_currentSpeed = m_runSpeed;
				}
			}
				
			break;
		case State.Sprint:
			ShouldChangeState();
			// Accelerates by a fixed amount per frame up to m_maxSpeed: from 5 at 0.5 per frame it
			// takes 30 frames to reach 20.
			m_currentSpeed += m_increaseSpeedRate;
			if (m_currentSpeed > m_maxSpeed)
			{
				m_currentSpeed = m_maxSpeed;
			}
			break;
		case State.Jump:
            moveX = m_minMove;
			// While the jump clip plays, a queued roll cuts the jump short. Setting Idle first
			// keeps StartState's same-state check and Checkpoint lock from blocking the queued
			// state, and makes Idle the recorded previous state.
			if ( m_animation.IsPlaying(m_jumpAnimation.name) )
			{
				if (m_stateQueue.Count > 0)
				{
                    if (m_player_anim_event_script != null)
                    {
                        m_player_anim_event_script.OnJumpEnableTriggers();
                    }
                    m_currentState = State.Idle;
					StartState(m_stateQueue[0]);
					m_stateQueue.RemoveAt(0);
					return;
				}
                moveX *= m_airDampOnJump;
                moveZ *= m_airDampOnJump;
			}
			else if(stateChanged == false)
			{
				if (m_stateQueue.Count > 0)
				{
                    m_currentState = State.Idle;

					StartState(m_stateQueue[0]);
					m_stateQueue.RemoveAt(0);
				}
				else
				{
					StartState(State.Run);
				}
				return;
			}
			break;
		case State.Roll:
            moveX = m_minMove;
			// A fresh jump press can start a jump during the roll. When the roll clip has ended
			// and something is queued, the first queued action starts.
			ShouldChangeToJumpOrRoll();
			if (m_animation.IsPlaying(m_rollAnimation.name) == false && stateChanged == false && m_stateQueue.Count > 0)
			{
                if (m_player_anim_event_script != null)
                {
                    m_player_anim_event_script.OnRollEnableTriggers();
                }
                m_currentState = State.Idle;

				StartState(m_stateQueue[0]);
				m_stateQueue.RemoveAt(0);
				return;
			}
		break;
		case State.PreRun:
			// Counts up by 1 per frame: starting from 2 with run speed 5 gives 3, 4, 5, and Run
			// starts on the following frame.
			if(m_currentSpeed == m_runSpeed)
			{
				StartState(State.Run);
			}
			else
			{
				m_currentSpeed += 1;
                if (m_currentSpeed > m_runSpeed)
                {
                    m_currentSpeed = m_runSpeed;
                }
			}
			break;
		}

		// Time it takes to fall to the ground down.
        float newYVelocity = m_controller.velocity.y - m_gravity * Time.deltaTime;

        
		// While jumping the speed stays the same.
        if (m_currentState == State.Jump)
        {
            newYVelocity = m_jumpVelocity;
        }

        // Per-frame displacement: speed 5 at deltaTime 0.02 moves 0.1 units along x.
        m_move.x = moveX * m_currentSpeed * Time.deltaTime;
        m_move.y = newYVelocity * Time.deltaTime;
		m_move.z = moveZ;

        // Force the velocity to a certain bounds of move otherwise we can shoot the player into the skybox as the vertical
        // velocity is applied for several frames, causing the player control to be lost and sending it to orbit in our skybox
        if(m_move.y > 0.120f)
        {
            // 0.12 per frame is about 7.2 units per second of rise at 60 frames per second.
            m_move.y = 0.120f;
        }
        // Set the velocity based on the container
        m_controller.Move( m_move );

        // Move the game camera along x with the player in x at the designated distance.
        Vector3 pos = m_mainCamera.transform.position;
        // Only the camera's x follows the player; its y and z stay where they are.
        m_mainCamera.transform.position = new Vector3(transform.position.x + m_camera_from_player, pos.y, pos.z);
    }

    /// <summary>
    /// From a moving state, jump or roll starts immediately. During a jump a roll press is queued,
    /// and during a roll a jump press is queued, each only once. Returns true when a transition was
    /// started here.
    /// </summary>
    private bool UpdateStateChange()
	{
		bool jump = ShouldJump();
		bool roll = ShouldRoll();

		switch (m_currentState)
		{
		case State.Jog:
		case State.Run:
		case State.Sprint:
			if (jump)
			{
				StartState(State.Jump);
				return true;
			}
			if (roll)
			{
				StartState(State.Roll);
				return true;
			}
			break;
		case State.Jump:
			if (roll && m_stateQueue.Contains(State.Roll) == false)
			{
				m_stateQueue.Add(State.Roll);
			}
			break;
		case State.Roll:
			if (jump && m_stateQueue.Contains(State.Jump) == false)
			{
				m_stateQueue.Add(State.Jump);
			}
			break;
		default:
			break;
		}

        // In non-always-moving mode, releasing right/D stops a moving player. From
        // IdleLookingAround, right/D starts a run, and a jump or roll starts with speed 10 because
        // StartState does not set speed for those states.
        if(m_alwaysMoving == false)
        {
            switch (m_currentState)
            {
                case State.Jog:
                case State.Run:
                case State.Sprint:
                    if (jump)
                    {
                        StartState(State.Jump);
                        return true;
                    }
                    if (roll)
                    {
                        StartState(State.Roll);
                        return true;
                    }
                    if (Input.GetKey(KeyCode.RightArrow) == false && Input.GetKey(KeyCode.D) == false)
                    {
                        StartState(State.IdleLookingAround);
                        return true;
                    }
                    break;
                case State.IdleLookingAround:

                    if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    {
                        StartState(State.Run);
                        return true;
                    }
                    if (jump)
                    {
                        StartState(State.Jump);
                        m_currentSpeed = 10f;
                        return true;
                    }
                    if (roll)
                    {
                        StartState(State.Roll);
                        m_currentSpeed = 10f;
                        return true;
                    }
                    break;
            }
        }
		return false;
	}

	/// <summary>
	/// On Android, returns the externally set AndroidX. Elsewhere it reads the "Horizontal" input
	/// axis, which lies in -1..1.
	/// </summary>
	private float GetHorizontalInput()
	{
		RuntimePlatform currentPlatform = Application.platform;
		if (currentPlatform == RuntimePlatform.Android)
		{
			return AndroidX;
		}
		return Input.GetAxis("Horizontal");
	}
}
