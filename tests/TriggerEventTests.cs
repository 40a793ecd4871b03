/*
 * Places trigger zones along the player's path, each set to one action type, and runs frames until
 * the player has passed them. It covers trap scoring with a combo, door animations that reset when
 * the player dies, particles, audio, and forcing the player's state. Each test starts from
 * Scene.New, so no state carries over between tests.
 */
using UnityEngine;
using Xunit;
using Action = Trigger_Event_Script.ActionType;

public class TriggerEventTests
{
	/// <summary>
	/// Builds a trigger at horizontal position x, named after its action, so the player reaches
	/// triggers in order of x.
	/// </summary>
	static Trigger_Event_Script Trigger( Action action, float x )
	{
		Trigger_Event_Script trigger = Scene.Trigger<Trigger_Event_Script>( action.ToString(), x );
		trigger.m_action = action;
		return trigger;
	}

	[Fact]
	public void TrapScoreCountsEachTrapWithTheComboAndPlaysTheOneShot()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Score_Manager_Script scores = Scene.ScoreManager();
		Trigger_Event_Script trap = Trigger( Action.TrapScore, 2f );
		trap.m_scoreManager = scores;
		// Three traps double the per-trap score each time, so the combo reaches x4 on the third.
		trap.m_noofTraps = 3;
		trap.m_audioSouce = Scene.Add<AudioSource>( "Sound" );
		trap.m_audioClip = new AudioClip();
		Scene.Frame();
		// Before any score, the combo label stays hidden.
		Assert.False( scores.m_comboText.renderer.enabled );

		Scene.RunUntil( () => scores.GameScore > 0 );
		Assert.Equal( "70", scores.m_scoreText.text ); // 10 + 10 x2 + 10 x4
		Assert.Equal( "x4", scores.m_comboValueText.text );
		Assert.True( scores.m_comboText.renderer.enabled && scores.m_comboValueText.renderer.enabled );
		// The trap sound goes through the separate source as a one-shot.
		Assert.Same( trap.m_audioClip, trap.m_audioSouce.lastOneShot );
	}

	[Fact]
	public void PlayAnimPlaysItsClipAndATrapDoorDeathPlaysTheResetClip()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Trigger_Event_Script door = Trigger( Action.PlayAnim, 1f );
		door.m_actionComponent = Scene.Add<Animation>( "Trap Door" ).gameObject;
		Scene.Clip( door.m_actionComponent.animation, "open", 5f );
		Scene.Clip( door.m_actionComponent.animation, "close", 5f );
		door.m_animationName = "open";
		door.m_resetAnimationName = "close";
		// The hazard at x 3 lies past the door, so the player opens the door first and then dies.
		door.m_respawnScript = Scene.Hazard( "Pit", 3f, player, Scene.ScoreManager() );
		// A ground-caused death is the case in which the door must play its reset clip.
		door.m_respawnScript.m_reSpawnCause = Respawn_Script.CauseType.Ground;

		Scene.RunUntil( () => door.m_actionComponent.animation.IsPlaying( "open" ) );
		Scene.RunUntil( () => player.CurrentState == Player_Controller_Script.State.Death );
		Assert.True( door.m_actionComponent.animation.IsPlaying( "close" ) );
	}

	[Fact]
	public void ParticleAudioAndPlayerStateActionsEachDoTheirOwnThing()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Trigger_Event_Script particles = Trigger( Action.PlayParticle, 1f );
		particles.m_actionComponent = Scene.Add<ParticleSystem>( "Sparks" ).gameObject;
		Trigger_Event_Script emitter = Trigger( Action.PlayParticleEmitterOld, 1.5f );
		emitter.m_actionComponent = Scene.Add<ParticleEmitter>( "Smoke" ).gameObject;
		Trigger_Event_Script sound = Trigger( Action.PlayAudio, 2f );
		// The trigger's own AudioSource carries a clip, and the assertions below expect that clip
		// to be used.
		sound.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
		sound.m_audioSouce = Scene.Add<AudioSource>( "One Shot" );
		sound.m_audioClip = new AudioClip();
		Trigger_Event_Script stop = Trigger( Action.SetPlayerState, 3f );
		stop.m_playerScript = player;
		stop.m_playerState = Player_Controller_Script.State.Idle;

		// Waiting past x 2 ensures the player has crossed the particle, emitter and sound triggers
		// before the checks.
		Scene.RunUntil( () => player.CurrentState == Player_Controller_Script.State.Idle && player.transform.position.x > 2f );
		Assert.True( particles.m_actionComponent.GetComponent<ParticleSystem>().isPlaying );
		Assert.Equal( 1, emitter.m_actionComponent.GetComponent<ParticleEmitter>().emitCount );
		Assert.True( sound.audio.isPlaying );
		Assert.Null( sound.m_audioSouce.lastOneShot ); // its own clip played instead of the one-shot
		// The forced Idle must still hold half a second later.
		Scene.Run( 0.5f );
		Assert.Equal( Player_Controller_Script.State.Idle, player.CurrentState );
	}
}
