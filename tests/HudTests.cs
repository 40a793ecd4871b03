/*
 * Tests of the HUD and game manager: the death counter, the level clock, pause and resume, loading
 * the next scene, and the two-action HUD buttons. Each button swaps between its first and second
 * action on every click. Most buttons run their first action at Start unless
 * m_processActionOnStart is cleared. The tests read the outcome through AudioListener, Time,
 * Screen, Engine.lastUrl, Engine.quitAsked and Playtomic.Recorded.
 */
using UnityEngine;
using Xunit;
using Action = HUD_Button_Script.ButtonAction;

public class HudTests
{
	static HUD_Button_Script Button( Action first, Action second, Game_Manager_Script game = null )
	{
		HUD_Button_Script button = Scene.Add<HUD_Button_Script>( first.ToString() );
		button.m_firstAction = first;
		button.m_secondaryAction = second;
		button.m_gameManager = game;
		return button;
	}

	static Pause_Script PauseMenu()
	{
		Pause_Script pause = Scene.Add<Pause_Script>( "Pause" );
		pause.m_pausePlane = Scene.Add<Renderer>( "Pause Plane" ).gameObject;
		pause.m_pauseButton = Button( Action.ResumeGame, Action.PauseGame );
		pause.m_pauseButton.m_pauseScript = pause;
		return pause;
	}

	[Fact]
	public void HudCountsDeathsKeepsTheClockEscPausesAndSpaceLoadsTheNextScene()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Game_Manager_Script game = Scene.GameManager( player );
		game.m_pauseScript = PauseMenu();
		Scene.Frame();
		player.StartState( Player_Controller_Script.State.Death );
		Assert.Equal( "1", game.m_variationsText.text );
		// Without a text to update, a further death still raises the count to 2.
		game.m_variationsText = null; // a scene without a deaths counter
		player.StartDeathState();
		Assert.Equal( 2, Game_Manager_Script.Variations );
		Scene.Run( 2f );
		// The clock is hours, minutes and seconds without padding; two seconds read 0:0:2.
		Assert.Equal( "0:0:2", game.m_timeDisplay.text );

		Engine.Press( KeyCode.Escape );
		Scene.Run( 2f );
		Assert.True( game.IsGamePaused() && game.m_pauseScript.m_pausePlane.renderer.enabled );
		// Held Escape pauses the game, so the clock stays at two seconds.
		Assert.Equal( "0:0:2", game.m_timeDisplay.text );
		Engine.Release( KeyCode.Escape );
		game.m_pauseScript.Resume();
		// One frame of 3723 s, that is 1 h 2 min 3 s, plus the earlier 2 s makes 3725 s, shown as
		// 1:2:5.
		Engine.Frame( 3723f );
		Assert.Equal( "1:2:5", game.m_timeDisplay.text );
		game.SetLevelTime();
		game.SetLevelTime();
		// Each call adds the play time to the total again.
		Assert.Equal( 2 * Game_Manager_Script.PlayTime, Game_Manager_Script.TotalTime );

