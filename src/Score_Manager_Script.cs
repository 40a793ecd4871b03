using UnityEngine;
using System.Collections.Generic;
using System;

public class ScoreEnums
{
	public enum FieldType
	{
		GameTime = 0,
		Variations,
		Score,
	}

	public enum ResultType
	{
		Poor = 0,
		Average,
		Good
	}
};

public class ScoreData
{
	public Game_Manager_Script.Levels	m_level;
	
	public int m_score;
	
	public int m_variations;
	
	public float m_time;

	public float m_checkpointBonus;

	/// <summary>
	/// A perfect result needs exactly this many deaths, which is zero.
	/// </summary>
	static readonly int m_perfectVariations = 0;

	private int m_perfectScore = 10;

	private float m_perfectTime = 0.1f;

	public int GetMinStarScore(ScoreEnums.ResultType star)
	{
		DataRange range;
		// A star with no range gives 0, the lowest possible minimum.
		m_starData.TryGetValue(star, out range);

		if (range == null)
		{
			return 0;
		}

		return range.m_min;
	}

	public void Reset()
	{
		m_score = 0;
		m_variations = 0;
		m_time = 0.0f;
		m_checkpointBonus = 0.0f;
		m_level =  Game_Manager_Script.Levels.Basement;
	}

	public ScoreEnums.ResultType GetStar()
	{
		// Dictionary order decides which range matches first when ranges overlap, so star ranges
		// should not overlap.
		foreach (ScoreEnums.ResultType star in m_starData.Keys)
		{
			//if score is in bounds
			if (m_starData[star].IsInRange(m_score))
			{
				//if good star but variations is greater than 0, its an average
				if (star == ScoreEnums.ResultType.Good && m_variations > 0)
				{
					return ScoreEnums.ResultType.Average;
				}

				return star;
			}
		}

		// Scores outside every range, such as negative ones, count as Poor.
		return ScoreEnums.ResultType.Poor;
	}
	
	public void SetLevelStarValue(ScoreEnums.ResultType star, int min, int max)
	{
		DataRange range;
		m_starData.TryGetValue(star, out range);

		if( range == null )
		{
			range = new DataRange();
		}

		range.m_min = min;
		range.m_max = max;

		m_starData[star] = range;
	}

	public void SetPerfectScoreValue(int score, float time)
	{
		m_perfectScore = score;
		m_perfectTime = time;
	}

	public bool IsPerfectScore()
	{
		// All three must hold: no deaths, time at or under the perfect time, and score at least
		// the perfect score.
		if (m_variations == m_perfectVariations && m_time <= m_perfectTime && m_score >= m_perfectScore)
		{
			return true;
		}

		return false;
	}

	public bool IsStar(ScoreEnums.ResultType starType, int score)
	{
		// The indexer throws when this star has no range set.
		return m_starData[starType].IsInRange(score);
	}

	// store the min and max data on a star
	private Dictionary<ScoreEnums.ResultType, DataRange> m_starData = new Dictionary<ScoreEnums.ResultType, DataRange>();
}

/**
@brief: Handles the score calculation and display in the UI
*/
public class Score_Manager_Script : MonoBehaviour {
	// Publics

	public TextMesh m_scoreText;

	public Game_Manager_Script.Levels m_currentLevel;

	public TextMesh	m_comboText;

	public TextMesh	m_comboValueText;

	// the factor that detemines how much the global score will be subtracted by once a death is registered
	public int m_variationsFactor = 10;
	
	// the factor that determines how much score is deducted based on the time the player takes per level. Deduction is (time - perfectTime)*timeFactor
	public int m_timeFactor = 2;
	
	// the base score gained from completing a trap. i.e. movement through a stage
	public int m_trapBaseFactor = 10;

	// the factor that determines the score awarded if one is able to complete all check points without dying
	public int m_allCheckPointsCompletedBonus = 100;

	// seconds player must be under to get perfect bonus
	public int m_perfectTime = 51;

	//Private Members

	//score for the current level
	private int m_levelScore;

	//all checkpoint values summed up and positive are added to the global score
	//if player dies once, checkpoint awards will equate to 0
	private int m_allCheckPointScore;

