/*
 * Tests of the checkpoint minigame: the runner reaches the trigger at x = 2 and the game shows
 * three arrows for the two-second display time, then hides them. The player types them back within
 * ten seconds. A right combination scores, saves the checkpoint and lifts the trigger out of the
 * way. A wrong arrow or the timer running out fails and kills the runner. Key reads the arrow the
 * game chose for a slot, so the tests never depend on which arrows were drawn.
 */
using UnityEngine;
using Xunit;
using State = Player_Controller_Script.State;

// A checkpoint at x = 2 on the runner's path, with its three-arrow minigame.
public class CheckpointTests
{
	readonly Player_Controller_Script m_player;
	readonly Score_Manager_Script m_scores;
	readonly MiniGame_Script m_game;
	readonly CheckPoint_Script m_checkpoint;

	public CheckpointTests()
	{
		Scene.New();
		m_player = Scene.Player();
		m_scores = Scene.ScoreManager();
		m_game = Scene.MiniGame( m_player, m_scores );
		m_checkpoint = Scene.Trigger<CheckPoint_Script>( "Checkpoint Trigger", 2f );
		m_checkpoint.m_playerScript = m_player;
		m_checkpoint.m_miniGameScript = m_game;
		m_checkpoint.m_miniGameCombinations = 3;
		m_checkpoint.m_miniGameTime = 10f;
		m_checkpoint.m_combinationDisplayTime = 2f;
		m_checkpoint.m_animationComponent = Scene.Add<Animation>( "Checkpoint Light" );
		m_checkpoint.m_checkpointAnimation = "light";
		Scene.Clip( m_checkpoint.m_animationComponent, "light", 1f );
	}

	void StartMinigame()
	{
		Scene.RunUntil( () => m_game.m_miniGameCamera.enabled );
		Assert.Equal( State.Idle, m_player.CurrentState );
		Assert.True( m_game.m_combinations.TrueForAll( arrow => arrow.renderer.enabled ) );
	}

	KeyCode Key( int slot )
	{
		return Scene.Arrow( m_game, slot );
	}

	/// <summary>
	/// Any arrow other than the right one will do: Up, or Down when the right one is Up.
	/// </summary>
	KeyCode WrongKey( int slot )
	{
		return Key( slot ) == KeyCode.UpArrow ? KeyCode.DownArrow : KeyCode.UpArrow;
	}

	[Fact]
	public void RightCombinationSavesTheCheckpointScoresAndLiftsTheTrigger()
	{
		Scene.At( m_player, -50f ); // about 10 s of running before the checkpoint
		StartMinigame();
		// Ten seconds of minigame time show as 0:10; after 2.1 s of display it reads 0:08.
		Assert.Equal( "Time 0:10", m_game.m_timerText.text );
		Assert.True( m_checkpoint.m_animationComponent.IsPlaying( "light" ) );
		Scene.Run( 2.1f );
		Assert.False( m_game.m_combinations.Exists( arrow => arrow.renderer.enabled ) );
		Assert.Equal( "Time 0:08", m_game.m_timerText.text );

		Scene.TypeCombination( m_game );
		Assert.True( m_game.m_checkpoint.renderer.enabled );
		Assert.InRange( m_scores.GameScore, 105, 108 ); // (3 arrows + about 7.7 s left) x 10
		// Lifted 50 from its resting height of 0.5, which the failing test finds unchanged.
		Assert.Equal( 50.5f, m_checkpoint.transform.position.y );
		// No longer a trigger either, so the passed checkpoint cannot start the minigame again.
		Assert.False( m_checkpoint.collider.isTrigger );
		Scene.Run( 1.1f );
		Assert.True( m_player.m_mainCamera.enabled );
		Assert.Equal( State.PosCheckpoint, m_player.CurrentState );
		m_player.MoveToLastCheckpoint();
		Assert.InRange( m_player.transform.position.x, 1.5f, 2.1f ); // where it touched the trigger, plus 0.5
	}

	[Fact]
	public void WrongArrowShowsTheFailLosesTheCheckpointBonusAndKillsTheRunner()
	{
		StartMinigame();
		for( int slot = 0; slot < 3; slot++ )
			Scene.Tap( slot == 1 ? WrongKey( slot ) : Key( slot ) );
		Assert.True( m_game.m_fail.renderer.enabled );
		// Failing adds nothing to the score.
		Assert.Equal( 0, m_scores.GameScore );
		Scene.Run( 1.1f );
		Assert.Equal( State.Death, m_player.CurrentState );
		Assert.Equal( 0.5f, m_checkpoint.transform.position.y );
		m_scores.OnLevelComplete();
		Assert.Equal( 0, m_scores.LevelScore ); // no all-checkpoints bonus
	}

	[Fact]
	public void BackspaceClearsTheLastArrowSoItCanBeTypedAgain()
	{
		StartMinigame();
		Scene.Tap( WrongKey( 0 ) );
		Scene.Tap( KeyCode.Backspace );
		// Backspace after one arrow empties the first slot again.
		Assert.False( m_game.m_userInput[ 0 ].renderer.enabled );
		Scene.Tap( KeyCode.Backspace ); // stays on the first slot
		Scene.TypeCombination( m_game );
		Assert.True( m_game.m_checkpoint.renderer.enabled );
	}

	[Fact]
	public void RunningOutOfTimeFails()
	{
		StartMinigame();
		Scene.Tap( Key( 0 ) );
		// The ten seconds run out with only one arrow typed.
		Scene.Run( 10f );
		Assert.True( m_game.m_fail.renderer.enabled );
		Assert.Equal( "Time 0:00", m_game.m_timerText.text );
	}

	[Fact]
	public void SaveOnlyCheckpointJustSavesWhereTheRunnerTouchedIt()
	{
		m_checkpoint.m_triggerSaveCheckpoint = true;
		m_checkpoint.m_triggerAnination = false;
		// Two seconds carry the runner past x = 2 while it keeps running, with no minigame
		// started.
		Scene.Run( 2f );
		Assert.Equal( State.Run, m_player.CurrentState );
		Assert.False( m_game.m_miniGameCamera.enabled );
		m_player.MoveToLastCheckpoint();
		Assert.InRange( m_player.transform.position.x, 1.5f, 2f );
	}
}
