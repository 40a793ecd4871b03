/*
 * Exercises the runner's states using held keys and timed frame runs. The start clip hands over to
 * Run. W or Up jumps, S or Down rolls, A jogs and Right sprints. A free-moving mode stands the
 * runner idle unless Right is held. Running builds a runner at y 1 with minimum speed 3 and steps
 * frames until it reaches Run, so each test begins mid-run on the ground. Hold keeps a key down
 * for a set number of frames and releases it without an extra frame.
 */
using UnityEngine;
using Xunit;
using State = Player_Controller_Script.State;

public class PlayerControllerTests
{
	static Player_Controller_Script Running()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		player.m_minSpeed = 3f;
		player.transform.position = new Vector3( 0f, 1f, 0f );
		Scene.Frame();
		Assert.Equal( State.StartAnimation, player.CurrentState );
		Scene.RunUntil( () => player.CurrentState == State.Run );
		return player;
	}

	static void Hold( KeyCode key, int frames )
	{
		Engine.Press( key );
		for( int frame = 0; frame < frames; frame++ )
			Scene.Frame();
		Engine.Release( key );
	}

	[Fact]
	public void RunnerStartsRunsJumpsRollsJogsSprintsAndTheCameraFollows()
	{
		Player_Controller_Script player = Running();
		Assert.Equal( 0f, player.transform.position.y ); // gravity brought it down during the start clip
		Assert.Equal( 5f, player.CurrentSpeed );
		player.m_animationAudioSource = Scene.Add<AudioSource>( "Steps" );
		player.m_footStepsAudioClips.Add( new AudioClip() );
		player.gameObject.SendMessage( "StartAudioForCurrentAction" );
		Assert.Same( player.m_footStepsAudioClips[ 0 ], player.m_animationAudioSource.lastOneShot );

		Hold( KeyCode.W, 1 );
		Assert.Equal( State.Jump, player.CurrentState );
		Scene.Run( 0.3f );
		Assert.Equal( 10 * 10f * 10f * Scene.Dt * Scene.Dt, player.transform.position.y, 3 ); // ten frames at the jump's speed, gravity x height x the first frame's time
		Scene.RunUntil( () => player.CurrentState == State.Run );
		Hold( KeyCode.DownArrow, 1 );
		Assert.Equal( State.Roll, player.CurrentState );
		Hold( KeyCode.UpArrow, 1 );
		Assert.Equal( State.Jump, player.CurrentState );
		Scene.RunUntil( () => player.CurrentState == State.Run );

		// Six frames of A give the jog at the minimum speed of 3. About 0.2 s after release the
		// runner is back in Run at 5.
		Hold( KeyCode.A, 6 );
		Assert.Equal( State.Jog, player.CurrentState );
		Assert.Equal( 3f, player.CurrentSpeed );
		Scene.Run( 0.2f );
		Assert.Equal( State.Run, player.CurrentState );
		Assert.Equal( 5f, player.CurrentSpeed );

		// Holding Right for 40 frames reaches the sprint cap of 20. The frame after release goes
		// back to Run, and the speed has dropped to 19.2 one frame later. Within a second it is
		// back at 5.
		Hold( KeyCode.RightArrow, 40 );
		Assert.Equal( State.Sprint, player.CurrentState );
		Assert.Equal( 20f, player.CurrentSpeed );
		Scene.Frame();
		Assert.Equal( State.Run, player.CurrentState );
		Scene.Frame();
		Assert.Equal( 19.2f, player.CurrentSpeed, 3 );
		Scene.Run( 1f );
		Assert.Equal( 5f, player.CurrentSpeed );
		// The camera trails at the runner's x plus 2.5.
		Assert.Equal( player.transform.position.x + 2.5f, player.m_mainCamera.transform.position.x );
	}

	[Fact]
	public void RollQueuedDuringAJumpCutsItShortAndStaysOnceItsClipEnds()
	{
		Player_Controller_Script player = Running();
		// The roll is pressed one frame into the jump. The test expects it to take over and still
		// be the state a second later.
		Hold( KeyCode.UpArrow, 1 );
		Hold( KeyCode.S, 1 );
		Assert.Equal( State.Roll, player.CurrentState );
		Scene.Run( 1f );
		Assert.Equal( State.Roll, player.CurrentState );
	}

	[Fact]
	public void FreeMovingModeRunsOnlyWhileRightIsHeldAndJumpsFromIdleWithMomentum()
	{
		Player_Controller_Script player = Running();
		// Turning always-moving off drops the runner to IdleLookingAround at once.
		player.SetAlwaysMoving( false );
		Assert.Equal( State.IdleLookingAround, player.CurrentState );
		Hold( KeyCode.D, 1 );
		Assert.Equal( State.Sprint, player.CurrentState ); // Run, then Right sprints
		Scene.Frame();
		Assert.Equal( State.IdleLookingAround, player.CurrentState );
		Assert.Equal( 0f, player.CurrentSpeed );
		// A jump from standing still is given speed 10.
		Hold( KeyCode.UpArrow, 1 );
		Assert.Equal( State.Jump, player.CurrentState );
		Assert.Equal( 10f, player.CurrentSpeed );
	}

	[Fact]
	public void CheckpointStateLetsOnlyPosCheckpointOrIdleFollow()
	{
		Player_Controller_Script player = Running();
		// Once in Checkpoint, both a jump key and a direct StartState(Run) are refused, while
		// PosCheckpoint is accepted.
		player.StartState( State.Checkpoint );
		Hold( KeyCode.UpArrow, 1 );
		player.StartState( State.Run );
		Assert.Equal( State.Checkpoint, player.CurrentState );
		player.StartState( State.PosCheckpoint );
		Assert.Equal( State.PosCheckpoint, player.CurrentState );
	}
}
