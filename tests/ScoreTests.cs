/*
 * Checks the score manager's arithmetic. Trap points grow with the combo, and checkpoint and
 * completion bonuses are added. Deaths cost 10 more each time and never push the score below zero.
 * A time penalty applies past the perfect time. The tests also check the star bands for each level
 * and for the total.
 */
using UnityEngine;
using Xunit;
using Result = ScoreEnums.ResultType;
using Levels = Game_Manager_Script.Levels;

public class ScoreTests
{
	[Fact]
	public void LevelScoreIsTrapsPlusCheckpointsPlusBonusLessTheDeathsAndTheTimePenalty()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Score_Manager_Script scores = Scene.ScoreManager();
		scores.m_perfectTime = 1;
		Scene.GameManager( player );
		Scene.Frame();
		scores.OnTrapSucceeded();
		scores.OnTrapSucceeded();
		scores.AddCheckPointScore( 50 );
		Assert.Equal( "80", scores.m_scoreText.text );
		scores.OnDeath();
		Assert.Equal( "70", scores.m_scoreText.text );
		// Three seconds against a perfect time of 1 gives a penalty of (3 − 1) × 2 = 4.
		Scene.Run( 3f );

		scores.OnLevelComplete();
		Assert.Equal( 166, scores.LevelScore ); // 10 + 20 + 50 + 100 - 10 - (3 - 1) x 2
		Assert.Equal( "166", scores.m_scoreText.text );
		ScoreData level = scores.GetLastPlayedLevelScoreData();
		// One death is stored as one variation, and the checkpoint bonus is stored as 50.
		Assert.Equal( new float[] { 1, 50 }, new[] { level.m_variations, level.m_checkpointBonus } );
		Assert.Equal( Result.Poor, scores.GetLastPlayedLevelStar() );
		Assert.False( level.IsPerfectScore() );

		// RestartLevel zeroes both the static total and the score in the same ScoreData object
		// read before.
		scores.RestartLevel();
		Assert.Equal( 0, Score_Manager_Script.TotalScore );
		Assert.Equal( 0, level.m_score );
	}

	[Fact]
	public void DeathsBreakTheComboCostMoreEachTimeAndNeverTakeTheScoreBelowZero()
	{
		Scene.New();
		Score_Manager_Script scores = Scene.ScoreManager();
		Scene.Frame();
		// A death at score 0 leaves the score at 0.
		scores.OnDeath();
		Assert.Equal( "0", scores.m_scoreText.text );
		scores.OnTrapSucceeded();
		scores.OnTrapSucceeded();
		scores.OnDeath(); // 30 - 2 x 10
		Assert.False( scores.m_comboText.renderer.enabled );
		// The death broke the combo, so this trap is worth 10 again: 10 + 10 = 20.
		scores.OnTrapSucceeded();
		Assert.Equal( "20", scores.m_scoreText.text );
	}

	[Fact]
	public void StarsFollowEachLevelsRangesAndGoodWithADeathIsAverage()
	{
		Scene.New();
		Score_Manager_Script scores = Scene.ScoreManager();
		scores.m_trapBaseFactor = 10000;
		Scene.Frame();
		scores.OnTrapSucceeded();
		scores.OnLevelComplete();
		Assert.Equal( Result.Good, scores.GetLastPlayedLevelStar() );
		// A death after a Good result lowers it to Average.
		scores.OnDeath();
		Assert.Equal( Result.Average, scores.GetLastPlayedLevelStar() );

		Assert.Equal( Result.Good, Score_Manager_Script.GetStarForScore( 9500, Levels.Basement ) );
		Assert.Equal( Result.Average, Score_Manager_Script.GetStarForScore( 10000, Levels.Train ) );
		Assert.Equal( Result.Poor, Score_Manager_Script.GetStarForScore( 3999, Levels.Prison ) );
		// The total's thresholds are the levels' minimums averaged: Good 12500, Average 5666.
		Assert.Equal( Result.Good, Score_Manager_Script.GetTotalScoreStar( 12500 ) );
		Assert.Equal( Result.Average, Score_Manager_Script.GetTotalScoreStar( 12499 ) );
		Assert.Equal( Result.Poor, Score_Manager_Script.GetTotalScoreStar( 5665 ) );
	}
}
