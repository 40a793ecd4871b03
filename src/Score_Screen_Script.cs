using UnityEngine;
using System.Collections.Generic;
using System;

/*!
 * \class Score_Screen_Script
 * \note This is the class that handles the score screen for each level.
 */
public class Score_Screen_Script : MonoBehaviour
{
	/*! Solely to check whether index is valid. */
	private int m_currentIndex = -1;

#region Public Members

	/*! This object is to get the score and time from the Score Data Script, the level is responsible for accessing it. */
	public Score_Manager_Script	m_scoreManagerScript;

	/*! These are all the TextMesh values for the data in scene. */
	public TextMesh		m_scoreValueText;
	public TextMesh		m_variationsValueText;
	public TextMesh		m_timeValueText;
	public TextMesh		m_checkpointBonusValueText;

	/*! This is the title text at the top of the screen. */
	public TextMesh		m_levelNameText;
	public TextMesh		m_totalScoreValueText;

	/*! The menu that is hidden while the stars are shown. */
	public Main_Menu_Script	m_menu;

	/*! This is the collection of strings to show on the top of the screen above the score. */
	public List<string>						m_scoreTitleText = new List<string>();
	/*! This is the collection of next level names to load after. */
	public List<string>						m_nextLevelNames = new List<string>();

	/*! This is a collection of star objects that we will toggle the renderers of to show which star will be earned. */
	public List<GameObject> m_starObject = new List<GameObject>();

	/*! This contains all particle systems that are attached to each star object currently existing in the scene. */
	public List<ParticleSystem> m_starParticleSystems = new List<ParticleSystem>();

	/*! These are all the backgrounds, right now there are three backgrounds for each level. */
	public List<Renderer>	m_backgrounds = new List<Renderer>();

	/*! A collection of colours set in the editor to change certain components in the level that want to be changed relative to which score. */
	public List<Color>	m_levelColours = new List<Color>();

	/*! This is a collection of 4 texts below the score values that contain score and value text, we want to colour it how we want it to. */
	public List<TextMesh>	m_staticText = new List<TextMesh>();

	/*! This is the next level to load after we have viewed the score. */
	private string m_nextLevel;

	/*! This is a temporary variable that stores a time to use for starting the animation.. */
	private float m_timer;

	/*! This is a helper bool to avoid running any code when its unecessary. */
	private bool m_starAnimEnded;
#endregion

#region Private Members

	/*! This is a list of indices to show the star animation only depending on which star level was achieved. */
	private List<int>	m_starIndexToShow = new List<int>();
#endregion

	public string GetNextSceneName()
	{
		return m_nextLevel;
	}