		// The scene built for Level_Select points onward to Score, so a second load would show up
		// as Score.
		Engine.RegisterScene( "Level_Select", () => Scene.GameManager( Scene.Player() ).m_nextSceneName = "Score" );
		Engine.Press( KeyCode.Space );
		Scene.Frame();
		Assert.Equal( "Level_Select", Application.loadedLevelName );
		// Space held on for 0.2 s loads nothing further; only a new press would.
		Scene.Run( 0.2f ); // held on: no further load
		Assert.Equal( "Level_Select", Application.loadedLevelName );
	}

	[Fact]
	public void HudButtonsPauseMuteOpenLinksQuitAndGoToTheMainMenu()
	{
		Scene.New();
		// Started so that Playtomic.Recorded keeps the logged link event.
		Main_Menu_Script.StartPlaytomic();
		Game_Manager_Script game = Scene.GameManager( Scene.Player() );
		game.m_backgroundMusic.Add( Scene.Add<AudioSource>( "Music" ) );
		Pause_Script pause = PauseMenu();
		HUD_Button_Script all = Button( Action.MuteAll, Action.UnMuteAll );
		all.m_firstIcon = Scene.Add<Renderer>( "Muted Icon" ).gameObject;
		all.m_secondIcon = Scene.Add<Renderer>( "Sound Icon" ).gameObject;
		HUD_Button_Script music = Button( Action.UnMuteMusic, Action.MuteMusic, game );
		HUD_Button_Script link = Button( Action.OpenLink, Action.SendMail );
		link.m_webLink = "http://localhost/game";
		link.m_mailAddress = "team@localhost";
		HUD_Button_Script menu = Button( Action.LoadMainMenu, Action.QuitGame, game );
		menu.m_processActionOnStart = false;
		Screen.fullScreen = true;
		Scene.Frame();
		// Buttons with their first action run at Start: MuteAll zeroes the volume, and time runs
		// at normal speed.
		Assert.Equal( new[] { 0f, 1f }, new[] { AudioListener.volume, Time.timeScale } );
		Assert.True( all.m_firstIcon.renderer.enabled && !all.m_secondIcon.renderer.enabled );

		Scene.Click( pause.m_pauseButton );
		Assert.True( Time.timeScale == 0f && AudioListener.pause && pause.m_pausePlane.renderer.enabled );
		Scene.Click( pause.m_pauseButton );
		Assert.True( Time.timeScale == 1f && !AudioListener.pause && !pause.m_pausePlane.renderer.enabled );
		Scene.Click( all );
		Assert.Equal( 1f, AudioListener.volume );
		Assert.True( all.m_secondIcon.renderer.enabled && !all.m_firstIcon.renderer.enabled );
		// With the music set to half volume, muting keeps the 0.5 volume and only sets mute.
		game.SetBackgroundMusic( Game_Manager_Script.AudioState.HalfVolume );
		Scene.Click( music );
		Assert.True( game.m_backgroundMusic[ 0 ].mute );
		Assert.Equal( 0.5f, game.m_backgroundMusic[ 0 ].volume );
		Assert.False( Screen.fullScreen ); // left when the link opened at Start
		Assert.Equal( "http://localhost/game", Engine.lastUrl );
		Scene.Click( link );
		// The second action of the link button opens a mailto link built from the address.
		Assert.Equal( "mailto:team@localhost", Engine.lastUrl );
		Assert.Contains( "Link team@localhost Email SendEmail", Playtomic.Recorded );

		Scene.Click( menu );
		// The level loads on the frame after the click.
		Scene.Frame();
		Assert.Equal( "Level01_Intro_Ext_Cutscene", Application.loadedLevelName );
		Scene.Click( menu );
		Assert.True( Engine.quitAsked );
	}

	[Fact]
	public void PauseTogglesOnlyBetweenPauseAndResume()
	{
		Scene.New();
		Pause_Script pause = PauseMenu();
		HUD_Button_Script mute = Button( Action.MuteAll, Action.UnMuteAll );
		Scene.Frame();
		pause.PauseGame();
		pause.PauseGame();
		// Pausing twice keeps PauseGame as the current action, so a repeat call does not swap it
		// back.
		Assert.Equal( Action.PauseGame, pause.m_pauseButton.CurrentAction );
		pause.Resume();
		pause.Resume();
		Assert.Equal( Action.ResumeGame, pause.m_pauseButton.CurrentAction );
		// On a button whose actions are not pause or resume, the call leaves its action unchanged.
		mute.PauseButtonAction();
		Assert.Equal( Action.MuteAll, mute.CurrentAction );
	}

	[Fact]
	public void MusicButtonWithoutAGameManagerThrowsAtStart()
	{
		Scene.New();
		Button( Action.MuteAll, Action.UnMuteMusic ).m_processActionOnStart = false;
		// No game manager is set, so the music action fails on the first frame: it throws
		// MissingReferenceException when it is the second action with the start action off, and
		// NullReferenceException when it is the first action run at Start.
		Assert.Throws<MissingReferenceException>( () => Scene.Frame() );
		Scene.New();
		Button( Action.MuteMusic, Action.None );
		Assert.Throws<System.NullReferenceException>( () => Scene.Frame() );
	}
}