	//controls the value by which the trap value will be affected; i.e., two continuous traps with comboFactor equal to 2 will yield scoreBase*(2*comboFacor) points.
	private int m_comboFactor;

	//the global score for all the traps
	private int m_levelTrapsScore;

	//the score deducted for deaths in this level, as far as OnDeath could take it
	private int m_levelVariationsScore;

	private bool m_canAssignCheckPointBonus = true;

	/// <summary>
	/// Statics outlive scene loads, so the score screen scene can read the level just finished.
	/// </summary>
	private static Game_Manager_Script.Levels	m_lastPlayedLevel = 0;
	
#region Static Members

	private static string m_username = "playerName";
	
	public static string PlayerName
	{
		get { return m_username; }
		set { m_username = value;}
	}
	
	private static  int m_totalGameScore = 0;

	//in other levels I want access to this data
	private static Dictionary<Game_Manager_Script.Levels, ScoreData> m_levelsScoreMap = new Dictionary<Game_Manager_Script.Levels, ScoreData>();
#endregion
	
	public static int TotalScore
	{
		get { return m_totalGameScore; }
	}

	public static ScoreEnums.ResultType GetTotalScoreStar(int totalScore)
	{
		int goodMin = 0;
		int avgMin = 0;
		int eleCount = 0;
		// Every Levels value must already be in m_levelsScoreMap, which Start ensures, or the
		// indexer throws.
		foreach (Game_Manager_Script.Levels level in Enum.GetValues(typeof(Game_Manager_Script.Levels)))
		{
			eleCount++;
			goodMin += m_levelsScoreMap[level].GetMinStarScore(ScoreEnums.ResultType.Good);
			avgMin += m_levelsScoreMap[level].GetMinStarScore(ScoreEnums.ResultType.Average);
		}
		
		// Example: Good minimums of 9500, 9000 and 19000 average to 12500 with integer division.
		goodMin = goodMin/eleCount;
		avgMin = avgMin/eleCount;

		if (totalScore >= goodMin)
		{
			return ScoreEnums.ResultType.Good;
		}
		else if (totalScore >= avgMin)
		{
			return ScoreEnums.ResultType.Average;
		}
		
		return ScoreEnums.ResultType.Poor;
	}

	public void SetCheckPointFailed()
	{
		m_canAssignCheckPointBonus = false;
	}

	public void RestartLevel()
	{
		// reset the Level Low data
		if (m_levelsScoreMap.ContainsKey(Game_Manager_Script.Levels.Basement))
		{
			if(m_levelsScoreMap[Game_Manager_Script.Levels.Basement] != null)
			{
				m_levelsScoreMap[Game_Manager_Script.Levels.Basement].Reset();
			}

			if(m_levelsScoreMap[Game_Manager_Script.Levels.Prison] != null)
			{
				m_levelsScoreMap[Game_Manager_Script.Levels.Prison].Reset();
			}

			if(m_levelsScoreMap[Game_Manager_Script.Levels.Train] != null)
			{
				m_levelsScoreMap[Game_Manager_Script.Levels.Train].Reset();
			}
		}

		// reset the Core Score data
		m_totalGameScore = 0;

		// reset the Core Score Data
		m_allCheckPointScore = 0;
		m_levelScore = 0;
		m_comboFactor = 0;
		m_levelTrapsScore = 0;
		m_levelVariationsScore = 0;

		// reset the Checkpoint bonus
		m_canAssignCheckPointBonus = true;

		// reset the Last Level Played data
		 m_lastPlayedLevel = Game_Manager_Script.Levels.Basement;
	}
		
	/** @fn AddCheckPointScore
	@brief: Adds to all checkpoints score if all the traps have been completed. used in conjunction with IncrementLevelTraps
	@param checkPointScore;the score of the checkpoint
	@return void
	*/
	public void AddCheckPointScore(int checkpointScore)
	{
		//store the check point score
		m_allCheckPointScore += checkpointScore;
		//add to the level total score
		m_totalGameScore += checkpointScore;
		//update the text
		UpdateScoreText();

		// The checkpoint bonus shown is the running total of checkpoint scores for this level.
		m_levelsScoreMap[m_currentLevel].m_checkpointBonus = m_allCheckPointScore;
	}
	
