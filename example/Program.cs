// The engine's part for the game scripts: the three scenes built in code, with their fields set as
// the editor would, then frames of 1/30 s run from typed keys, one input line a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Each Engine.Frame call gets this as its step; the engine multiplies it by Time.timeScale
	/// first, so 30 frames make one second at normal speed.
	/// </summary>
	const float FrameTime = 1f / 30f;

	/// <summary>
	/// Both the MainMenu and Score builders set this, so it holds the menu of whichever of those
	/// scenes was built last; Print reads only the fields of the scene now loaded.
	/// </summary>
	static Main_Menu_Script s_menu;
	static Player_Controller_Script s_player;
	static Game_Manager_Script s_game;
	static Score_Manager_Script s_scores;
	static Score_Screen_Script s_screen;
	static Leaderboard_Screen_Script s_board;

	// Each line: the key names held in that frame, or a number N for N frames with nothing held.
	static void Main()
	{
		Engine.RegisterScene( "Main_Menu", MainMenu );
		Engine.RegisterScene( "Level01", Level01 );
		Engine.RegisterScene( "Score", Score );
		Engine.LoadScene( "Main_Menu" );

		HashSet<KeyCode> held = new HashSet<KeyCode>();
		string line;
		while( !Engine.quitAsked && ( line = Console.ReadLine() ) != null )
		{
			int frames;
			HashSet<KeyCode> keys = new HashSet<KeyCode>();
			// A number releases every held key, as keys stays empty, then runs that many frames:
			// "30" is one second, while "0" runs none but still releases and prints.
			if( !int.TryParse( line, out frames ) )
			{
				// A key line runs one frame; a line of only unknown names, or an empty line, runs
				// one frame with nothing held.
				frames = 1;
				foreach( string name in line.Split( new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries ) )
				{
					KeyCode key;
					if( Enum.TryParse( name, out key ) )
						keys.Add( key );
					else
						Console.WriteLine( "unknown key: " + name );
				}
			}
			// Keys missing from this line are released first; Engine.Press marks a down only for a
			// key not already held, so "Space" on two lines in a row gives one down event.
			foreach( KeyCode key in held.Except( keys ) )
				Engine.Release( key );
			foreach( KeyCode key in keys )
				Engine.Press( key );
			held = keys;
			for( int frame = 0; frame < frames && !Engine.quitAsked; frame++ )
				Engine.Frame( FrameTime );
			// Prints after the last frame, when any scene change asked for during it has already
			// been loaded by Engine.Frame.
			Print();
		}
	}

	static void Print()
	{
		string scene = Application.loadedLevelName;
		if( scene == "Main_Menu" )
		{
			// The item's TextMesh brings a Renderer through RequireComponent, so renderer is set;
			// an item whose colour equals its m_hoverColor is printed in brackets, as in "[Play]
			// Exit".
			string items = string.Join( " ", s_menu.m_menuItems.Select( item => item.renderer.material.color == item.m_hoverColor ? "[" + item.name + "]" : item.name ) );
			Console.WriteLine( "scene={0} menu: {1}", scene, items );
		}
		else if( scene == "Level01" )
		{
			// The state's name is that of the public static field of
			// Player_Controller_Script.State whose value equals CurrentState, and First needs one
			// to match; the deaths column is m_variationsText.
			Console.WriteLine( "scene={0} state={1} x={2:F2} time={3} deaths={4} score={5}", scene,
				typeof( Player_Controller_Script.State ).GetFields( BindingFlags.Public | BindingFlags.Static ).First( field => s_player.CurrentState.Equals( field.GetValue( null ) ) ).Name,
				s_player.transform.position.x, s_game.m_timeDisplay.text, s_game.m_variationsText.text, s_scores.m_scoreText.text );
		}
		else if( scene == "Score" )
		{
			// stars counts the star objects whose renderer is enabled, 0 to 3, and menu reports
			// IsEnabled of the score menu.
			Console.WriteLine( "scene={0} title={1} score={2} deaths={3} time={4} bonus={5} total={6} stars={7} menu={8}", scene,
				s_screen.m_levelNameText.text, s_screen.m_scoreValueText.text, s_screen.m_variationsValueText.text,
				s_screen.m_timeValueText.text, s_screen.m_checkpointBonusValueText.text, s_screen.m_totalScoreValueText.text,
				s_screen.m_starObject.Count( star => star.renderer.enabled ), s_menu.IsEnabled() ? "shown" : "hidden" );
			// Rows stop at the first whose number text is still empty, as a TextMesh starts empty;
			// Score adds three entries to each of the four lists in the same row order.
			for( int row = 0; row < s_board.m_names.Count && s_board.m_numbers[ row ].text != string.Empty; row++ )
			{
				Console.WriteLine( "  {0} {1} {2} {3}", s_board.m_numbers[ row ].text, s_board.m_names[ row ].text, s_board.m_scores[ row ].text,
					new string( '*', s_board.m_stars[ row ].m_starRenderers.Count( star => star.enabled ) ) );
			}
		}
		else
		{
			Console.WriteLine( "scene={0}", scene );
		}
	}

	/// <summary>
	/// The new GameObject joins the loaded scene at once and stands at y 0.5 unless moved; the
	/// component also brings any component its RequireComponent asks for.
	/// </summary>
	static T Add<T>( string name, float x = 0f, string tag = "Untagged" ) where T : Component
	{
		GameObject gameObject = new GameObject( name );
		gameObject.tag = tag;
		gameObject.transform.position = new Vector3( x, 0.5f, 0f );
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The box is 0.2 wide and 0.5 tall, centred at (x, 0.5), so it spans x-0.1 to x+0.1; T shares
	/// its object, so it receives the trigger messages the engine sends there.
	/// </summary>
	static T Trigger<T>( string name, float x, string tag = "Untagged" ) where T : Component
	{
		BoxCollider box = Add<BoxCollider>( name, x, tag );
		box.isTrigger = true;
		box.size = new Vector3( 0.2f, 0.5f, 1f );
		return box.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The event sits at the clip's very end: a Once clip's time is capped at its length, so it
	/// fires on the finishing frame, and a Loop clip fires it before wrapping.
	/// </summary>
	static AnimationClip Clip( Animation animation, string name, float length, WrapMode wrapMode, string eventName = null, string parameter = null )
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
		if( eventName != null )
			clip.AddEvent( new AnimationEvent { time = length, functionName = eventName, stringParameter = parameter } );
		animation.AddClip( clip, name );
		return clip;
	}

	static Menu_Item_Script Item( string label, Menu_Item_Script.MenuAction action )
	{
		TextMesh text = Add<TextMesh>( label );
		text.text = label;
		Menu_Item_Script item = text.gameObject.AddComponent<Menu_Item_Script>();
		item.m_menuAction = action;
		return item;
	}

	// The items come first, so the menu's Start marks the selected one after theirs.
	static Main_Menu_Script Menu( string name, params Menu_Item_Script[] items )
	{
		Main_Menu_Script menu = Add<Main_Menu_Script>( name );
		menu.m_menuItems.AddRange( items );
		return menu;
	}

	static void MainMenu()
	{
		s_menu = Menu( "Main Menu", Item( "Play", Menu_Item_Script.MenuAction.PlayGame ), Item( "Exit", Menu_Item_Script.MenuAction.Exit ) );
		s_menu.m_playSceneName = "Level01";
	}

	static void Level01()
	{
		// Moved back to the origin, since Add places objects at y 0.5.
		s_player = Add<Player_Controller_Script>( "Player", 0f, "Player" );
		s_player.transform.position = Vector3.zero;
		// Animation events go to every MonoBehaviour on the player object, so SetRunState at the
		// end of start and roll reaches both the controller and the Player_AnimEvent_Script added
		// below.
		Animation animation = s_player.gameObject.AddComponent<Animation>();
		s_player.m_startAnimation = Clip( animation, "start", 0.5f, WrapMode.Once, "SetRunState" );
		s_player.m_runAnimation = Clip( animation, "run", 0.8f, WrapMode.Loop );
		s_player.m_idleAnimation = Clip( animation, "idle", 2f, WrapMode.Loop );
		s_player.m_jumpAnimation = Clip( animation, "jump", 0.6f, WrapMode.Once );
		s_player.m_rollAnimation = Clip( animation, "roll", 0.6f, WrapMode.Once, "SetRunState" );
		s_player.m_joggingAnimation = Clip( animation, "jog", 0.8f, WrapMode.Loop );
		s_player.m_sprintAnimation = Clip( animation, "sprint", 0.8f, WrapMode.Loop );
		s_player.m_player_anim_event_script = s_player.gameObject.AddComponent<Player_AnimEvent_Script>();
		s_player.m_mainCamera = Add<Camera>( "Main Camera" );

		s_scores = Add<Score_Manager_Script>( "Score Manager" );
		s_scores.m_currentLevel = Game_Manager_Script.Levels.Basement;
		s_scores.m_scoreText = Add<TextMesh>( "Score Text" );
		s_scores.m_comboText = Add<TextMesh>( "Combo Text" );
		s_scores.m_comboValueText = Add<TextMesh>( "Combo Value Text" );

		s_game = Add<Game_Manager_Script>( "Game Manager" );
		s_game.m_playerScript = s_player;
		s_game.m_scoreManager = s_scores;
		s_game.m_mainCamera = s_player.m_mainCamera;
		s_game.m_variationsText = Add<TextMesh>( "Deaths Text" );
		s_game.m_timeDisplay = Add<TextMesh>( "Time Text" );
		s_game.m_nextSceneName = "Score";

		// The start trigger sits at the player's starting x; the laser at 6, the trap score at 7.5
		// and the level end at 12 follow along x.
		Trigger<Start_Level_Script>( "Level Start", 0f ).m_playerScript = s_player;

		Respawn_Script laser = Trigger<Respawn_Script>( "Low Laser", 6f, "LowLaser" );
		laser.m_reSpawnCause = Respawn_Script.CauseType.Laser;
		laser.m_playerScript = s_player;
		laser.m_scoreManager = s_scores;
		laser.m_mainCamera = s_player.m_mainCamera;
		laser.m_effectCamera = Add<Camera>( "Effect Camera" );
		laser.m_effectCamera.enabled = false;
		laser.m_effectObject = Add<AnimEvent_Script>( "Death Effect" ).animation;
		// laserDeath ends by sending PlayAnimation with "idle" to the effect object's scripts, and
		// the idle loop below is there for it to play.
		Clip( laser.m_effectObject, "laserDeath", 1f, WrapMode.Once, "PlayAnimation", "idle" );
		Clip( laser.m_effectObject, "idle", 1f, WrapMode.Loop );
		laser.m_delay = 1f;

		Trigger_Event_Script trap = Trigger<Trigger_Event_Script>( "Trap Score", 7.5f );
		trap.m_action = Trigger_Event_Script.ActionType.TrapScore;
		trap.m_scoreManager = s_scores;

		// Load_Scene_Script and Leaderboard_Script share this trigger's object, so both receive
		// its OnTriggerEnter.
		Load_Scene_Script end = Trigger<Load_Scene_Script>( "Level End", 12f );
		end.m_nextSceneName = "Score";
		end.m_scoreManager = s_scores;
		Leaderboard_Script leaderboard = end.gameObject.AddComponent<Leaderboard_Script>();
		leaderboard.m_currentLevel = Game_Manager_Script.Levels.Basement;
		leaderboard.m_scoreManager = s_scores;
		leaderboard.m_gameManager = s_game;
	}

	static void Score()
	{
		Score_Manager_Script scores = Add<Score_Manager_Script>( "Score Manager" );
		s_screen = Add<Score_Screen_Script>( "Score Screen" );
		s_screen.m_scoreManagerScript = scores;
		s_screen.m_levelNameText = Add<TextMesh>( "Title" );
		s_screen.m_scoreValueText = Add<TextMesh>( "Score" );
		s_screen.m_variationsValueText = Add<TextMesh>( "Deaths" );
		s_screen.m_timeValueText = Add<TextMesh>( "Time" );
		s_screen.m_checkpointBonusValueText = Add<TextMesh>( "Checkpoint Bonus" );
		s_screen.m_totalScoreValueText = Add<TextMesh>( "Total" );
		s_screen.m_scoreTitleText.AddRange( new[] { "Basement", "Prison", "Train" } );
		s_screen.m_nextLevelNames.AddRange( new[] { "Level01", "Level01", "Main_Menu" } );
		// Each star is a Renderer on its own object, in the order poor, average, good; Print
		// counts those enabled.
		foreach( string star in new[] { "Poor Star", "Average Star", "Good Star" } )
			s_screen.m_starObject.Add( Add<Renderer>( star ).gameObject );

		s_menu = Menu( "Score Menu", Item( "Next", Menu_Item_Script.MenuAction.NextSceneFromScore ), Item( "Main Menu", Menu_Item_Script.MenuAction.MainMenu ) );
		s_menu.m_isMainGameMenu = false;
		s_menu.m_scoreManager = scores;
		s_menu.m_scoreScreenScript = s_screen;
		s_menu.m_mainMenuSceneName = "Main_Menu";
		s_screen.m_menu = s_menu;

		Leaderboard_Script leaderboard = Add<Leaderboard_Script>( "Leaderboard" );
		leaderboard.m_scoreManager = scores;
		List<Star_Set> starSets = new List<Star_Set>();
		for( int row = 1; row <= 3; row++ )
		{
			Star_Set stars = Add<Star_Set>( "Row Stars " + row );
			for( int star = 0; star < 3; star++ )
				stars.m_starRenderers.Add( Add<Renderer>( "Row Star " + row + "." + star ) );
			starSets.Add( stars );
		}
		s_board = Add<Leaderboard_Screen_Script>( "Leaderboard Screen" );
		s_board.m_leaderboardScript = leaderboard;
		s_board.m_stars = starSets;
		for( int row = 1; row <= 3; row++ )
		{
			s_board.m_numbers.Add( Add<TextMesh>( "Row Number " + row ) );
			s_board.m_names.Add( Add<TextMesh>( "Row Name " + row ) );
			s_board.m_scores.Add( Add<TextMesh>( "Row Score " + row ) );
		}
	}
}
