/*
 * Tests the menu scripts through OnMouseUp clicks, key taps and hover messages. They cover moving
 * and flickering the selection marker, colouring and scaling hovered items, and starting play.
 * They also cover switching to a submenu and back, and the pause, exit and unset-scene actions.
 * Item builds each entry on one object holding a collider, a renderer and the item script. Menu
 * makes the menu object after its items, so creation order decides which Start runs first. Every
 * menu here has m_isMainGameMenu set to false.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The collider and renderer are added before the item script on the same object. The
	/// assertions later read that renderer's colour and enabled flag.
	/// </summary>
	static Menu_Item_Script Item( string name, Menu_Item_Script.MenuAction action )
	{
		Menu_Item_Script item = Scene.Add<BoxCollider>( name ).gameObject.AddComponent<Renderer>().gameObject.AddComponent<Menu_Item_Script>();
		item.m_menuAction = action;
		return item;
	}

	// The items come first, so the menu's Start marks the selected one after their own Start.
	static Main_Menu_Script Menu( params Menu_Item_Script[] items )
	{
		Main_Menu_Script menu = Scene.Add<Main_Menu_Script>( "Menu" );
		menu.m_isMainGameMenu = false;
		menu.m_menuItems.AddRange( items );
		return menu;
	}

	[Fact]
	public void ArrowKeysWrapMoveTheFlickeringMarkerAndReturnLoadsTheItemsScene()
	{
		Scene.New();
		// There are three items with marker heights 1, 2 and 3, and the first is selected after
		// the first frame.
		Main_Menu_Script menu = Menu( Item( "Score", Menu_Item_Script.MenuAction.Score ), Item( "About", Menu_Item_Script.MenuAction.About ),
			Item( "Exit", Menu_Item_Script.MenuAction.Exit ) );
		menu.m_aboutSceneName = "About";
		menu.m_markerPositionY.AddRange( new[] { 1f, 2f, 3f } );
		menu.m_menuItemMarker = new GameObject( "Marker" );
		menu.m_menuItemMarkerRender = Scene.Add<Renderer>( "Marker Render" ).gameObject;
		Scene.Frame();
		Scene.Run( 0.5f );
		Assert.False( menu.m_menuItemMarkerRender.renderer.enabled ); // flicked off after 0.5 s

		// Up from the first item wraps to the last, so the marker goes to height 3. Down from
		// there wraps back to 1. Down again reaches About at height 2, and Return loads its scene.
		Scene.Tap( KeyCode.UpArrow );
		Assert.Equal( 3f, menu.m_menuItemMarker.transform.position.y );
		Scene.Tap( KeyCode.DownArrow );
		Assert.Equal( 1f, menu.m_menuItemMarker.transform.position.y );
		// The selected item is drawn white; the unselected one in the next test stays red.
		Assert.Equal( Color.white, menu.m_menuItems[ 0 ].renderer.material.color );
		Scene.Tap( KeyCode.DownArrow );
		Assert.Equal( 2f, menu.m_menuItemMarker.transform.position.y );
		Scene.Tap( KeyCode.Return );
		Assert.Equal( "About", Application.loadedLevelName );
	}

	[Fact]
	public void HoverColoursScalesAndSoundsTheItemAndMatchesItemsByName()
	{
		Scene.New();
		// The two items share a name on purpose. Only the second has a hover scale and a hover
		// sound, so the assertions can tell which item reacted.
		Menu_Item_Script first = Item( "Same", Menu_Item_Script.MenuAction.Score );
		Menu_Item_Script second = Item( "Same", Menu_Item_Script.MenuAction.About );
		second.m_scaleOnHover = 1.5f;
		second.m_audioObject = Scene.Add<AudioSource>( "Audio" ).gameObject;
		second.m_hoverAudio = new AudioClip();
		Main_Menu_Script menu = Menu( first, second );
		menu.m_markerPositionY.AddRange( new[] { 1f, 2f } );
		menu.m_menuItemMarker = new GameObject( "Marker" );
		Scene.Frame();

		second.gameObject.SendMessage( "OnMouseEnter" );
		Assert.Equal( Color.white, second.renderer.material.color );
		Assert.Equal( Color.red, first.renderer.material.color );
		// Hovering scales x and y to 1.5, and OnMouseExit puts them back to 1.
		Assert.Equal( new Vector3( 1.5f, 1.5f, 0f ), second.transform.localScale );
		Assert.Same( second.m_hoverAudio, second.m_audioObject.audio.lastOneShot );
		Assert.Equal( 1f, menu.m_menuItemMarker.transform.position.y ); // found by name: the first "Same"
		second.gameObject.SendMessage( "OnMouseExit" );
		Assert.Equal( new Vector3( 1f, 1f, 0f ), second.transform.localScale );
	}

	[Fact]
	public void PlayGameRestartsTheScoresThenLoadsThePlaySceneOrStartsTheCutscene()
	{
		Scene.New();
		Score_Manager_Script scores = Scene.ScoreManager();
		// Each menu has one Play item. This one loads a scene directly, while the other, set to
		// StartCutscene, plays the intro clip.
		Main_Menu_Script loads = Menu( Item( "Play", Menu_Item_Script.MenuAction.PlayGame ) );
		loads.m_scoreManager = scores;
		loads.m_playSceneName = "Level01";
		Main_Menu_Script cutscene = Menu( Item( "Play", Menu_Item_Script.MenuAction.PlayGame ) );
		cutscene.m_startGameType = Main_Menu_Script.StartGameType.StartCutscene;
		cutscene.m_cutsceneScript = Scene.Add<Cutscene_Script>( "Cutscene" );
		Animation intro = Scene.Add<Animation>( "Intro" );
		Scene.Clip( intro, "Play", 5f );
		cutscene.m_cutsceneScript.m_animationComponentsList.Add( intro );
		Scene.Frame();
		// A scored trap and Variations 2 give the restart something to clear.
		scores.OnTrapSucceeded();
		Game_Manager_Script.Variations = 2;

		Scene.Click( cutscene.m_menuItems[ 0 ] );
		Assert.True( intro.IsPlaying( "Play" ) );
		Scene.Click( loads.m_menuItems[ 0 ] );
		// The loading Play item resets the static total score and variations to 0. Each Play click
		// records one "Play" entry.
		Assert.Equal( 0, Score_Manager_Script.TotalScore );
		Assert.Equal( 0, Game_Manager_Script.Variations );
		Assert.Equal( new[] { "Play", "Play" }, Playtomic.Recorded.ToArray() );
		// The scene load lands on the next frame, not at the click.
		Scene.Frame();
		Assert.Equal( "Level01", Application.loadedLevelName );
	}

	[Fact]
	public void LevelSelectSubmenuShowsWithTheNameFieldAndBackShowsTheParentAgain()
	{
		Scene.New();
		// The submenu is built first and its items start hidden. Its first item loads Level02 and
		// its second goes back to the parent menu.
		Main_Menu_Script sub = Menu( Item( "Level 2", Menu_Item_Script.MenuAction.LevelSelect ), Item( "Back", Menu_Item_Script.MenuAction.BackToMainMenu ) );
		sub.m_menuItems[ 0 ].m_sceneName = "Level02";
		Main_Menu_Script main = Menu( Item( "Levels", Menu_Item_Script.MenuAction.LevelSelectSubMenu ) );
		main.m_subMenu = sub;
		sub.m_parentMenu = main;
		// Both menus share one Username_Script. Typing while the submenu shows extends the name,
		// and typing after going back leaves it unchanged.
		main.m_usernameScript = sub.m_usernameScript = Scene.Add<Username_Script>( "Name" );
		Score_Manager_Script.PlayerName = "ann";
		Scene.Frame();
		Assert.False( sub.m_menuItems[ 0 ].renderer.enabled );

		Scene.Click( main.m_menuItems[ 0 ] );
		Engine.Type( "e" );
		Scene.Frame();
		Assert.Equal( "anne", Score_Manager_Script.PlayerName );
		Assert.False( main.m_menuItems[ 0 ].renderer.enabled );
		Assert.True( sub.m_menuItems[ 0 ].renderer.enabled && sub.m_menuItems[ 0 ].collider.enabled );

		Scene.Click( sub.m_menuItems[ 1 ] );
		Engine.Type( "x" );
		Scene.Frame();
		Assert.Equal( "anne", Score_Manager_Script.PlayerName );
		Assert.True( main.IsEnabled() && main.m_menuItems[ 0 ].renderer.enabled );
		Assert.False( sub.m_menuItems[ 0 ].renderer.enabled );
		Scene.Click( sub.m_menuItems[ 0 ] ); // hidden items ignore the mouse
		// Reopening the submenu makes the same item answer, and its load is seen after the next
		// frame.
		Scene.Click( main.m_menuItems[ 0 ] );
		Scene.Click( sub.m_menuItems[ 0 ] );
		Scene.Frame();
		Assert.Equal( "Level02", Application.loadedLevelName );
	}

	[Fact]
	public void PauseItemsResumeOrUnpauseAndLoadExitQuitsAndAnUnsetSceneOnlyWarns()
	{
		Scene.New();
		Pause_Script pause = Scene.Add<Pause_Script>( "Pause" );
		// The pause button is set so its secondary action pauses the game.
		pause.m_pauseButton = Scene.Add<HUD_Button_Script>( "Pause Button" );
		pause.m_pauseButton.m_secondaryAction = HUD_Button_Script.ButtonAction.PauseGame;
		Menu_Item_Script resume = Item( "Resume", Menu_Item_Script.MenuAction.Pause );
		resume.m_pauseScript = pause;
		Menu_Item_Script toMenu = Item( "Main Menu", Menu_Item_Script.MenuAction.GoToMainMenuFromPause );
		toMenu.m_sceneName = "Main_Menu";
		Main_Menu_Script menu = Menu( resume, toMenu, Item( "Exit", Menu_Item_Script.MenuAction.Exit ), Item( "Score", Menu_Item_Script.MenuAction.Score ) );
		Scene.Frame();

		pause.PauseGame();
		Assert.Equal( 0f, Time.timeScale );
		// Resume puts timeScale back to 1 and unpauses audio.
		Scene.Click( resume );
		Assert.Equal( 1f, Time.timeScale );
		Assert.False( AudioListener.pause );

		// The Score item has no scene name, so clicking it only writes a warning. The test reads
		// that warning from the last entry of Engine.log.
		Scene.Click( menu.m_menuItems[ 3 ] );
		Assert.Contains( "Score was selected but no scene name", Engine.log[ Engine.log.Count - 1 ] );
		Scene.Click( menu.m_menuItems[ 2 ] );
		Assert.True( Engine.quitAsked );
		// GoToMainMenuFromPause also restores timeScale and audio before its scene loads on the
		// next frame.
		pause.PauseGame();
		Scene.Click( toMenu );
		Assert.Equal( 1f, Time.timeScale );
		Assert.False( AudioListener.pause );
		Scene.Frame();
		Assert.Equal( "Main_Menu", Application.loadedLevelName );
	}
}
