/*
 * Covers smaller scripts one by one. These are an obstacle pushed at the runner's speed, clips
 * pinned to key frames and a simple player controller. They also include a camera swap, cursor and
 * text colour set at Start, and a frame-rate limiter timed with a real stopwatch. Each test builds
 * only the objects its script needs, in a new scene.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class SimpleScriptTests
{
	[Fact]
	public void ObstacleMovesOnAtTheRunnersSpeedThenLiftsAway15PastItsStart()
	{
		Scene.New();
		Player_Controller_Script player = Scene.Player();
		Physics_Collider_Script push = Scene.Trigger<Physics_Collider_Script>( "Push", 2f );
		push.m_playerScript = player;
		push.m_collider = Scene.At( Scene.Add<BoxCollider>( "Crate" ), 5f ).gameObject;
		// The trigger marks the push by moving itself to z 100. From then on the crate advances by
		// the runner's speed each frame.
		Scene.RunUntil( () => push.transform.position.z > 0f );
		Assert.Equal( 100f, push.transform.position.z );
		Assert.Equal( 5f + Scene.Dt * player.CurrentSpeed, push.m_collider.transform.position.x, 3 );
		// Once the crate passes x 20, 15 past its start at 5, it is lifted to y 100 and stops
		// moving along x.
		Scene.RunUntil( () => push.m_collider.transform.position.x >= 20f );
		Assert.Equal( 100f, push.m_collider.transform.position.y );
		Scene.Run( 1f );
		Assert.InRange( push.m_collider.transform.position.x, 20f, 20.2f );
	}

	[Fact]
	public void KeyFramedClipIsPinnedToItsKeyFramesAndRunsFreeFromAnIgnoredOne()
	{
		Scene.New();
		AnimEvent_Script keyed = Scene.Add<AnimEvent_Script>( "Guard" );
		keyed.m_animationName = "walk";
		// The key frames are 0, 6, 12 and 18, with 12 ignored. The clip time is held at frame 6
		// across the next 0.1 s, but runs on freely within the following second.
		keyed.m_keyFrames.AddRange( new[] { 0, 6, 12, 18 } );
		keyed.m_ignoreFrames.Add( 12 );
		keyed.m_updateAnimTime = true;
		Scene.Clip( keyed.animation, "walk", 5f ).AddEvent( new AnimationEvent { time = 0f, functionName = "SetFrame", intParameter = 0 } );
		keyed.animation.Play( "walk" );

		Scene.Run( 0.3f ); // frame 6 from 0.2 s: 6 / 30 s, moved on by this frame's time
		// The script also sets the target frame rate to 30.
		Assert.Equal( 30, Application.targetFrameRate );
		Assert.Equal( 0.2f + Scene.Dt, keyed.animation[ "walk" ].time, 3 );
		Scene.Run( 0.1f );
		Assert.Equal( 0.2f + Scene.Dt, keyed.animation[ "walk" ].time, 3 );
		Scene.Run( 1f );
		Assert.InRange( keyed.animation[ "walk" ].time, 1.2f, 1.5f );
	}

	[Fact]
	public void KeyFramedClipPlayedAgainStepsThroughToItsEnd()
	{
		Scene.New();
		AnimEvent_Script keyed = Scene.Add<AnimEvent_Script>( "Effect" );
		keyed.m_animationName = "death";
		keyed.m_keyFrames.AddRange( new[] { 0, 6, 12 } );
		keyed.m_updateAnimTime = true;
		AnimationClip death = Scene.Clip( keyed.animation, "death", 0.6f, false, "PlayAnimation", "idle" );
		foreach( int frame in keyed.m_keyFrames )
			death.AddEvent( new AnimationEvent { time = frame / 30f, functionName = "SetFrame", intParameter = frame } );
		Scene.Clip( keyed.animation, "idle", 1f, true );

		// The death clip is played twice, and each play must reach idle within RunUntil's limit.
		for( int play = 0; play < 2; play++ )
		{
			keyed.animation.Play( "death" );
			Scene.RunUntil( () => keyed.animation.IsPlaying( "idle" ) );
		}
	}

	[Fact]
	public void SimplePlayerJogsRunsRightWalksLeftAndJumpsSlowerInTheAir()
	{
		Scene.New();
		Player_Script player = Scene.Add<Animation>( "Player" ).gameObject.AddComponent<Player_Script>();
		player.m_runAnimation = Scene.Clip( player.animation, "run", 1f, true );
		Scene.Frame();
		Assert.True( player.animation.IsPlaying( "run" ) );
		float x = player.transform.position.x;
		Scene.Frame();
		// Jogging moves at 3 units/s, which is 0.1 per frame.
		Assert.Equal( 3f * Scene.Dt, player.transform.position.x - x, 4 );
		// Right raises the speed to 5 and A walks left at −2, each checked over one frame.
		foreach( float speed in new[] { 5f, -2f } )
		{
			Engine.Press( speed > 0f ? KeyCode.RightArrow : KeyCode.A );
			x = player.transform.position.x;
			Scene.Frame();
			Assert.Equal( speed * Scene.Dt, player.transform.position.x - x, 4 );
			Engine.Release( speed > 0f ? KeyCode.RightArrow : KeyCode.A );
		}
		Engine.Press( KeyCode.UpArrow );
		Scene.Frame();
		Assert.Equal( 3f * 10f * 2f * Scene.Dt, player.transform.position.y, 4 ); // height x gravity x jump speed, one frame
		x = player.transform.position.x;
		Scene.Frame();
		// In the air the forward speed is 0.8 of the jog speed.
		Assert.Equal( 0.8f * 3f * Scene.Dt, player.transform.position.x - x, 4 );
	}

	[Fact]
	public void CameraSwapTurnsTheOtherCameraOnAndThrowsAtStartWithoutOne()
	{
		Scene.New();
		Camera_Swap_Script swap = Scene.Add<Camera_Swap_Script>( "Swap" );
		swap.m_currentCamera = Scene.Add<Camera>( "Current" );
		swap.m_otherCamera = Scene.Add<Camera>( "Other" );
		swap.m_otherCamera.enabled = false;
		Scene.Frame();
		swap.SwapCamera();
		Assert.True( swap.m_otherCamera.enabled && !swap.m_currentCamera.enabled );
		// A second swap script with no current camera makes the next frame throw
		// MissingReferenceException.
		Scene.Add<Camera_Swap_Script>( "Broken" ).m_otherCamera = swap.m_otherCamera;
		Assert.Throws<MissingReferenceException>( () => Scene.Frame() );
	}

	[Fact]
	public void CursorAndTextColourAreSetAtStart()
	{
		Scene.New();
		Cursor_Script cursor = Scene.Add<Cursor_Script>( "Cursor" );
		cursor.m_showCursor = true;
		TextMesh_Script text = Scene.Add<TextMesh_Script>( "Title" );
		text.m_textColour = Color.red;
		// showCursor is cleared first, so the assertion shows that the cursor script set it.
		Screen.showCursor = false;
		Scene.Frame();
		Assert.True( Screen.showCursor );
		Assert.Equal( Color.red, text.renderer.material.color );
		cursor.HideCursor();
		Assert.False( Screen.showCursor );
	}

	[Fact]
	public void FrameRateLimiterHoldsEachFrameUntilItsTimeHasPassedUntilStopped()
	{
		Scene.New();
		FrameRateLimiter limiter = Scene.Add<FrameRateLimiter>( "Limiter" );
		limiter.frameRate = 20;
		Scene.Frame();
		// At 20 frames a second each frame is held to 0.05 s, so four frames take at least 0.19 s.
		// After StopFrameRateScript, four frames take under 0.1 s.
		Stopwatch watch = Stopwatch.StartNew();
		for( int frame = 0; frame < 4; frame++ )
			Scene.Frame();
		Assert.True( watch.Elapsed.TotalSeconds >= 0.19 );
		limiter.StopFrameRateScript();
		watch.Restart();
		for( int frame = 0; frame < 4; frame++ )
			Scene.Frame();
		Assert.True( watch.Elapsed.TotalSeconds < 0.1 );
	}
}
