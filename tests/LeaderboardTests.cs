/*
 * Plays one level through from start to leaderboard. The runner crosses a start trigger at x 0 and
 * then an end trigger at x 3. The end trigger loads the "Score" scene and carries a leaderboard
 * script. The test then checks that the screen built in that scene shows the player's saved row.
 * The timing, name and score are read only after the scene load, so they must survive it.
 */
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
	[Fact]
	public void LevelEndSavesTheScoreAndTheNextScreenListsThePlayersRow()
	{
		Scene.New();
		Score_Manager_Script.PlayerName = "tester";
		Player_Controller_Script player = Scene.Player();
		Score_Manager_Script scores = Scene.ScoreManager();
		Game_Manager_Script game = Scene.GameManager( player );
		Scene.Trigger<Start_Level_Script>( "Start", 0f ).m_playerScript = player;
		Load_Scene_Script end = Scene.Trigger<Load_Scene_Script>( "End", 3f );
		end.m_nextSceneName = "Score";
		end.m_scoreManager = scores;
		Leaderboard_Script leaderboard = end.gameObject.AddComponent<Leaderboard_Script>();
		leaderboard.m_scoreManager = scores;
		leaderboard.m_gameManager = game;
		Leaderboard_Screen_Script screen = null;
		// The callback builds the Score scene's objects when that scene loads. It keeps the screen
		// in a captured variable so the assertions can reach it. The variable stays null until the
		// load happens.
		Engine.RegisterScene( "Score", () =>
		{
			Star_Set stars = Scene.Add<Star_Set>( "Stars" );
			for( int star = 0; star < 3; star++ )
				stars.m_starRenderers.Add( Scene.Add<Renderer>( "Star" ) );
			screen = Scene.Add<Leaderboard_Screen_Script>( "Leaderboard Screen" );
			screen.m_leaderboardScript = Scene.Add<Leaderboard_Script>( "Leaderboard" );
			screen.m_stars.Add( stars );
			screen.m_numbers.Add( Scene.Add<TextMesh>( "Rank" ) );
			screen.m_names.Add( Scene.Add<TextMesh>( "Name" ) );
			screen.m_scores.Add( Scene.Add<TextMesh>( "Points" ) );
		} );

		Scene.RunUntil( () => Application.loadedLevelName == "Score" );
		// The level's time was added at the trigger, before that frame's clock tick.
		Assert.Equal( Game_Manager_Script.PlayTime - Scene.Dt, Game_Manager_Script.TotalTime, 3 );
		// One more frame lets the new scene's scripts run before their text is read.
		Scene.Frame();

		Assert.Equal( "1", screen.m_numbers[ 0 ].text );
		Assert.Equal( "Feb2013_tester", screen.m_names[ 0 ].text );
		Assert.Equal( "100", screen.m_scores[ 0 ].text ); // the all-checkpoints bonus, no time penalty
		// 100 is Poor in the Basement's ranges: the first star only.
		Assert.Equal( new[] { true, false, false }, screen.m_stars[ 0 ].m_starRenderers.ConvertAll( star => star.enabled ) );
	}
}
