/*
 * Tests of how hazard colliders follow the player's state and animation events. Each hazard is a
 * BoxCollider named and tagged with its kind. Jumping is expected to switch off the low hazards
 * (LowLaser, TrapDoor), rolling the high ones (HighChompers, GuardHigh), and running switches all
 * of them back on. The last two tests drive colliders from animation events: a guard's shot and a
 * chomper's clip.
 */
using UnityEngine;
using Xunit;
using State = Player_Controller_Script.State;

public class HazardSwitchTests
{
	static Collider Hazard( string tag )
	{
		return Scene.Add<BoxCollider>( tag, tag );
	}

	[Fact]
	public void JumpingSwitchesOffLowHazardsRollingHighOnesAndRunningSwitchesAllOn()
	{
		Scene.New();
		Collider low = Hazard( "LowLaser" ), trapDoor = Hazard( "TrapDoor" ), high = Hazard( "HighChompers" ), guard = Hazard( "GuardHigh" );
		Player_Controller_Script player = Scene.Player();
		// Hazards are set only once the runner has reached State.Run.
		Scene.RunUntil( () => player.CurrentState == State.Run );

		player.StartState( State.Jump );
		Assert.False( low.enabled || trapDoor.enabled );
		Assert.True( high.enabled && guard.enabled );
		Scene.RunUntil( () => player.CurrentState == State.Run );
		Assert.True( low.enabled && trapDoor.enabled );
		player.StartState( State.Roll );
		Assert.False( high.enabled || guard.enabled );
		// Rolling leaves the low hazards on.
		Assert.True( low.enabled );
		player.StartState( State.Run );
		Assert.True( high.enabled && guard.enabled );
	}

	[Fact]
	public void GuardShotSwitchesTheBulletOffUntilThePlayerDies()
	{
		Scene.New();
		Guard_Bullet_Script bullet = Hazard( "Bullet" ).gameObject.AddComponent<Guard_Bullet_Script>();
		Guard_AnimEvent_Script guard = Scene.Add<Animation>( "Guard", "Guard" ).gameObject.AddComponent<Guard_AnimEvent_Script>();
		guard.m_bulletScript = bullet;
		// The shot clip lasts 0.2 s and calls DisableBulletTrigger, so 0.3 s of running is past
		// it.
		Scene.Clip( guard.animation, "guardShoot", 0.2f, false, "DisableBulletTrigger" );
		Scene.Clip( guard.animation, "guardIdle", 1f, true );
		Player_Controller_Script player = Scene.Player();
		Scene.Frame();

		guard.animation.Play( "guardShoot" );
		Scene.Run( 0.3f );
		Assert.False( bullet.collider.enabled );
		// The player's death re-enables the bullet and sends the guard back to its idle loop.
		player.StartState( State.Death );
		Assert.True( bullet.collider.enabled );
		Assert.True( guard.animation.IsPlaying( "guardIdle" ) );
	}

	[Fact]
	public void ChomperAnimationEventsSwitchItsBoxOnAndOff()
	{
		Scene.New();
		Enable_Trigger chomper = Scene.Add<Animation>( "Chomper" ).gameObject.AddComponent<Enable_Trigger>();
		chomper.m_boxCollider = Hazard( "LowChompers" ) as BoxCollider;
		// Starts off, so only the EnableChomper event at 0.3 s can turn it on.
		chomper.m_boxCollider.enabled = false;
		AnimationClip chomp = Scene.Clip( chomper.animation, "chomp", 1f, false, "DisableChomper" );
		chomp.AddEvent( new AnimationEvent { time = 0.3f, functionName = "EnableChomper" } );
		chomper.animation.Play( "chomp" );

		Scene.Run( 0.5f );
		Assert.True( chomper.m_boxCollider.enabled && chomper.m_boxCollider.isTrigger );
		// By 1.1 s the one-second clip is over and DisableChomper has turned the box off and
		// cleared its trigger flag.
		Scene.Run( 0.6f );
		Assert.False( chomper.m_boxCollider.enabled || chomper.m_boxCollider.isTrigger );
	}
}
