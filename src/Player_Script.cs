/*
 * Drives a side-scrolling character through a required CharacterController: each frame Update
 * turns the horizontal input axis into an x speed, and Move applies it together with gravity and
 * jumping. With no input the character keeps moving at jogging speed; pushing forward scales by
 * run speed and pushing back by walk speed. Move also keeps m_currentState in step with the
 * motion, while the arrow-key and A/D helpers flip transform.forward between +x and -x and record
 * the facing.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]

public class Player_Script : MonoBehaviour
{

	public AnimationClip m_idleAnimation;

	public AnimationClip m_walkAnimation;

	public AnimationClip m_runAnimation;

	public AnimationClip m_jumpLandAnimation;

	public AnimationClip m_jumpAnimation;

	public AnimationClip	m_jumpStart;

	public float m_walkSpeed = 2.0f;

	public float m_joggingSpeed = 3.0f;

	public float	m_runSpeed = 5.0f;

	public float	m_jumpSpeed = 2.0f;

	public float	m_jumpHeight = 3.0f;

	public enum PlayerFacing
	{
		Left = 0,
		Right
	};

	public enum PlayerState
	{
		Idle = 0,
		Walking,
		Trotting,
		Running,
		StartJump,
		Jumping,
		JumpLanding
	};

	public bool m_alwaysMoving = true;

	public bool m_alwaysFaceRight = true;

	private PlayerFacing m_facing = PlayerFacing.Right;

	private PlayerState m_currentState;

	private Animation m_animation;

	private CharacterController	m_controller;

	/// <summary>
	/// Caches both components, logging an error for each one that is missing, then crossfades into
	/// the run clip and marks the state as Running.
	/// </summary>
	void Start ()
	{
		m_animation = GetComponent<Animation>();

		if( m_animation == null )
		{
			Debug.LogError("The character you would like to control doesn't have animations.");
		}

		m_controller = GetComponent<CharacterController>();

		if( m_controller == null )
		{
			Debug.LogError("Missing character controller component.");
		}

		//automatcally start running
		animation.CrossFade( m_runAnimation.name );
		m_currentState = PlayerState.Running;
	}

	/// <summary>
	/// Facing flips only on the frame a key goes down, so holding a key turns once; while Walking
	/// or Jumping the key is ignored.
	/// </summary>
	void UpdateOrientation()
	{
		//ignore if playging jump or walk
		if( m_currentState == PlayerState.Walking || m_currentState == PlayerState.Jumping )
		{
			return;
		}
		
		if( m_facing == PlayerFacing.Right )
		{
			bool left = Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A);

			//change facing
			if( left && m_facing != PlayerFacing.Left )
			{
				print("LEFT: ");

				m_facing = PlayerFacing.Left;

				transform.forward = new Vector3(-1.0f, 0, 0);
			}
		}
		else if( m_facing == PlayerFacing.Left )
		{
			bool right = Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D);

			//change facing
			if( right )
			{
				print(" RIGHT: ");

				//change facing
				m_facing = PlayerFacing.Right;
				
				transform.forward = new Vector3(1.0f, 0, 0);
			}
		}
	}

	/// <summary>
	/// While Walking, releasing either direction key switches to idle for that frame; otherwise a
	/// held key moves the controller at walk speed, and left wins when both are held.
	/// </summary>
	void UpdatePosition()
	{
		if( m_currentState == PlayerState.Walking )
		{
			bool leftReleased = Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A);

			bool rightReleased = Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D);

			if( leftReleased || rightReleased )
			{
				animation.Play( m_idleAnimation.name );

				m_currentState = PlayerState.Idle;

				return;
			}
		}

		bool leftHeld = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);

		bool rightHeld = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);

		if( !leftHeld && !rightHeld )
		{
			return;
		}

		float move = Time.deltaTime * m_walkSpeed;

		if( leftHeld )
		{
			move *= -1;
		}
		
		m_currentState = PlayerState.Walking;

		m_controller.Move( new Vector3(move, 0, 0) );
	}

	void Update()
	{
		// Example with defaults: axis 0.5 gives 0.5 * 5 = 2.5, axis -0.5 gives -0.5 * 2 = -1, and
		// anything within ±0.1 keeps the jogging speed of 3.
		float move = m_joggingSpeed;
		if (Input.GetAxis("Horizontal") > 0.1f)
		{
			move = Input.GetAxis("Horizontal") * m_runSpeed;
		}
		else if (Input.GetAxis("Horizontal") < -0.1f)
		{
			move = Input.GetAxis("Horizontal") * m_walkSpeed;
		}
	
		Move(move);
	}
	
	/// <summary>
	/// Acts only while Idle with m_alwaysFaceRight off; any axis value at or below 0.1, including
	/// zero, turns the character left.
	/// </summary>
	void UpdateFacing()
	{
		//block
		if( m_alwaysFaceRight || m_currentState != PlayerState.Idle )
		{
			return;
		}

		if (Input.GetAxis("Horizontal") > 0.1f)
		{
			m_facing = PlayerFacing.Right;
			transform.forward = new Vector3(1.0f, 0, 0);
		}
		else 
		{
			m_facing = PlayerFacing.Left;
			transform.forward = new Vector3(-1.0f, 0, 0);
		}
	}
	
	
	void Move (float xMove)
	{
		if (xMove > 0.1f || xMove < -0.1f)
		{
			// if moving, we are walking
			if (m_currentState != PlayerState.Walking)
			{
				m_currentState = PlayerState.Walking;
			}
		}
		else if( m_currentState != PlayerState.Idle )
		{
			m_currentState = PlayerState.Idle;
		}
		
		Vector3	velocity = new Vector3(xMove, 0, 0);
		// Gravity of 10 per second squared is subtracted from the controller's last vertical
		// velocity, so fall speed builds across frames.
		velocity.y = m_controller.velocity.y - 10.0f * Time.deltaTime;
		
		if( Input.GetKey(KeyCode.UpArrow) &&  m_controller.isGrounded )
		{
			// Example: height 3 and jump speed 2 give 3*10*2 = 60 upward per second, scaled by the
			// frame time once below.
			velocity.y = m_jumpHeight*10.0f * m_jumpSpeed;

			if (m_currentState != PlayerState.StartJump)
			{
				m_currentState = PlayerState.StartJump;
			}
		}
		
		//reduce horizontal movement while in the air
		if (!m_controller.isGrounded)
		{
			// A jump needs isGrounded, so the jump frame keeps full horizontal speed; later
			// airborne frames move at 80%.
			float inAirXMovementMultiplier = 0.8f;
			velocity.x *= inAirXMovementMultiplier;
			velocity.z *= inAirXMovementMultiplier;
		}
		
		m_controller.Move(velocity * Time.deltaTime);
	}
}
