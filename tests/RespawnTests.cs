/*
 * Runs a runner from x 0 over a trap trigger at 1.5 that scores two traps, then into a laser
 * hazard at 4. It then follows the death: the variations counter, the score, and the switch to the
 * hazard's effect camera. It also checks that the runner is moved back to its checkpoint at the
 * start and returns to Run after the hazard's 1 s delay.
 */
using UnityEngine;
using Xunit;

public class RespawnTests
{
	[Fact]
	public void RunnerDiesOnTheLaserAndRunsAgainFromItsCheckpointAfterTheDelay()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Score_Manager_Script scores = Scene.ScoreManager();
		Game_Manager_Script game = Scene.GameManager( player );
		Scene.Trigger<Start_Level_Script>( "Start", 0f ).m_playerScript = player;
		Trigger_Event_Script trap = Scene.Trigger<Trigger_Event_Script>( "Trap", 1.5f );
		trap.m_action = Trigger_Event_Script.ActionType.TrapScore;
		trap.m_scoreManager = scores;
		trap.m_noofTraps = 2;
		Respawn_Script laser = Scene.Hazard( "LowLaser", 4f, player, scores );

		Scene.RunUntil( () => player.CurrentState == Player_Controller_Script.State.Death );
		Assert.Equal( "1", game.m_variationsText.text );
		Assert.Equal( "20", scores.m_scoreText.text ); // 10 + 20 for the traps, less 10 for the first death
		Assert.True( laser.m_effectCamera.enabled );
		Assert.False( player.m_mainCamera.enabled );
		Assert.Equal( 0f, player.transform.position.x );

		Scene.RunUntil( () => player.m_mainCamera.enabled );
		Assert.False( laser.m_effectCamera.enabled );
		// Run should resume between 0.9 and 1.1 s after the main camera comes back.
		Scene.Run( 0.9f );
		Assert.Equal( Player_Controller_Script.State.Death, player.CurrentState );
		Scene.Run( 0.2f );
		Assert.Equal( Player_Controller_Script.State.Run, player.CurrentState );
		Scene.Run( 0.2f );
		Assert.InRange( player.transform.position.x, 0.5f, 1.5f );
	}
}
