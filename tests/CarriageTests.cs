/*
 * Tests of the carriage sequence, on a fresh scene per test. The runner hits the enter trigger at
 * x = 2 and control passes from the main camera to the effect camera, then to the minigame camera.
 * Winning the minigame goes on to the carriage camera, while losing sends the runner back to the
 * checkpoint saved at x = 0. The constructor wires the shared parts: the cameras, the station
 * objects to hide, and the ambience and chompers audio. Each test adds only its exit, leave or
 * carriage checkpoint trigger.
 */
using UnityEngine;
using Xunit;
using State = Player_Controller_Script.State;

public class CarriageTests
{
	readonly Player_Controller_Script m_player;
	readonly MiniGame_Script m_game;
	readonly Enter_Carriage_Script m_enter;
	readonly GameObject m_outside;
	readonly AudioSource m_ambience, m_chompers;

	/// <summary>
	/// The effect clip lasts half a second and names PlayAnimation with idle for its event, and a
	/// looping one-second idle follows it.
	/// </summary>
	static Animation Effect( string clip )
	{
		Animation effect = Scene.Add<AnimEvent_Script>( "Effect" ).animation;
		Scene.Clip( effect, clip, 0.5f, false, "PlayAnimation", "idle" );
		Scene.Clip( effect, "idle", 1f, true );
		return effect;
	}

	// The runner meets the carriage at x = 2; inside, it stands at x = 20 in free-moving mode.
	public CarriageTests()
	{
		Scene.New();
		m_player = Scene.Player();
		m_game = Scene.MiniGame( m_player, Scene.ScoreManager() );
		m_enter = Scene.Trigger<Enter_Carriage_Script>( "Enter", 2f );
		m_enter.m_playerScript = m_player;
		m_enter.m_effectObject = Effect( "enterCarriage" );
		m_enter.m_effectCamera = Scene.Add<Camera>( "Effect Camera" );
		m_enter.m_mainCamera = m_player.m_mainCamera;
		m_enter.m_carriageCamera = Scene.Add<Camera>( "Carriage Camera" );
		// Both extra cameras start off, so the tests can wait for each one to switch on.
		m_enter.m_effectCamera.enabled = m_enter.m_carriageCamera.enabled = false;
		m_enter.m_checkpointScript = Scene.Add<BoxCollider>( "Carriage Checkpoint" ).gameObject.AddComponent<CheckPoint_Script>();
		m_enter.m_checkpointScript.m_playerScript = m_player;
		m_enter.m_checkpointScript.m_miniGameScript = m_game;
		m_enter.m_checkpointScript.m_miniGameCombinations = 3;
		m_outside = Scene.Add<Renderer>( "Station" ).gameObject;
		// The lamp is a child of the station, so the checks through GetComponentsInChildren also
		// cover renderers that are not on the hidden object itself.
		Scene.Add<Renderer>( "Station Lamp" ).transform.parent = m_outside.transform;
		m_enter.m_objectsToHide.Add( m_outside );
		m_enter.m_audioSources.Add( m_ambience = Scene.Add<AudioSource>( "Ambience" ) );
		m_enter.m_chompersAudio.Add( m_chompers = Scene.Add<AudioSource>( "Chompers" ) );
		// The chompers start silent and are expected at full volume once the runner rides in the
		// carriage.
		m_chompers.volume = 0f;
		m_enter.m_carriagePlayerPosition = new Vector3( 20f, 0f, 0f );
		// Saved at the origin, which is where a lost minigame is expected to put the runner.
		m_player.SaveCheckPoint( Vector3.zero );
	}

	/// <summary>
	/// Waits for each camera handoff in turn: on the effect camera the runner is idle and the main
	/// and carriage views are off, then the minigame camera takes over from both.
	/// </summary>
	void EnterAndStartTheMinigame()
	{
		Scene.RunUntil( () => m_enter.m_effectCamera.enabled );
		Assert.Equal( State.Idle, m_player.CurrentState );
		Assert.False( m_player.m_mainCamera.enabled || m_enter.m_carriageCamera.enabled );
		Scene.RunUntil( () => m_game.m_miniGameCamera.enabled );
		Assert.False( m_enter.m_effectCamera.enabled || m_player.m_mainCamera.enabled );
	}

