/*
 * Keeps the run-wide counters in static fields so they outlive scene loads: the death count shown
 * as "variations", the current level's play time and the accumulated total time. Per-scene fields
 * hold the text displays and collaborators. Start subscribes IncreaseVariation to the player's
 * death event and zeroes the level time. Update advances the clock only while Time.timeScale is
 * exactly 1 and handles the Escape and Space keys. SetLevelTime folds the level time into the
 * total and should run once at level end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game manager class used to store cross-scene information such as player variations, time and total time
/// </summary>
public class Game_Manager_Script : MonoBehaviour
{
    public enum Levels
    {
        Basement = 0,
        Prison = 1,
        Train = 2
    }

    public enum AudioState
    {
        Mute = 0,
        UnMute = 1,
        MaxVolume = 2,
        HalfVolume = 3,
        QuarterVolume = 4
    }

    public TextMesh m_variationsText = null;
    public TextMesh m_timeDisplay = null;
    public Player_Controller_Script m_playerScript = null;
    public string m_nextSceneName = "Level_Select";
    public Score_Manager_Script m_scoreManager = null;
    public Pause_Script m_pauseScript = null;
    public Camera m_mainCamera = null;

    private static int m_noofVariations = 0;
    private static float m_totalPlayedTime = 0;
    private static float m_playTime = 0;
    private static string m_totalTimeAsString = string.Empty;

    public List<AudioSource> m_backgroundMusic = new List<AudioSource>();

    public static int Variations
    {
        get { return m_noofVariations;  }
        set { m_noofVariations = value;  }
    }

    public static float TotalTime
    {
        get { return m_totalPlayedTime; }
    }

    public static string TotalTimeText
    {
        get { return m_totalTimeAsString; }
    }

    public static float PlayTime
    {
        get{ return m_playTime; }
    }

    /// <summary>
    /// Adds the current level time to the total without clearing it, so a second call in the same
    /// level adds it again.
    /// </summary>
    public void SetLevelTime()
    {
        m_totalPlayedTime += m_playTime;
    }

    public void ResetTime()
    {

        m_playTime = 0;
        m_totalPlayedTime = 0;
    }

    public void Restart()
    {
        ResetTime();
        m_noofVariations = 0;
    }

    /// <summary>
    /// Any scale other than exactly 1 counts as paused, so a slowed 0.5 scale also stops the clock
    /// in Update.
    /// </summary>
    public bool IsGamePaused()
    {
        return ( Time.timeScale != 1 );
    }

    public void IncreaseVariation()
    {
        m_noofVariations++;
        if ( m_variationsText != null )
        {
            m_variationsText.text = m_noofVariations.ToString();
        }
    }

    public void SetBackgroundMusic( AudioState state )
    {
        // Mute and UnMute touch only the mute flag, and the volume states touch only the volume,
        // so unmuting brings back whatever volume was last set.
        foreach ( AudioSource source in m_backgroundMusic )
        {
            if ( state == AudioState.Mute )
            {
                source.mute = true;
            }
            else if ( state == AudioState.UnMute )
            {
                source.mute = false;
            }
            else if ( state == AudioState.HalfVolume )
            {
                source.volume = 0.5f;
            }
            else if ( state == AudioState.QuarterVolume )
            {
                source.volume = 0.25f;
            }
            else if ( state == AudioState.MaxVolume )
            {
                source.volume = 1.0f;
            }
        }
    }

	// Use this for initialization
	void Start () 
	{
        if ( m_playerScript == null )
        {
            // Invalid player reference
            Debug.LogError("GAME MANAGER SCRIPT HAS AN INVALID PLAYER CONTROLLER SCRIPT REFERENCE!");
        }

        m_playerScript.m_onDeathEvent += IncreaseVariation;
        // Only the level time is cleared here; the total and the variation count keep their values
        // from earlier scenes.
        m_playTime = 0.0f;

        if ( m_variationsText != null )
        {
            m_variationsText.text = m_noofVariations.ToString();
        }
	}

    public void ResetLevel()
    {
        if ( m_scoreManager != null )
        {
            m_scoreManager.RestartLevel();
            m_noofVariations = 0;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // GetKey is true on every frame the key is held, so PauseGame is requested repeatedly
        // while Escape stays down, and only when the main camera is assigned and enabled.
        if ( Input.GetKey( KeyCode.Escape ) )
        {
            if ( m_mainCamera != null && m_mainCamera.enabled != false )
            {
                if ( m_pauseScript != null )
                {
                    m_pauseScript.PauseGame();
                }
            }
        }

        if ( Input.GetKeyDown( KeyCode.Space ) )
        {
            if ( !string.IsNullOrEmpty( m_nextSceneName ) )
            {
                // Space loads the next scene once per press from any state, including while paused.
                Application.LoadLevel( m_nextSceneName );
            }
            else
            {
                Debug.LogWarning( "Game_Manager_Script::Update attempted to load next scene when no scene name has been assigned." );
            }
        }

        if ( !IsGamePaused() && m_timeDisplay != null )
        {
            // Time.deltaTime is scaled time, and paused frames are already skipped by the check
            // above.
            m_playTime += Time.deltaTime;

            int seconds = Mathf.RoundToInt( m_playTime );

            // Example: 3725.4 seconds rounds to 3725, giving 3725 / 3600 = 1 hour, 125 / 60 = 2
            // minutes and 125 % 60 = 5 seconds, shown as "1:2:5" because the fields are not
            // zero-padded.
            int hours = seconds / 3600;
            int minutes = ( seconds % 3600 ) / 60;
            int secs = ( seconds % 3600 ) % 60;

            m_timeDisplay.text = string.Format( "{0}:{1}:{2}", hours, minutes, secs );

            // Read by other scenes through TotalTimeText; it holds the last displayed level time,
            // not m_totalPlayedTime.
            m_totalTimeAsString = m_timeDisplay.text;
        }
	}
}
