/*
 * Submits the player's level score and total game score to Playtomic leaderboards when the player
 * enters this trigger. It then fetches the current level's board and caches the rows for the
 * leaderboard screen. OnTriggerEnter first folds the level time into the game manager's total.
 * Only if Playtomic was enabled in the main menu does it start SaveScore, which saves, waits and
 * chains ListScores, alongside SaveTotalScore for the game-wide board. The cache and the current
 * board name are static, so they survive the scene change to the screen that reads them through
 * GetLeaderboardData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wrapper class for the Playtomic service Leader board system
/// </summary>
public class Leaderboard_Script : MonoBehaviour 
{
    private const string m_mainLeaderboardName = "TheButtonAffair";
    public Score_Manager_Script m_scoreManager = null;
    public Game_Manager_Script m_gameManager = null;

    public Game_Manager_Script.Levels m_currentLevel;

    private static int m_currentScore = 0;
    /// <summary>
    /// Static, so the last reported board stays selected across scene loads; Start falls back to
    /// the first level's board only while this is empty.
    /// </summary>
    private static string m_currentLeaderboard = string.Empty;
    private string m_username;
    private static string m_buildName = "Feb2013";

    /// <summary>
    /// Filled in Start, so calling ReportScore before Start would find no key and throw.
    /// </summary>
    private Dictionary<Game_Manager_Script.Levels, string> m_leaderboardLevelNameMap = new Dictionary<Game_Manager_Script.Levels, string>(); // Maps level leader boards to each scene

    /// <summary>
    /// Holds one cached result per level, and a new listing replaces that level's entry wholesale.
    /// </summary>
    private static Dictionary<Game_Manager_Script.Levels, Leaderboard_Data> m_leaderboardData = new Dictionary<Game_Manager_Script.Levels, Leaderboard_Data>();

    // Use this for initialization
    void Start () 
    {
        if ( m_scoreManager == null )
        {
            Debug.LogWarning( "Leaderboard_Script has invalid Score Manager - " + this.name );
        }

        if ( m_gameManager == null )
        {
            Debug.LogWarning( "Leaderboard_Script has invalid Game Manager - " + this.name );
        }

        m_leaderboardLevelNameMap[ Game_Manager_Script.Levels.Basement ] = "Level1";
        m_leaderboardLevelNameMap[ Game_Manager_Script.Levels.Prison ] = "Level2";
        m_leaderboardLevelNameMap[ Game_Manager_Script.Levels.Train ] = "Level3";
        // Each saved score is named with the build tag, an underscore and the player's name.
        m_username = string.Format( "{0}_{1}", m_buildName, Score_Manager_Script.PlayerName );

        if ( string.IsNullOrEmpty( m_currentLeaderboard ) )
        {
            m_currentLeaderboard = m_leaderboardLevelNameMap[ Game_Manager_Script.Levels.Basement ]; // Default
        }
    }

    public void ReportScore( int points, Game_Manager_Script.Levels level )
    {
        m_currentScore = points;
        // Recording the board here makes the ListScores call chained after SaveScore list this
        // level's board.
        m_currentLeaderboard = m_leaderboardLevelNameMap[ level ];

        StartCoroutine( SaveScore( m_leaderboardLevelNameMap[ level ], points ) );
    }

    public void ReportTotalGameScore()
    {
        StartCoroutine( SaveTotalScore() );
    }

    public Leaderboard_Data GetLeaderboardData( Game_Manager_Script.Levels level )
    {
        if ( m_leaderboardData.ContainsKey( level ) )
        {
            return m_leaderboardData[ level ];
        }

        // Null means no listing has succeeded for that level yet in this run.
        return null;
    }

    void OnTriggerEnter( Collider other )
    {
        if ( other.tag != "Player" )
        {
            return;
        }

        // Runs even when Playtomic is off, so the total time still grows.
        m_gameManager.SetLevelTime();

        if ( Main_Menu_Script.IsPlaytomicEnabled )
        {
            ReportScore( m_scoreManager.LevelScore, m_currentLevel );
            ReportTotalGameScore();
        }
    }

    IEnumerator SaveScore( string boardName, int points )
    {
        // Use coroutines and yields when waiting for a request
        // to return as this prevents blocking the main thread!

        // Create the score object we will save
        Playtomic_PlayerScore score = new Playtomic_PlayerScore();

        // Assign the score name and value
        score.Name = m_username;
        score.Points = points;

        // Waits for the nested save coroutine to finish before its response is read by name.
        yield return StartCoroutine( Playtomic.Leaderboards.Save( boardName, score, true, true, true ) );

        // find the response that Playtomic sent
        Playtomic_Response saveres = Playtomic.Leaderboards.GetResponse( "Save" );

        if ( saveres.Success )
        {
            Debug.Log( "Platomic Score saved!" );
        }
        else
        {
            Debug.Log( "Platomic Score failed to save because of " + saveres.ErrorCode + ": " + saveres.ErrorDescription );
        }

        // Listing runs after the save finishes, whether it succeeded or failed.
        yield return StartCoroutine( ListScores() );
    }

    IEnumerator SaveTotalScore()
    {
        // Use coroutines and yields when waiting for a request
        // to return as this prevents blocking the main thread!

        // Create the score object we will save
        Playtomic_PlayerScore score = new Playtomic_PlayerScore();

        // Assign the score name and value
        score.Name = m_username;
        // The game-wide score is read from the score manager when the coroutine starts, before it
        // first yields.
        score.Points = m_scoreManager.GameScore;

        yield return StartCoroutine( Playtomic.Leaderboards.Save( m_mainLeaderboardName, score, true, true, false ) );

        // find the response that Playtomic sent
        Playtomic_Response saveres = Playtomic.Leaderboards.GetResponse( "Save" );

        if ( saveres.Success )
        {
            Debug.Log( "Platomic Score saved!" );
        }
        else
        {
            Debug.Log( "Platomic Score failed to save because of " + saveres.ErrorCode + ": " + saveres.ErrorDescription );
        }
    }

    IEnumerator SaveAndListScores(){

        // Create the score object we will save
        Playtomic_PlayerScore score = new Playtomic_PlayerScore();

        // Assign the score name and value
        score.Name = m_username;
        score.Points = m_currentScore;

        // save the score and list scores at the same time
        yield return StartCoroutine( Playtomic.Leaderboards.SaveAndList( m_mainLeaderboardName, score, true, "alltime", 8, true ) );

        Playtomic_Response response = Playtomic.Leaderboards.GetResponse( "SaveAndList" );

	    if ( response.Success )
        {
		    Debug.Log( "Scores listed successfully: " + response.NumItems + " in total, " + response.Scores.Count + " returned" );

            m_leaderboardData[ m_currentLevel ] = new Leaderboard_Data();

            for ( int currIndex = 0; currIndex < response.Scores.Count; ++currIndex )
            {
                m_leaderboardData[ m_currentLevel ].m_index.Add( currIndex + 1 );
                m_leaderboardData[ m_currentLevel ].m_names.Add( response.Scores[ currIndex ].Name );
                m_leaderboardData[ m_currentLevel ].m_scores.Add( response.Scores[ currIndex ].Points.ToString() );

                m_leaderboardData[ m_currentLevel ].m_stars.Add( Score_Manager_Script.GetStarForScore( (int)response.Scores[ currIndex ].Points, m_currentLevel ) );
            }
        }
        else
        {
            Debug.Log( "Score failed to save or failed to list because of " + response.ErrorCode + ": " + response.ErrorDescription );
        }
    }

    IEnumerator ListScores(){

        Debug.Log( "Listing scores" );

        // OnTriggerEnter calls ReportScore with m_currentLevel, so the board listed here and the
        // key the rows are stored under refer to the same level.
        yield return StartCoroutine( Playtomic.Leaderboards.List( m_currentLeaderboard, true, "alltime", 1, 20, false ) );

	    Playtomic_Response listres = Playtomic.Leaderboards.GetResponse( "List" );

	    if ( listres.Success )
        {
		    Debug.Log( "Scores listed successfully: " + listres.NumItems + " in total, " + listres.Scores.Count + " returned" );

            // A fresh record replaces any earlier rows, so a shorter list leaves no stale entries.
            m_leaderboardData[ m_currentLevel ] = new Leaderboard_Data();

            for ( int currIndex = 0; currIndex < listres.Scores.Count; ++currIndex )
            {
                // The rank is the 1-based position in the returned list; for example, the third
                // entry gets 3.
                m_leaderboardData[ m_currentLevel ].m_index.Add( currIndex + 1 );
                m_leaderboardData[ m_currentLevel ].m_names.Add( listres.Scores[ currIndex ].Name );
                m_leaderboardData[ m_currentLevel ].m_scores.Add( listres.Scores[ currIndex ].Points.ToString() );

                // Each listed score is rated for this level by the score manager.
                m_leaderboardData[ m_currentLevel ].m_stars.Add( Score_Manager_Script.GetStarForScore( (int)listres.Scores[ currIndex ].Points, m_currentLevel ) );

                Debug.Log( listres.Scores[currIndex].Name + ": " + listres.Scores[currIndex].Points );
            }
        }
        else
        {
            // On failure, the previously cached rows for the level stay as they were.
            Debug.Log( "Score list failed to load because of " + listres.ErrorCode + ": " + listres.ErrorDescription );
        }
    }
}