	void Start()
	{	
		m_timer = Time.time;

		m_starIndexToShow.Clear();
		
		if( m_menu != null )
		{
			m_menu.ShowMenu(false);
		}

		//error checking
		if (m_scoreManagerScript == null)
		{
			Debug.LogError("Score_Data_Script is missing a reference to the Score Manager Script - " + this.name);
		}
		
		foreach (GameObject star in m_starObject)
		{
			if (star.renderer != null)
			{
				star.renderer.enabled = false;
			}
		}

		ScoreData lastPlayedScoreData = m_scoreManagerScript.GetLastPlayedLevelScoreData();
		ScoreEnums.ResultType earnedStar = m_scoreManagerScript.GetLastPlayedLevelStar();

		int index = 0;

		// More grandiouse for higher scores
		foreach (ScoreEnums.ResultType resultType in Enum.GetValues(typeof(ScoreEnums.ResultType)))
		{
			// Stars from Poor up to the earned one are queued, so Good shows three stars in turn.
			if (index >= m_starObject.Count || resultType > earnedStar)
			{
				break;
			}

			if (resultType == earnedStar)
			{
				// The earned star's sound plays only if its index is within the list.
				if (index < m_starObject.Count)
				{
					AudioSource source = m_starObject[index].GetComponent<AudioSource>();
					if (source != null)
					{
						source.audio.Play();
					}
				}
			}

			m_starIndexToShow.Add(index);

			index++;
		}

		int curLevelIndex = (int)lastPlayedScoreData.m_level;
		Color levelColour = Color.white;

		// The level enum value picks the colour, background and title; a value out of range falls
		// back to white.
		if( curLevelIndex >= 0 && curLevelIndex < m_levelColours.Count )
		{
			levelColour = m_levelColours[curLevelIndex];
		}
		
		//error checking
		if (m_scoreValueText != null)
		{
			m_scoreValueText.text = lastPlayedScoreData.m_score.ToString();
			m_scoreValueText.renderer.material.color = levelColour;
		}
		
		if (m_variationsValueText != null)
		{
			m_variationsValueText.text = Game_Manager_Script.Variations.ToString();
			m_variationsValueText.renderer.material.color = levelColour;
		}
		
		if (m_timeValueText != null)
		{
			m_timeValueText.text = Game_Manager_Script.TotalTimeText;
			m_timeValueText.renderer.material.color = levelColour;
		}

		//error checking
		if( m_totalScoreValueText != null )
		{
			m_totalScoreValueText.text = Score_Manager_Script.TotalScore.ToString();
			m_totalScoreValueText.renderer.material.color = levelColour;
		}

		if( m_checkpointBonusValueText != null )
		{
			m_checkpointBonusValueText.text = lastPlayedScoreData.m_checkpointBonus.ToString();
			m_checkpointBonusValueText.renderer.material.color = levelColour;
		}

		//error checking
		foreach( TextMesh txt in m_staticText )
		{
			txt.renderer.material.color = levelColour;
		}


		//set appropriate background base on the current lvel index
		int count = 0;
		foreach( Renderer background in m_backgrounds )
		{
			if( background != null )
			{
				// Only the background whose position matches the level index is shown; the rest
				// are hidden.
				background.enabled = curLevelIndex == count;
			}

			++count;
		}
		
		if ( m_levelNameText != null )
		{
			//title
			if( m_scoreTitleText.Count <= curLevelIndex )
			{
				Debug.LogError("Score_Screen_Script has an invalid Score Title Text for the current level - " + lastPlayedScoreData.m_level );
			}
			else
			{
				m_levelNameText.text = m_scoreTitleText[curLevelIndex];
			}
		}
		//next level
		if( m_nextLevelNames.Count <= curLevelIndex )
		{
			Debug.LogError("Score_Screen_Script has an invalid Next Level Name for the current level - " + lastPlayedScoreData.m_level );
		}
		else
		{
			m_nextLevel = m_nextLevelNames[curLevelIndex];
		}
	}

	void Update()
	{
		//don't update if done already
		if (m_starAnimEnded)
		{
			return;
		}

		float timerSinceLastEvent = Time.time - m_timer;

		if (m_currentIndex < 0)
		{
			//added a small delay here
			if (timerSinceLastEvent >= 0.2f)
			{
				m_currentIndex = 0;
				
				//reset the timer
				m_timer = Time.time;
			}
		}
		else if (timerSinceLastEvent >= 1.0f)
		{
			//we are at the final very event, terminate
			if( m_currentIndex == m_starIndexToShow.Count )
			{
				m_starAnimEnded = true;

				if( m_menu != null )
				{
					m_menu.ShowMenu(true);
				}
			}
			else
			{
				int indexInList = m_starIndexToShow[m_currentIndex];

				//turn on the star
				if( indexInList < m_starObject.Count )
				{
					if( m_starObject[indexInList].renderer != null )
					{
						m_starObject[indexInList].renderer.enabled = true;
					}

				}

				//play the particle attached
				if (indexInList < m_starParticleSystems.Count)
				{
					m_starParticleSystems[indexInList].Play();
				}

				++m_currentIndex;
			}

			//reset the timer
			m_timer = Time.time;
		}
	}
}
