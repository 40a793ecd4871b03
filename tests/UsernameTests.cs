/*
 * Tests the name-entry field, which appends typed characters to the shared player name. It checks
 * the allowed characters, backspace, the length limit and the field's placement when the screen
 * size changes.
 */
using UnityEngine;
using Xunit;

public class UsernameTests
{
	static Username_Script Field()
	{
		Scene.New();
		// Every test starts from the three-letter name "ann".
		Score_Manager_Script.PlayerName = "ann";
		Username_Script field = Scene.Add<Username_Script>( "Name Field" );
		field.Show = true;
		Scene.Frame();
		return field;
	}

	[Fact]
	public void TypedLettersDigitsAndUnderscoresJoinTheNameAndOthersAreDropped()
	{
		Username_Script field = Field();
		// The space and the "!" must be dropped.
		Engine.Type( "b 1!_" );
		Scene.Frame();
		Engine.Type( "z" );
		Scene.Frame();
		Assert.Equal( "annb1_z", Score_Manager_Script.PlayerName );
		Engine.Type( "\b" );
		Scene.Frame();
		Assert.Equal( "annb1_", field.m_username );
	}

	[Fact]
	public void NameStopsAt25Characters()
	{
		Field();
		Engine.Type( new string( 'x', 30 ) );
		Scene.Frame();
		// The name stops at 25 characters: 3 from "ann" plus 22 of the 30 typed x's.
		Assert.Equal( "ann" + new string( 'x', 22 ), Score_Manager_Script.PlayerName );
	}

	[Fact]
	public void FieldKeepsItsPlaceOnAnotherScreenSize()
	{
		Username_Script field = Field();
		Assert.Equal( new[] { 10f, 10f }, new[] { field.m_x, field.m_y } );
		Screen.width = 2548;
		Screen.height = 358;
		Scene.Frame();
		// The field's position is recomputed on the next frame to follow the new screen size.
		Assert.Equal( new[] { 20f, 5f }, new[] { field.m_x, field.m_y } );
	}
}
