/*
 * Covers scripts that reveal the level or load other scenes. These are a level-start trigger
 * checked on Android and Windows, an intro that loads after its clip plus a delay, and a direct
 * LoadLevel call. They also include arrow-key level selection that waits for EnablePlayerInput.
 * Loaded scenes are checked through Application.loadedLevelName, which is empty before any load.
 */
using UnityEngine;
using Xunit;

public class SceneChangeTests
{
	[Fact]
	public void LevelStartHidesTheHudUntilTheRunnerArrivesThenSavesTheCheckpointAndLiftsItself()
	{
		// Each pass starts a new scene and sets the platform before its objects are built.
		foreach( RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.WindowsPlayer } )
		{
			Scene.New();
			Application.platform = platform;
			Player_Controller_Script player = Scene.Player();
			GUITexture jump = Scene.Add<GUITexture>( "Jump Button", "Controls" );
			Start_Level_Script start = Scene.Trigger<Start_Level_Script>( "Start", 3f );
			start.m_playerScript = player;
			start.m_vignette = Scene.Add<Renderer>( "Vignette" ).gameObject;
			Scene.Frame();
			Assert.False( start.m_vignette.renderer.enabled || jump.enabled );

			Scene.RunUntil( () => start.m_vignette.renderer.enabled );
			// The jump button, tagged Controls, comes back only on Android.
			Assert.Equal( platform == RuntimePlatform.Android, jump.enabled );
			// The trigger then moves itself up to y 50.5, which is 50 above its starting y of 0.5.
			Assert.Equal( 50.5f, start.transform.position.y );
			player.MoveToLastCheckpoint();
			Assert.InRange( player.transform.position.x, 2.4f, 2.6f ); // where it touched the trigger
		}
	}

	[Fact]
	public void AnimatedLoadWaitsForTheAnimationThenTheDelay()
	{
		Scene.New();
		Load_Scene_Script load = Scene.Add<Load_Scene_Script>( "Intro" );
		load.m_nextSceneName = "Main_Menu";
		load.m_animationComponent = Scene.Add<Animation>( "Logo" );
		Scene.Clip( load.m_animationComponent, "logo", 1f );
		load.m_animationComponent.Play( "logo" );
		load.m_loadLevelDelay = 1f;
		// A 1 s clip plus a 1 s delay means nothing has loaded at 1.9 s and the scene has loaded
		// by 2.1 s.
		Scene.Run( 1.9f );
		Assert.Equal( string.Empty, Application.loadedLevelName );
		Scene.Run( 0.2f );
		Assert.Equal( "Main_Menu", Application.loadedLevelName );
	}

	[Fact]
	public void LoadLevelCallAndArrowKeysAfterEnablePlayerInputLoadTheirScenes()
	{
		Scene.New();
		Load_Next_Level next = Scene.Add<Load_Next_Level>( "Next" );
		next.LoadLevel();
		Scene.Frame();
		Assert.Equal( string.Empty, Application.loadedLevelName ); // no name, nothing loads
		next.m_nextSceneName = "Level02";
		next.LoadLevel();
		Scene.Frame();
		Assert.Equal( "Level02", Application.loadedLevelName );

		Load_Last_Scene_Script select = Scene.Add<Load_Last_Scene_Script>( "Level Select" );
		select.m_leftKeySceneName = "Level01";
		select.m_rightKeySceneName = "Level03";
		// Left is ignored before EnablePlayerInput, so Level02 stays loaded.
		Scene.Tap( KeyCode.LeftArrow );
		Assert.Equal( "Level02", Application.loadedLevelName );
		select.EnablePlayerInput();
		Scene.Tap( KeyCode.RightArrow );
		Assert.Equal( "Level03", Application.loadedLevelName );
	}
}
