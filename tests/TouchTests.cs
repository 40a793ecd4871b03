/*
 * Checks Android touch input on two side-by-side on-screen buttons. A touch held on the first must
 * switch a running player to Jog at its minimum speed, and lifting the finger must return it to
 * Run. A touch on the second must make it jump.
 */
using UnityEngine;
using Xunit;

public class TouchTests
{
	static Button_Script Button( Button_Script.Command command, Player_Controller_Script player, float x )
	{
		Button_Script button = Scene.Add<GUITexture>( command.ToString(), "Controls" ).gameObject.AddComponent<Button_Script>();
		// Each button is 100 pixels wide, so Jog covers x 0 to 100 and Jump covers 200 to 300.
		// Touches at x 50 and 250 each land on only one button.
		button.guiTexture.pixelInset = new Rect( x, 0f, 100f, 100f );
		button.m_command = command;
		button.m_playerScript = player;
		return button;
	}

	[Fact]
	public void OnAndroidHoldingJogSlowsTheRunnerAndJumpJumps()
	{
		Scene.New();
		Application.platform = RuntimePlatform.Android;
		Player_Controller_Script player = Scene.Player();
		player.m_minSpeed = 3f;
		Button( Button_Script.Command.Jog, player, 0f );
		Button( Button_Script.Command.Jump, player, 200f );
		Scene.RunUntil( () => player.CurrentState == Player_Controller_Script.State.Run );

		for( int frame = 0; frame < 6; frame++ )
		{
			Engine.SetTouches( new Touch { position = new Vector2( 50f, 50f ), deltaTime = Scene.Dt } );
			Scene.Frame();
		}
		Assert.Equal( Player_Controller_Script.State.Jog, player.CurrentState );
		// The speed equals the m_minSpeed set above.
		Assert.Equal( 3f, player.CurrentSpeed );

		Scene.Run( 2 * Scene.Dt ); // the finger lifts: no touches
		Assert.Equal( Player_Controller_Script.State.Run, player.CurrentState );

		Engine.SetTouches( new Touch { position = new Vector2( 250f, 50f ), deltaTime = Scene.Dt } );
		Scene.Frame();
		Assert.Equal( Player_Controller_Script.State.Jump, player.CurrentState );
	}
}
