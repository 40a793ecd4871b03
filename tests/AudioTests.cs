/*
 * Tests of the audio trigger scripts, each on a fresh scene with a player tagged Player and parked
 * at x = -50. xUnit builds a new instance for every test, so each test gets its own scene. Most
 * tests place a zone at x = 10 and move the player in with Enter, then in quarter steps with Step.
 * They then read the volumes, clips and one-shots the zone's script set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests
{
	readonly CharacterController m_player;

	public AudioTests()
	{
		Scene.New();
		m_player = Scene.Add<CharacterController>( "Player", "Player" );
		Away();
	}

	/// <summary>
	/// x = -50 is far outside any zone, so the next frame finds the player out of it.
	/// </summary>
	void Away()
	{
		m_player.transform.position = new Vector3( -50f, 0f, 0f );
	}

	// A zone 5 wide from x = 7.5 to 12.5, with steps of a quarter.
	T Zone<T>() where T : Component
	{
		T zone = Scene.Trigger<T>( "Zone", 10f );
		zone.GetComponent<BoxCollider>().size = new Vector3( 5f, 2f, 1f );
		return zone;
	}

	// The player steps in at x = 7, or where told.
	void Enter( float x = 7f )
	{
		// One frame runs with the player still away before it is moved, so the frame after the
		// move is the first one that sees it inside.
		Scene.Frame();
		m_player.transform.position = new Vector3( x, 0f, 0f );
		Scene.Frame();
	}

	void Step( float x )
	{
		// Moves relative to the current x, so a negative step walks back toward the entry side.
		m_player.transform.position = new Vector3( m_player.transform.position.x + x, 0f, 0f );
		Scene.Frame();
	}

	[Fact]
	public void ZoneVolumeRisesATenthAStepToFullThenFallsAndIsSilentOutside()
	{
		Audio_Delta_Script zone = Zone<Audio_Delta_Script>();
		List<float> volumes = new List<float>();
		Enter();
		// Reading k is taken after k quarter steps, with reading 0 on the entry frame.
		for( int step = 0; step < 12; step++ )
		{
			volumes.Add( zone.audio.volume );
			Step( 0.25f );
		}
		Assert.True( zone.audio.isPlaying );
		// The zone's script starts the volume at a tenth on entry. It then adds a tenth a step,
		// giving 0.1 + 9 × 0.1 = 1 at reading 9, and falls to 0.8 two readings later.
		Assert.Equal( 0.1f, volumes[ 0 ], 3 );
		Assert.Equal( 1f, volumes[ 9 ], 3 );
		Assert.Equal( 0.8f, volumes[ 11 ], 3 );
		Step( -0.5f );
		Assert.Equal( 0.7f, zone.audio.volume, 3 ); // moving back crosses no step
		Away();
		Scene.Frame();
		// Leaving gives exactly zero, with no leftover fraction from the steps.
		Assert.Equal( 0f, zone.audio.volume );
	}

	[Fact]
	public void DecreasingZoneVolumeFallsWithTheDistanceInOverTheZonesWidth()
	{
		Audio_Delta_Decrease_Script zone = Zone<Audio_Delta_Decrease_Script>();
		Enter();
		// One quarter step past the entry at x = 7.
		Step( 0.25f );
		Assert.Equal( 0.95f, zone.audio.volume, 4 ); // 1 - 0.25 / 5
		Away();
		Scene.Frame();
		Assert.Equal( 0f, zone.audio.volume );
	}

	[Fact]
	public void ClipChangeSwapsAndPlaysAtFullVolumeOnlyWhenSetToChangeOnTrigger()
	{
		Change_Audio_Clip_Script idle = Zone<Change_Audio_Clip_Script>();
		// The first zone is set not to swap on entering, so only the second one, at x = 7.5, acts
		// when the player walks in.
		idle.m_changeOnTrigger = false;
		Change_Audio_Clip_Script change = Scene.Trigger<Change_Audio_Clip_Script>( "Change", 7.5f );
		foreach( Change_Audio_Clip_Script script in new[] { idle, change } )
		{
			script.m_audioSource = Scene.Add<AudioSource>( "Music" );
			// Each source starts silent, so a volume of 1 can only come from the script.
			script.m_audioSource.volume = 0f;
			script.m_newAudioClip = new AudioClip();
		}
		change.m_triggerPlaySound = true;
		Enter();
		Assert.Same( change.m_newAudioClip, change.m_audioSource.clip );
		Assert.True( change.m_audioSource.isPlaying );
		Assert.Equal( 1f, change.m_audioSource.volume );
		Assert.Null( idle.m_audioSource.clip );
		// Called directly, the idle script swaps the clip but leaves it stopped, since only the
		// other script has m_triggerPlaySound set.
		idle.SetNewAudioClip();
		Assert.Same( idle.m_newAudioClip, idle.m_audioSource.clip );
		Assert.False( idle.m_audioSource.isPlaying );
	}

	[Fact]
	public void VolumeChangeFadesEverySourceToTheDefaultAndStaysOrSetsItAtOnce()
	{
		Change_Audio_Volume_Script fade = Zone<Change_Audio_Volume_Script>();
		fade.m_changeTimer = 0.5f;
		fade.m_defaultVolume = 0.3f;
		fade.m_audioSources.Add( Scene.Add<AudioSource>( "Music" ) );
		fade.m_audioSources.Add( Scene.Add<AudioSource>( "Voices" ) );
		Enter();
		Scene.Run( 0.5f );
		// Rounded to three places because a float tenth taken from 1 is not exactly 0.9.
		Assert.Equal( new[] { 0.9f, 0.9f }, fade.m_audioSources.ConvertAll( source => (float)System.Math.Round( source.volume, 3 ) ) );
		Scene.Run( 5f ); // seven steps of a tenth down, then no more
		Assert.Equal( new[] { 0.3f, 0.3f }, fade.m_audioSources.ConvertAll( source => source.volume ) );
		// A negative timer makes SetDefaultSoundVolume jump straight to the default instead of
		// fading.
		fade.m_changeTimer = -1f;
		fade.m_defaultVolume = 1f;
		fade.SetDefaultSoundVolume();
		Assert.Equal( new[] { 1f, 1f }, fade.m_audioSources.ConvertAll( source => source.volume ) );
	}

	[Fact]
	public void RandomSoundPlaysOnTriggerOnlyWhenSet()
	{
		Random_Audio_Script random = Zone<Random_Audio_Script>();
		random.m_audioClips.AddRange( new[] { new AudioClip(), new AudioClip() } );
		Enter();
		// m_playOnTrigger starts off, so entering plays nothing.
		Assert.Null( random.audio.lastOneShot );
		random.m_playOnTrigger = true;
		// The player must leave and come back for the new setting to act on a fresh entry.
		Away();
		Enter();
		Assert.Contains( random.audio.lastOneShot, random.m_audioClips );
	}
}