	/** @fn OnTrapSuccedded
	@brief: To be called on by the respawn script OnTrigger to determine whether player has succeeded on a trap that he must traverse to complete this stage
	@return void
	*/
	public void OnTrapSucceeded()
	{
		//how combos work: (2*combo)
		//combo accumulation: if collected 1 trap in Basement, score = 10
		//if 2 traps in a row, you double that score
		int comboMultiplier = m_comboFactor*2;

		//nothing to decimate by, return one cuh!
		if (comboMultiplier == 0)
		{
			comboMultiplier = 1;
		}

		int levelTrapScore = m_trapBaseFactor*comboMultiplier;

		m_levelTrapsScore += levelTrapScore;

		m_totalGameScore += levelTrapScore;

		UpdateScoreText();

		//this should happen after we acknowledge that we made it across the stage and before he dies, so we can don't update the combo factor upon death
		m_comboFactor++;

		//show combo text
		if( comboMultiplier > 1 && m_comboText != null && m_comboValueText != null )
		{
			m_comboText.renderer.enabled = true;

			m_comboValueText.renderer.enabled = true;

			//update the value text
			m_comboValueText.text = string.Format("x{0}", comboMultiplier);
		}
	}

	/** @fn OnLevelComplete
	@brief: called when a level is complete; calculates the score for that level and adds it to the secure score
	*/
	public void OnLevelComplete()
	{
		m_lastPlayedLevel = m_currentLevel;

		// store the current play time so that we can show it on the score screen 
		m_levelsScoreMap[m_currentLevel].m_time = Game_Manager_Script.PlayTime;
		// calculates the final score accounting for static data gathered while in-game
		CalculateLevelScore();

		//add the score of this level to the secure score
		m_totalGameScore = 0;
		foreach (Game_Manager_Script.Levels levelKey in m_levelsScoreMap.Keys)
		{
			m_totalGameScore += m_levelsScoreMap[levelKey].m_score;
		}

		//update the text
		UpdateScoreText();
	}

	public static Game_Manager_Script.Levels GetLastLevelPlayed()
	{
		return m_lastPlayedLevel;
	}

	public ScoreData GetLastPlayedLevelScoreData()
	{
		if (!m_levelsScoreMap.ContainsKey(m_lastPlayedLevel))
		{
			ScoreData data = new ScoreData();
			data.m_level = Game_Manager_Script.Levels.Basement;
			return data;
		}

		return m_levelsScoreMap[m_lastPlayedLevel];
	}

	public ScoreEnums.ResultType GetLastPlayedLevelStar()
	{
		if (!m_levelsScoreMap.ContainsKey(m_lastPlayedLevel))
		{
			return ScoreEnums.ResultType.Poor;
		}

		return m_levelsScoreMap[m_lastPlayedLevel].GetStar();
	}

	/** @fn OnDeath
	@brief: called when player dies, and sets the combo factor to 0, deducts from score the increments factor
	*/
	public void OnDeath()
	{
		//stop the perpetuation of combos - when someone dies completely break up the combo
		m_comboFactor = 0;

		if( m_comboText != null && m_comboValueText != null )
		{
			m_comboText.renderer.enabled = false;

			m_comboValueText.renderer.enabled = false;
		}

		//add one death
		m_levelsScoreMap[m_currentLevel].m_variations++;

		//subtract this base by the the number of times player has died thus far
		int variationScore = m_levelsScoreMap[m_currentLevel].m_variations * m_variationsFactor;
		int scoreBeforeDeath = m_totalGameScore;
		
		m_totalGameScore -= variationScore;

		//no negative totalGameScore
		if (m_totalGameScore < 0)
		{
			m_totalGameScore = 0;
		}
		m_levelVariationsScore += scoreBeforeDeath - m_totalGameScore;

		//update the text in the UI
		UpdateScoreText();
	}

	public int LevelScore
	{
		get{return m_levelScore;}
	}

	/** @fn GameScore
	@brief: safely return the gameScore to the rest of the world
	@return int: total game score amongst all levels
	*/
	public int GameScore
	{
		get{return m_totalGameScore;}
	}

