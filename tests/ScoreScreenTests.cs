/*
 * Checks the screen shown after a level. AfterLevel plays out a level on one score manager: one
 * trap at the given trap factor, then level complete. It resets the engine and builds the screen
 * with a second score manager, three titles, next-scene names and two colours. It also adds three
 * stars, each with sound, sparks and a background. The screen therefore reads the result from
 * state kept past that reset. The tests then time the stars, one a second, before the menu is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreScreenTests
{
	static Score_Screen_Script AfterLevel( Game_Manager_Script.Levels level, int trapScore )
	{
		Scene.New();
		Score_Manager_Script scores = Scene.ScoreManager();
		scores.m_currentLevel = level;
		scores.m_trapBaseFactor = trapScore;
		Scene.Frame();
		scores.OnTrapSucceeded();
		scores.OnLevelComplete();
		Engine.Reset();

		Score_Screen_Script screen = Scene.Add<Score_Screen_Script>( "Score Screen" );
		screen.m_scoreManagerScript = Scene.Add<Score_Manager_Script>( "Score Manager" );
		screen.m_scoreValueText = Scene.Add<TextMesh>( "Score" );
		screen.m_levelNameText = Scene.Add<TextMesh>( "Title" );
		screen.m_totalScoreValueText = Scene.Add<TextMesh>( "Total" );
		screen.m_scoreTitleText.AddRange( new[] { "Basement", "Prison", "Train" } );
		screen.m_nextLevelNames.AddRange( new[] { "Level02", "Level03", "Ending" } );
		// There are only two colours for three titles, so the third level, Train, has none.
		screen.m_levelColours.AddRange( new[] { Color.red, Color.black } );
		for( int star = 0; star < 3; star++ )
		{
			screen.m_starObject.Add( Scene.Add<AudioSource>( "Star" ).gameObject.AddComponent<Renderer>().gameObject );
			screen.m_starParticleSystems.Add( Scene.Add<ParticleSystem>( "Sparks" ) );
			screen.m_backgrounds.Add( Scene.Add<Renderer>( "Background" ) );
		}
		screen.m_menu = Scene.Add<Main_Menu_Script>( "Menu" );
		screen.m_menu.m_isMainGameMenu = false;
		return screen;
	}

	List<bool> Shown( Score_Screen_Script screen )
	{
		return screen.m_starObject.ConvertAll( star => star.renderer.enabled );
	}

	[Fact]
	public void ScreenShowsTheLevelsResultThenItsStarsOneASecondThenTheMenu()
	{
		// One trap at factor 5000 plus the 100 bonus gives 5100, which is Average on Prison.
		Score_Screen_Script screen = AfterLevel( Game_Manager_Script.Levels.Prison, 5000 );
		Scene.Frame();
		Assert.Equal( "5100", screen.m_scoreValueText.text );
		Assert.Equal( "5100", screen.m_totalScoreValueText.text );
		Assert.Equal( "Prison", screen.m_levelNameText.text );
		Assert.Equal( Color.black, screen.m_scoreValueText.renderer.material.color );
		// Prison is the second entry, so its background, its black colour and its next scene
		// Level03 all come from index 1.
		Assert.Equal( new[] { false, true, false }, screen.m_backgrounds.ConvertAll( background => background.enabled ) );
		Assert.Equal( "Level03", screen.GetNextSceneName() );
		Assert.True( screen.m_starObject[ 1 ].audio.isPlaying ); // the earned star, Average
		Assert.False( screen.m_starObject[ 0 ].audio.isPlaying );
		Assert.False( screen.m_menu.IsEnabled() );

		// The first star shows by about 1.3 s and the second a second later. The menu is enabled
		// only a second after the last earned star.
		Scene.Run( 1.3f );
		Assert.Equal( new[] { true, false, false }, Shown( screen ) );
		Assert.True( screen.m_starParticleSystems[ 0 ].isPlaying );
		Scene.Run( 1f );
		Assert.Equal( new[] { true, true, false }, Shown( screen ) );
		Assert.False( screen.m_menu.IsEnabled() );
		Scene.Run( 1f );
		Assert.True( screen.m_menu.IsEnabled() );
		Assert.Equal( new[] { true, true, false }, Shown( screen ) );
	}

	[Fact]
	public void GoodShowsAllThreeStarsInOrderALevelWithoutAColourIsWhiteAndWithoutATitleStillNamesItsNextScene()
	{
		Score_Screen_Script screen = AfterLevel( Game_Manager_Script.Levels.Train, 20000 );
		// Clearing the title text checks that the next scene is still found from the level.
		screen.m_levelNameText = null;
		// 20000 on Train earns all three stars, and the third appears a second after the second.
		Scene.Run( 2.3f );
		Assert.Equal( "Ending", screen.GetNextSceneName() );
		Assert.Equal( Color.white, screen.m_scoreValueText.renderer.material.color );
		Assert.Equal( new[] { true, true, false }, Shown( screen ) );
		Scene.Run( 1f );
		Assert.Equal( new[] { true, true, true }, Shown( screen ) );
		Assert.True( screen.m_starObject[ 2 ].audio.isPlaying );
	}
}
