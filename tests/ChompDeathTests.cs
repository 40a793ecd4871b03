/*
 * One chomp death, traced from the runner walking into a chomp collider at x = 5 to its revival.
 * The test records a successful trap first so that the death's effect on the score text shows. It
 * checks the chomp animation, sound and hidden player renderer at death. It then checks the reset
 * animation, the player shown again and the runner at its checkpoint at x = 1, looking around, a
 * little over two seconds later.
 */
using UnityEngine;
using Xunit;
using State = Player_Controller_Script.State;

public class ChompDeathTests
{
	[Fact]
	public void RunnerInsideTheChompRangeDiesThenReappearsAtItsCheckpointLookingAround()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Score_Manager_Script scores = Scene.ScoreManager();
		scores.m_trapBaseFactor = 100;
		Trigger_Chomp_Death_Script chomp = Scene.At( Scene.Add<BoxCollider>( "Chomp" ), 5f ).gameObject.AddComponent<Trigger_Chomp_Death_Script>();
		chomp.m_animationComponent = Scene.Add<Animation>( "Chomper" ).gameObject;
		Scene.Clip( chomp.m_animationComponent.animation, "chomp", 0.5f );
		Scene.Clip( chomp.m_animationComponent.animation, "reset", 0.5f );
		chomp.m_animationName = "chomp";
		chomp.m_resetAnimationName = "reset";
		chomp.m_audioSouce = Scene.Add<AudioSource>( "Chomp Sound" );
		chomp.m_scoreManager = scores;
		chomp.m_playerScript = player;
		chomp.m_playerRenderer = player.gameObject.AddComponent<SkinnedMeshRenderer>();
		player.SaveCheckPoint( new Vector3( 1f, 0f, 0f ) );
		// One frame runs before the trap success is recorded.
		Scene.Frame();
		scores.OnTrapSucceeded();

		Scene.RunUntil( () => player.CurrentState == State.Death );
		// The runner dies between x = 4.7 and 6, around the chomp at x = 5.
		Assert.InRange( player.transform.position.x, 4.7f, 6f );
		Assert.True( chomp.m_animationComponent.animation.IsPlaying( "chomp" ) );
		Assert.True( chomp.m_audioSouce.isPlaying );
		Assert.False( chomp.m_playerRenderer.enabled );
		// The score text reads 90 after one successful trap at a base factor of 100 and then the
		// death.
		Assert.Equal( "90", scores.m_scoreText.text );

		// Still dead after 1.9 s more, and revived within another 0.2 s.
		Scene.Run( 1.9f );
		Assert.Equal( State.Death, player.CurrentState );
		Scene.Run( 0.2f );
		Assert.True( chomp.m_animationComponent.animation.IsPlaying( "reset" ) );
		Assert.True( chomp.m_playerRenderer.enabled );
		Assert.Equal( 1f, player.transform.position.x );
		Assert.Equal( State.IdleLookingAround, player.CurrentState );
	}
}
