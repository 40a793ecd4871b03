/*
 * Tests of skipping a cutscene. A key pressed before StartCutscene, or within the one-second skip
 * delay, shows nothing. A key after the delay shows the skip text for two seconds, and a second
 * key while the text is shown loads the next scene, Level01. If the text has already hidden again,
 * a key only shows it once more.
 */
using UnityEngine;
using Xunit;

public class CutsceneTests
{
	readonly Cutscene_Script m_cutscene;
	readonly Cutscene_Skip_Text_Script m_skip;

	public CutsceneTests()
	{
		Scene.New();
		m_cutscene = Scene.Add<Cutscene_Script>( "Cutscene" );
		m_cutscene.m_animationComponentsList.Add( Scene.Add<Animation>( "Camera Rig" ) );
		Scene.Clip( m_cutscene.m_animationComponentsList[ 0 ], "Play", 20f );
		m_cutscene.m_audioSourceList.Add( Scene.Add<AudioSource>( "Voice" ) );
		m_skip = Scene.Add<Cutscene_Skip_Text_Script>( "Skip" );
		m_skip.m_skipTextMeshes.Add( Scene.Add<TextMesh>( "Press any key" ) );
		m_skip.m_nextSceneName = "Level01";
		m_skip.m_cutsceneScript = m_cutscene;
		m_skip.m_delayToSkipSeconds = 1f;
		m_skip.m_skipTextOnDisplayTime = 2f;
		// The first frame runs here, before any test presses a key.
		Scene.Frame();
	}

	bool TextShown
	{
		get { return m_skip.m_skipTextMeshes[ 0 ].renderer.enabled; }
	}

	[Fact]
	public void CutscenePlaysAndAfterTheDelayOneKeyShowsTheSkipTextAndASecondSkips()
	{
		Scene.Tap( KeyCode.Space );
		Assert.False( TextShown ); // not started yet
		m_cutscene.StartCutscene();
		Assert.True( m_cutscene.m_animationComponentsList[ 0 ].IsPlaying( "Play" ) && m_cutscene.m_audioSourceList[ 0 ].isPlaying );
		Scene.Tap( KeyCode.Space );
		Assert.False( TextShown ); // still within the delay
		Scene.Run( 1f );
		Scene.Tap( KeyCode.Space );
		Assert.True( TextShown );
		// A different key also counts as the second press; it skips to the next scene.
		Scene.Tap( KeyCode.Return );
		Assert.Equal( "Level01", Application.loadedLevelName );
	}

	[Fact]
	public void SkipTextHidesAfterItsTimeAndTheNextKeyShowsItAgain()
	{
		m_cutscene.StartCutscene();
		Scene.Run( 1f );
		Scene.Tap( KeyCode.Space );
		// The text's two seconds on display run out without another key.
		Scene.Run( 2f );
		Assert.False( TextShown );
		Scene.Tap( KeyCode.Space );
		Assert.True( TextShown );
		Assert.NotEqual( "Level01", Application.loadedLevelName );
	}
}