	[Fact]
	public void WinningTheMinigameRidesInTheCarriageAndTheExitReturnsTheRunner()
	{
		// The exit sits 2 units right of the spot where the runner stands inside the carriage, so
		// walking right reaches it.
		Exit_Carriage_Script exit = Scene.Trigger<Exit_Carriage_Script>( "Exit", 22f );
		exit.m_playerScript = m_player;
		exit.m_effectObject = Effect( "exitCarriage" );
		exit.m_effectCamera = m_enter.m_effectCamera;
		exit.m_mainCamera = m_player.m_mainCamera;
		exit.m_carriageCamera = m_enter.m_carriageCamera;
		exit.m_objectsToShow.Add( m_outside );
		exit.m_chompersAudio.Add( m_chompers );
		exit.m_newPlayerPosition = new Vector3( 40f, 0f, 0f );
		EnterAndStartTheMinigame();

		Scene.TypeCombination( m_game );
		// Just over one second after the right combination, the carriage view is expected to be
		// up.
		Scene.Run( 1.1f );
		Assert.True( m_enter.m_carriageCamera.enabled );
		Assert.False( m_player.m_mainCamera.enabled );
		Assert.Empty( System.Array.FindAll( m_outside.GetComponentsInChildren<Renderer>(), r => r.enabled ) );
		// Ambience is silenced and the chompers go to full while the runner is inside.
		Assert.Equal( new[] { 0f, 1f }, new[] { m_ambience.volume, m_chompers.volume } );
		Assert.Equal( 20f, m_player.transform.position.x );
		Assert.Equal( State.IdleLookingAround, m_player.CurrentState );

		// D held gives the Horizontal axis a value of 1, moving the free-moving runner right until
		// the exit puts it at x = 40.
		Engine.Press( KeyCode.D );
		Scene.RunUntil( () => m_player.transform.position.x >= 40f );
		Engine.Release( KeyCode.D );
		Assert.True( m_enter.m_effectCamera.enabled && exit.m_effectObject.IsPlaying( "exitCarriage" ) );
		Assert.True( System.Array.TrueForAll( m_outside.GetComponentsInChildren<Renderer>(), r => r.enabled ) );
		Assert.Equal( 0f, m_chompers.volume );
		Scene.RunUntil( () => m_player.m_mainCamera.enabled );
		Assert.False( m_enter.m_carriageCamera.enabled || m_enter.m_effectCamera.enabled );
		// The runner is back in State.Run within 0.2 s after the main camera returns.
		Scene.Run( 0.2f );
		Assert.Equal( State.Run, m_player.CurrentState );
	}

	[Fact]
	public void LosingTheMinigameSendsTheRunnerBackToItsCheckpoint()
	{
		// Set below full so the later check shows that losing sets the ambience to 1 rather than
		// back to 0.5.
		m_ambience.volume = 0.5f;
		EnterAndStartTheMinigame();
		// No key is typed, so the minigame's time runs out.
		Scene.RunUntil( () => m_player.CurrentState == State.Death ); // out of time
		Assert.False( m_enter.m_carriageCamera.enabled );
		Assert.Equal( 0f, m_player.transform.position.x );
		Assert.Equal( 1f, m_ambience.volume );
	}

	[Fact]
	public void LeavingMovesTheRunnerIntoItsConfiguredStateAndWidensTheView()
	{
		Leave_Carriage_Script leave = Scene.Trigger<Leave_Carriage_Script>( "Leave", 2f );
		leave.m_playerState = State.IdleLookingAround;
		leave.m_playerScript = m_player;
		leave.m_newPosition = new Vector3( 30f, 0f, 0f );
		leave.m_mainCamera = m_player.m_mainCamera;
		leave.m_fieldOfView = 70f;
		// The enter trigger is moved out of the way, so the runner meets the leave trigger at x =
		// 2 first.
		m_enter.transform.position = new Vector3( 50f, 0f, 0f );

		Scene.RunUntil( () => m_player.CurrentState == State.IdleLookingAround );
		Assert.Equal( 30f, m_player.transform.position.x );
		Assert.Equal( 70f, m_player.m_mainCamera.fieldOfView );
	}

	[Fact]
	public void CarriageCheckpointSwapsToTheCarriageCameraOnSuccess()
	{
		CheckPoint_Carriage_Script checkpoint = Scene.Trigger<CheckPoint_Carriage_Script>( "Carriage Checkpoint", 1f );
		checkpoint.m_playerScript = m_player;
		checkpoint.m_miniGameScript = m_game;
		checkpoint.m_miniGameCombinations = 3;
		// The name is used as the script spells it; false here means no checkpoint animation is
		// set up for this trigger.
		checkpoint.m_triggerAnination = false;
		checkpoint.m_mainCamera = m_player.m_mainCamera;
		checkpoint.m_carriageCamera = m_enter.m_carriageCamera;
		// As in the leave test, the enter trigger is moved away, so only this checkpoint at x = 1
		// is reached.
		m_enter.transform.position = new Vector3( 50f, 0f, 0f );

		Scene.RunUntil( () => m_game.m_miniGameCamera.enabled );
		Scene.TypeCombination( m_game );
		Scene.Run( 1.1f );
		Assert.True( m_enter.m_carriageCamera.enabled );
		Assert.False( m_player.m_mainCamera.enabled );
	}
}
