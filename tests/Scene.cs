/*
 * Shared builders and frame stepping for every test. New resets the engine and the Playtomic
 * recorder. It then uses a fresh score manager and game manager to call their restart methods, and
 * resets the engine once more. The builders add components to new objects, named and tagged as the
 * scripts expect, and place trigger boxes along the runner's x axis. Frame, Run, Tap and RunUntil
 * all advance by the fixed step Dt.
 */
using System;
using UnityEngine;

// The scripts keep static state, so tests run one at a time, each from a new scene.
[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

// Builds objects as a scene holds them and steps the stand-in engine's frames at 30 a second.
static class Scene
{
	/// <summary>
	/// The fixed frame time is 1/30 s, and tests derive expected distances from it. For example, 3
	/// units/s over one frame moves 0.1.
	/// </summary>
	public const float Dt = 1f / 30f;

	public static void New()
	{
		Engine.Reset();
		Playtomic.Reset();
		Add<Score_Manager_Script>( "Reset" ).RestartLevel();
		Add<Game_Manager_Script>( "Reset" ).Restart();
		Engine.Reset();
	}

	/// <summary>
	/// Each component gets its own new object. The tag defaults to Untagged; the runner is tagged
	/// Player and hazards take their name as tag.
	/// </summary>
	public static T Add<T>( string name, string tag = "Untagged" ) where T : Component
	{
		GameObject gameObject = new GameObject( name );
		gameObject.tag = tag;
		return gameObject.AddComponent<T>();
	}

	public static T At<T>( T component, float x, float y = 0f ) where T : Component
	{
		component.transform.position = new Vector3( x, y, 0f );
		return component;
	}

	// A trigger box at x on the runner's path.
	public static T Trigger<T>( string name, float x, string tag = "Untagged" ) where T : Component
	{
		// The box spans x ±0.1 and y 0.25 to 0.75 around its position.
		BoxCollider box = At( Add<BoxCollider>( name, tag ), x, 0.5f );
		box.isTrigger = true;
		box.size = new Vector3( 0.2f, 0.5f, 1f );
		return box.gameObject.AddComponent<T>();
	}

	// A clip whose last moment sends the event, where one is named.
	public static AnimationClip Clip( Animation animation, string name, float length, bool loop = false, string eventName = null, string parameter = null )
	{
		// Looping clips use WrapMode.Loop and the rest play once. An event, if named, fires at the
		// clip's full length with the optional string parameter.
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
		if( eventName != null )
			clip.AddEvent( new AnimationEvent { time = length, functionName = eventName, stringParameter = parameter } );
		animation.AddClip( clip, name );
		return clip;
	}

	public static void Run( float seconds )
	{
		// The 0.001 margin stops float drift from adding a frame. Run(0.3f) steps 9 frames, since
		// after 9 steps the sum is about 0.3 and no longer below 0.299.
		for( float time = 0f; time < seconds - 0.001f; time += Dt )
			Engine.Frame( Dt );
	}

	public static void Frame()
	{
		Engine.Frame( Dt );
	}

	public static void Click( Component item )
	{
		item.gameObject.SendMessage( "OnMouseUp" );
	}

	public static void Tap( KeyCode key )
	{
		// The key is down for one frame, then released for one frame, so the release is seen
		// before the next input.
		Engine.Press( key );
		Frame();
		Engine.Release( key );
		Frame();
	}

	public static void RunUntil( Func<bool> done )
	{
		// The condition is checked before every frame, so no frame runs if it already holds. After
		// about 900 frames (30 s at Dt) it throws instead of looping forever.
		for( int frame = 0; !done(); frame++ )
		{
			if( frame > 900 )
				throw new TimeoutException( "condition not met in 30 s" );
			Frame();
		}
	}

	// The runner, tagged Player, with its clips (the start clip ends in SetRunState), its hazard
	// switch and the main camera that follows it.
	public static Player_Controller_Script Player()
	{
		Player_Controller_Script player = Add<Player_Controller_Script>( "Player", "Player" );
		Animation animation = player.gameObject.AddComponent<Animation>();
		player.m_startAnimation = Clip( animation, "start", 0.5f, false, "SetRunState" );
		player.m_idleAnimation = Clip( animation, "idle", 1f, true );
		player.m_runAnimation = Clip( animation, "run", 1f, true );
		player.m_joggingAnimation = Clip( animation, "jog", 1f, true );
		player.m_sprintAnimation = Clip( animation, "sprint", 1f, true );
		player.m_jumpAnimation = Clip( animation, "jump", 0.5f );
		player.m_rollAnimation = Clip( animation, "roll", 0.5f );
		// The checkpoint clip lasts 0.3 s and ends in StartCheckpointCommand. The jump, roll and
		// posCheckpoint clips carry no events.
		player.m_checkpointAnimation = Clip( animation, "checkpoint", 0.3f, false, "StartCheckpointCommand" );
		player.m_posCheckpointAnimation = Clip( animation, "posCheckpoint", 0.5f );
		player.m_idleLookAroundAnimation = Clip( animation, "lookAround", 1f, true );
		player.m_player_anim_event_script = player.gameObject.AddComponent<Player_AnimEvent_Script>();
		// The main camera is its own object, shared by the game manager and by hazards built for
		// this runner.
		player.m_mainCamera = Add<Camera>( "Main Camera" );
		return player;
	}

	public static Score_Manager_Script ScoreManager()
	{
		Score_Manager_Script scores = Add<Score_Manager_Script>( "Score Manager" );
		// Score, combo and combo-value text are separate objects the tests read back.
		scores.m_scoreText = Add<TextMesh>( "Score" );
		scores.m_comboText = Add<TextMesh>( "Combo" );
		scores.m_comboValueText = Add<TextMesh>( "Combo Value" );
		return scores;
	}

	public static Game_Manager_Script GameManager( Player_Controller_Script player )
	{
		Game_Manager_Script game = Add<Game_Manager_Script>( "Game Manager" );
		game.m_playerScript = player;
		game.m_variationsText = Add<TextMesh>( "Deaths" );
		game.m_timeDisplay = Add<TextMesh>( "Time" );
		game.m_mainCamera = player.m_mainCamera;
		return game;
	}

	// A hazard with its effect camera and an effect object whose death clip ends in "idle".
	public static Respawn_Script Hazard( string tag, float x, Player_Controller_Script player, Score_Manager_Script scores )
	{
		// The given string is both the hazard's name and its tag, e.g. "LowLaser". The effect
		// camera starts disabled and the respawn delay is 1 s.
		Respawn_Script hazard = Trigger<Respawn_Script>( tag, x, tag );
		hazard.m_playerScript = player;
		hazard.m_scoreManager = scores;
		hazard.m_mainCamera = player.m_mainCamera;
		hazard.m_effectCamera = Add<Camera>( "Effect Camera" );
		hazard.m_effectCamera.enabled = false;
		hazard.m_effectObject = Add<AnimEvent_Script>( "Effect" ).animation;
		Clip( hazard.m_effectObject, "laserDeath", 1f, false, "PlayAnimation", "idle" );
		Clip( hazard.m_effectObject, "idle", 1f, true );
		hazard.m_delay = 1f;
		return hazard;
	}

	static GameObject Shown( string name )
	{
		return Add<Renderer>( name ).gameObject;
	}

	// A three-arrow minigame whose failure kills the runner on a far hazard.
	public static MiniGame_Script MiniGame( Player_Controller_Script player, Score_Manager_Script scores )
	{
		MiniGame_Script game = Add<MiniGame_Script>( "Minigame" );
		game.m_cursorLight = Shown( "Cursor Light" );
		game.m_cursorDark = Shown( "Cursor Dark" );
		game.m_fail = Shown( "Fail" );
		game.m_checkpoint = Shown( "Checkpoint" );
		for( int slot = 0; slot < 3; slot++ )
		{
			game.m_combinations.Add( Shown( "Arrow" ) );
			// The input slots sit at x 0, 1 and 2.
			game.m_userInput.Add( At( Add<Renderer>( "Input" ), slot ).gameObject );
		}
		game.m_timerText = Add<TextMesh>( "Timer" );
		game.m_miniGameCamera = Add<Camera>( "Minigame Camera" );
		game.m_miniGameCamera.enabled = false;
		game.m_gameCamera = player.m_mainCamera;
		game.m_playerScript = player;
		game.m_scoreManagerScript = scores;
		game.m_timerSource = Add<AudioSource>( "Timer Sound" );
		game.m_timerAudioClips.AddRange( new[] { new AudioClip(), new AudioClip() } );
		game.m_respawnScript = Hazard( "Far Laser", 100f, player, scores );
		return game;
	}

	// The key for a shown arrow, told apart by its rotation.
	public static KeyCode Arrow( MiniGame_Script game, int slot )
	{
		// Only the rotation quaternion's x component is compared: 0.5 is Up, -0.5 is Down, 0 is
		// Left and any other value is Right.
		float x = game.m_combinations[ slot ].transform.rotation.x;
		return x == 0.5f ? KeyCode.UpArrow : x == -0.5f ? KeyCode.DownArrow : x == 0f ? KeyCode.LeftArrow : KeyCode.RightArrow;
	}

	public static void TypeCombination( MiniGame_Script game )
	{
		// Taps the three shown arrows in slot order, two frames per tap.
		for( int slot = 0; slot < 3; slot++ )
			Tap( Arrow( game, slot ) );
	}
}