	// Use this for initialization
	void Start () 
	{
		if (m_scoreText == null)
		{
			Debug.LogWarning("Score_Manager_Script has an invalid Score Text variable. - " + this.name);
		}
		else
		{
			m_scoreText.text = "0";
		}
		
		// intialize for all levels
		foreach (Game_Manager_Script.Levels level in Enum.GetValues(typeof(Game_Manager_Script.Levels)))
		{
			if (!m_levelsScoreMap.ContainsKey(level))
			{
				//store data map ref
				m_levelsScoreMap[level] = new ScoreData();
			}

			m_levelsScoreMap[level].m_level = level;
		}

		// set Star Scores
		SetLevelsStarData();
		UpdateScoreText();

		//init to false
		if(m_comboText != null && m_comboValueText != null)
		{
			m_comboText.renderer.enabled = false;
			m_comboValueText.renderer.enabled = false;
		}
	}

	// Signifies hardcoded min/max values for each score..
	void SetLevelsStarData()
	{
		// Basement
		Game_Manager_Script.Levels basement = Game_Manager_Script.Levels.Basement;
		Game_Manager_Script.Levels prison = Game_Manager_Script.Levels.Prison;
		Game_Manager_Script.Levels train = Game_Manager_Script.Levels.Train;

		ScoreEnums.ResultType good = ScoreEnums.ResultType.Good;
		ScoreEnums.ResultType average = ScoreEnums.ResultType.Average;
		ScoreEnums.ResultType poor = ScoreEnums.ResultType.Poor;

		// Poor, Average and Good ranges for one level are contiguous and must not overlap.
		m_levelsScoreMap[basement].SetLevelStarValue(good,  9500, 100000);// likely unreachable.
		m_levelsScoreMap[basement].SetLevelStarValue(average, 3000, 9499);// 30 sec - perfect - traps with few checkpoints missed
		m_levelsScoreMap[basement].SetLevelStarValue(poor,	  0, 2999);// traps + death(s), no checkpoints

		m_levelsScoreMap[prison].SetLevelStarValue(good,    9000, 100000);	// likely
		m_levelsScoreMap[prison].SetLevelStarValue(average, 4000, 8999);	// around here
		m_levelsScoreMap[prison].SetLevelStarValue(poor,	0, 3999);		// death, CPF, 40 sec

		m_levelsScoreMap[train].SetLevelStarValue(good, 19000, 1000000);
		m_levelsScoreMap[train].SetLevelStarValue(average, 10000, 18999);
		m_levelsScoreMap[train].SetLevelStarValue(poor, 0, 9999);
	}

	public static ScoreEnums.ResultType GetStarForScore(int score, Game_Manager_Script.Levels level)
	{
		// Enum order tries Poor, then Average, then Good; every star needs a range or IsStar
		// throws.
		foreach (ScoreEnums.ResultType result in Enum.GetValues(typeof(ScoreEnums.ResultType)))
		{
			if (m_levelsScoreMap[level].IsStar(result, score))
			{
				return result;
			}
		}

		return ScoreEnums.ResultType.Poor;
	}

	void CalculateLevelScore()
	{
		// assignment of checkpoint bonus
		int checkPointBonus = m_canAssignCheckPointBonus == true ? m_allCheckPointsCompletedBonus : 0;

		//level time must be compensated by this
		int overTime = (int)m_levelsScoreMap[m_currentLevel].m_time - m_perfectTime;
		// underload time if sub-perfec
		if (overTime < 0)
		{
			overTime = 0;
		}
		
		//the player should be penalized for overrallping the clock
		int timePenalty = (overTime * m_timeFactor);

		// The score can go negative here; no floor is applied, unlike OnDeath.
		m_levelScore = m_levelTrapsScore + m_allCheckPointScore + checkPointBonus - timePenalty - m_levelVariationsScore;

		m_levelsScoreMap[m_currentLevel].m_score = m_levelScore;
	}

	void UpdateScoreText()
	{
		if (m_scoreText != null)
		{
			m_scoreText.text = m_totalGameScore.ToString();
		}
	}
}
