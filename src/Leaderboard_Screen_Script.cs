/*
 * Fills preset on-screen rows with the leaderboard entries cached for the last level played. It
 * also defines the row record, which uses parallel lists for rank, name, score and star rating.
 * All the work happens once in Start; if nothing has been cached for that level, the screen stays
 * as placed in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class used to store information required to populate the leader board
/// </summary>
public class Leaderboard_Data
{
    /// <summary>
    /// The four lists are parallel: entry i of each one belongs to the same row.
    /// </summary>
    public List<ScoreEnums.ResultType> m_stars = new List<ScoreEnums.ResultType>();
    public List<int> m_index = new List<int>();
    public List<string> m_names = new List<string>();
    public List<string> m_scores = new List<string>();
}

/// <summary>
/// Script class responsible for populating the leader board using the Leaderboard_Script class
/// </summary>
public class Leaderboard_Screen_Script : MonoBehaviour 
{
    public Leaderboard_Script m_leaderboardScript = null;
    public List<Star_Set> m_stars = new List<Star_Set>();
    public List<TextMesh> m_numbers = new List<TextMesh>();
    public List<TextMesh> m_names = new List<TextMesh>();
    public List<TextMesh> m_scores = new List<TextMesh>();

	// Use this for initialization
	void Start () 
    {
	    if ( m_leaderboardScript == null )
        {
            Debug.LogError("Leaderboard Screen Script has an invalid reference to the leaderboard script - " + this.name );
            return;
        }

        Leaderboard_Data data = m_leaderboardScript.GetLeaderboardData( Score_Manager_Script.GetLastLevelPlayed() );

        if ( data == null )
        {
            return;
        }

        // The row count comes from the data, and each slot list is bounds-checked on its own, so
        // rows beyond the placed slots are dropped.
        for ( int index = 0; index < data.m_index.Count; ++index )
        {
            if ( index < m_numbers.Count )
            {
                m_numbers[ index ].text = data.m_index[ index ].ToString();
            }

            if ( index < m_names.Count )
            {
                m_names[ index ].text = data.m_names[ index ];
            }

            if ( index < m_scores.Count )
            {
                m_scores[ index ].text = data.m_scores[ index ];
            }

            if ( index < m_stars.Count )
            {
                if ( data.m_stars[ index ] == ScoreEnums.ResultType.Good )
                {
                    m_stars[ index ].ShowAll();
                }
                else
                {
                    // Lights stars from 0 up to the rating's integer value, capped at three; for
                    // example, a value of 1 lights stars 0 and 1, and a negative value lights
                    // none.
                    int stars = (int)data.m_stars[index];

                    for ( int starCount = 0; starCount < 3; ++starCount )
                    {
                        if ( starCount <= stars )
                        {
                            m_stars[ index ].ShowStar( starCount );
                        }
                    }
                }
            }
        }
	}

	// Update is called once per frame
	void Update () 
    {

	}
}
