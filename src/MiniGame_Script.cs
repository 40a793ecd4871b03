/*
 * Runs a timed memory minigame at checkpoints. StartMiniGame shows a random row of arrow markers
 * on a separate camera and hides them after a display delay. The player then re-enters the
 * directions with the arrow or WASD keys while a countdown runs. Update drives UpdateMiniGame each
 * frame while Running, and MiniGameCompleted fires when the last slot is filled or time runs out,
 * then scores or fails the checkpoint. After m_onCompletedTime the Completed branch restores the
 * game camera, either respawns the player or sets the ending state, and raises
 * m_onCheckpointEnded; Start must run first because it fills the direction map and captures the
 * timer text scale.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class MiniGame_Script : MonoBehaviour {
	/// <summary>
	/// Per-checkpoint settings handed to StartMiniGame; m_totalTime and m_combinationDisplayTime
	/// are durations in seconds that StartMiniGame turns into absolute times.
	/// </summary>
	public class MiniGameData {
		public CheckPoint_Script m_checkpointScript = null;
		public Vector3 m_checkpointPosition = Vector3.zero;
		public int m_combinations = 3;
		public float m_totalTime = 10;
		public float m_combinationDisplayTime = 5;
		public int m_scoreFactor = 10;
		public Player_Controller_Script.State m_minigameEndedPlayerState = Player_Controller_Script.State.PosCheckpoint;
	};
	public delegate void OnCheckpointEnded(bool succeeded);

	enum State {
		Idle,
		Running,
		Completed
	};

	enum Combinations {
		Up,
		Down,
		Left,
		Right,
		/// <summary>
		/// Noof counts the directions and serves as the exclusive upper bound for the random pick;
		/// it has no entry in m_directionMap.
		/// </summary>
		Noof
	};

	public float m_onCompletedTime = 1.0f;
	public GameObject m_cursorLight;
	public GameObject m_cursorDark;
	public GameObject m_fail;
	public GameObject m_checkpoint;
	/// <summary>
	/// Marker objects showing the target sequence; index i here pairs with index i in m_userInput,
	/// so both lists are expected to have the same length.
	/// </summary>
	public List<GameObject> m_combinations = new List<GameObject>();
	public List<GameObject> m_userInput = new List<GameObject>();
	public TextMesh m_timerText;
	public Camera m_miniGameCamera;
	public Camera m_gameCamera;
	public Player_Controller_Script m_playerScript;
	public Score_Manager_Script m_scoreManagerScript;
	public Game_Manager_Script m_gameManagerScript;
	public AudioClip m_failAudio;
	public AudioClip m_successAudio;
	public AudioClip m_keyAudio;
	public List<AudioClip> m_timerAudioClips = new List<AudioClip>();
	public AudioSource m_timerSource;
	public AudioSource m_ambienceSource;
	public float m_textTimerScaleFactor = 0.01f;
	public float m_textTimerScaleDelta = 0.3f;
	public Respawn_Script m_respawnScript;
	private int m_audioTimerIndex = 0;

	private State m_currentState = State.Idle;
	private float m_combinationDisplayTime = 5.0f;
	/// <summary>
	/// Absolute deadline measured in Time.time seconds, not a duration.
	/// </summary>
	private float m_totalTime = 0.0f;
	private float m_cursorTimer = 0.0f;
	/// <summary>
	/// Time.time when the current phase began: game start while Running, which drives the display
	/// delay, and completion while Completed, which drives the hand-back delay.
	/// </summary>
	private float m_timer = 0.0f;
	private float m_initialTime = 0.0f;
	private int m_noofCombinations = 0;
	private int m_miniGameFactor = 10;
	private int m_cursorIndex = 0;
	private Player_Controller_Script.State m_minigameEndedPlayerState = Player_Controller_Script.State.PosCheckpoint;
	private Vector3 m_checkpointPosition;
	private CheckPoint_Script m_checkpointScript;
	/// <summary>
	/// One flag per m_userInput slot, true when the key entered there matched the target; only the
	/// first m_noofCombinations flags decide success.
	/// </summary>
	private List<bool> m_userCombination = new List<bool>();
	private Dictionary<Combinations, Quaternion> m_directionMap = new Dictionary<Combinations, Quaternion>();
	private float m_textTimer = 0.0f;
	private Vector3 m_originalTextScale;
	private bool m_failedMiniGame = false;

	public event OnCheckpointEnded m_onCheckpointEnded;

	public void SaveCheckpoint(Vector3 position) {
		if (m_playerScript != null) {
			m_playerScript.SaveCheckPoint(position);
		}
	}

	public void StartMiniGame(MiniGameData data) {
		if (m_ambienceSource != null) {
			m_ambienceSource.audio.Play();
		}

		if (m_gameManagerScript != null) {
			m_gameManagerScript.SetBackgroundMusic(Game_Manager_Script.AudioState.QuarterVolume);
		}

		if (m_miniGameCamera == null || m_gameCamera == null) {
			Debug.LogError("MiniGame_Script::StartMiniGame: Invalid cameras assigned to script.");
			return;
		}

		// Accepts counts from 0 up to the number of marker objects; anything else logs an error
		// and leaves the minigame Idle.
		if (data.m_combinations > m_combinations.Count || data.m_combinations < 0) {
			Debug.LogError("MiniGame_Script::StartMiniGame: Invalid number of combinations requested.");
			return;
		}

		if (m_playerScript != null) {
			m_playerScript.StartState(Player_Controller_Script.State.Idle);
		}

		m_timer = Time.time;

		m_noofCombinations = data.m_combinations;
		m_miniGameCamera.enabled = true;
		m_gameCamera.enabled = false;
		m_miniGameFactor = data.m_scoreFactor;
		m_minigameEndedPlayerState = data.m_minigameEndedPlayerState;

		for (int index = 0; index < m_combinations.Count; ++index) {
			if (index < m_noofCombinations) {
				// Unity's integer Random.Range excludes its maximum, so this picks Up, Down, Left
				// or Right with equal chance and never Noof.
				Combinations direction = (Combinations)Random.Range ((int)Combinations.Up, (int)Combinations.Noof);
				m_combinations[index].transform.rotation = m_directionMap[direction];
				m_combinations[index].renderer.enabled = true;
			} else {
				m_combinations[index].renderer.enabled = false;
			}
		}

		m_checkpointScript = data.m_checkpointScript;
		m_combinationDisplayTime = data.m_combinationDisplayTime;
		// Converted to an absolute deadline so UpdateMiniGame can compare it directly with
		// Time.time.
		m_totalTime = Time.time + data.m_totalTime;
		m_checkpointPosition = data.m_checkpointPosition;
		if (m_timerText != null) {
			// Undoes any pulse scaling left over from the last seconds of the previous game.
			m_timerText.transform.localScale = m_originalTextScale;
		}
		// Initialise must come after m_totalTime is set because it formats the starting countdown
		// from it.
		Initialise ();
		m_currentState = State.Running;
	}

	/// <summary>
	/// Resets visuals and input for a fresh attempt: hides both result banners, shows the dark
	/// cursor, clears every input slot and parks the cursor on slot 0. Throws if the timer
	/// AudioSource is missing or there are not exactly two timer clips, and needs at least one
	/// m_userInput entry.
	/// </summary>
	private void Initialise() {
		if (m_fail != null)
			m_fail.renderer.enabled = false;

		if (m_checkpoint != null)
			m_checkpoint.renderer.enabled = false;

		if (m_cursorLight != null) {
			m_cursorLight.renderer.enabled = false;
		}

		if (m_cursorDark != null) {
			m_cursorDark.renderer.enabled = true;
		}

		if (m_timerText != null) {
			// Shows whole minutes and seconds, truncated; for example, 75.4 s left gives "Time
			// 1:15".
			int mins = (int)((m_totalTime - Time.time) / 60);
			int seconds = (int)((m_totalTime - Time.time) % 60);
			m_timerText.text = string.Format("Time {0}:{1}", mins, seconds);
		}

		if (m_timerSource == null) {
			throw new MissingReferenceException ("MiniGame_Script has an invalid TimerSource. - " + name);
		}

		if (m_timerAudioClips.Count != 2) {
			throw new MissingReferenceException ("MiniGame_Script is expecting 2 audio clips for the timer sounds. " + name);
		}

		m_cursorIndex = 0;
		m_userCombination.Clear ();
		foreach (GameObject go in m_userInput) {
			go.renderer.enabled = false;
			m_userCombination.Add (false);
		}

		UpdateCursorPosition (m_userInput [0].transform.position.x);
	}

	void Start () {
		m_noofCombinations = m_combinations.Count;
		// Each direction maps to a fixed rotation, and HandleUserInput judges input against the
		// target by these same rotations, so each direction needs a distinct entry.
		m_directionMap [Combinations.Up] = new Quaternion (0.5f, 0.5f, -0.5f, -0.5f);	// Up
		m_directionMap [Combinations.Down] = new Quaternion (-0.5f, 0.5f, -0.5f, 0.5f);	// Down
		m_directionMap [Combinations.Left] = new Quaternion (0.0f, 0.7f, -0.7f, 0.0f);	// Left
		m_directionMap [Combinations.Right] = new Quaternion (-0.7f, 0.0f, 0.0f, 0.7f);	// Right

		m_initialTime = Time.time;
		// A provisional 60 second deadline that exists only so Initialise can format the text
		// before any game has started.
		m_totalTime = m_initialTime + 60.0f;

		Initialise ();
		HideAllCombinations ();

		m_cursorTimer = Time.time;

		if (m_combinations.Count != m_userInput.Count) {
			Debug.LogError ("MiniGame_Script::Start - Make sure the combinations list and the user input list have the same number of items. - " + name);
		}

		if (m_playerScript == null) {
			Debug.LogError ("MiniGame_Script::Start - Invalid player script - " + name);
		}

		if (m_scoreManagerScript == null) {
			Debug.LogError ("MiniGame_Script::Start - Invalid score script - " + name);
		}

		// Captured as the rest size that the low-time pulse scales around and that StartMiniGame
		// restores.
		m_originalTextScale = m_timerText.transform.localScale;
	}

	void HideAllCombinations() {
		foreach (GameObject go in m_combinations) {
			go.renderer.enabled = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if (m_currentState == State.Running) {
			UpdateMiniGame();
		} else if (m_currentState == State.Completed) {
			// m_timer was reset by MiniGameCompleted, so this measures how long the result has
			// been on screen.
			float time = Time.time - m_timer;
			if (time > m_onCompletedTime) {
				m_currentState = State.Idle;
				m_miniGameCamera.enabled = false;
				m_gameCamera.enabled = true;
				// The checkpoint event is raised only when a player script is assigned. A respawn
				// needs both a failed result and a respawn script; otherwise the player enters the
				// configured ending state and the event reports true.
				if (m_playerScript != null) {
					// We should respawn if the player failed the checkpoint
					//
					if (m_respawnScript != null && m_failedMiniGame) {
						if (m_onCheckpointEnded != null) {
							m_onCheckpointEnded(false);
						}
						m_respawnScript.TriggerDeath();
					} else {
						m_playerScript.StartState(m_minigameEndedPlayerState);
						if (m_onCheckpointEnded != null) {
							m_onCheckpointEnded(true);
						}
					}
				}

				if (m_ambienceSource != null) {
					m_ambienceSource.audio.Stop();
				}

				if (m_gameManagerScript != null) {
					m_gameManagerScript.SetBackgroundMusic(Game_Manager_Script.AudioState.MaxVolume);
				}
			}
		}
	}

	void UpdateMiniGame() {
		float time = Time.time - m_timer;
		// Runs on every frame after the delay, which is harmless because it only sets renderer
		// flags.
		if (time > m_combinationDisplayTime) {
			HideAllCombinations();
		}

		float remainingSeconds = m_totalTime - Time.time;
		// Running out of time completes the game, so success at this point needs every required
		// slot to be already correct.
		if (remainingSeconds < 0) {
			remainingSeconds = 0;
			MiniGameCompleted();
			return;
		}

		if (m_timerText != null) {
			string timerString = "Time 0:";
			// F0 rounds to whole seconds, and a single digit gets a leading zero: 7.3 s left shows
			// "Time 0:07".
			string seconds = remainingSeconds.ToString ("F0");
			if (seconds.Length < 2) {
				timerString += "0";
			}

			// In the last 2.5 seconds the text pulses. While the scale still equals the rest size
			// the pulse clock restarts, then every m_textTimerScaleDelta seconds the offset sign
			// flips. With 0.01 and 0.3, the scale alternates between rest+0.01 and rest-0.01 every
			// 0.3 s.
			if (remainingSeconds < 2.5f) {
				if (m_originalTextScale == m_timerText.transform.localScale) {
					m_textTimer = Time.time;
				}

				float timerDiff = Time.time - m_textTimer;
				if (timerDiff >= m_textTimerScaleDelta) {
					// The flipped sign is stored in the public field, so the next game's pulse may
					// start on the opposite side.
					m_textTimerScaleFactor = -1.0f * m_textTimerScaleFactor;
					m_textTimer = Time.time;
				}
				
				float prevScale = m_timerText.transform.localScale.x;
				m_timerText.transform.localScale = new Vector3 (m_originalTextScale.x + m_textTimerScaleFactor, m_originalTextScale.y + m_textTimerScaleFactor, 0.0f);
				// A sound plays only on frames where the scale actually changed, alternating
				// between clip 0 and clip 1 on each flip.
				if (prevScale != m_timerText.transform.localScale.x) {
					m_timerSource.PlayOneShot(m_timerAudioClips[m_audioTimerIndex]);
					++m_audioTimerIndex;
					if (m_audioTimerIndex > 1) {
						m_audioTimerIndex = 0;
					}
				}
			}

			m_timerText.text = timerString + seconds;
		}

		float cursorTime = Time.time - m_cursorTimer;
		// Blinks the cursor by swapping the light and dark renderers every half second.
		if (cursorTime > 0.5f) {
			bool enabled = m_cursorLight.renderer.enabled;
			m_cursorLight.renderer.enabled = !enabled;
			m_cursorDark.renderer.enabled = enabled;
			m_cursorTimer = Time.time;
		}

		HandleUserInput();
	}

	/// <summary>
	/// Ends the attempt, whether it was triggered by a full entry or by the deadline. On success,
	/// when each of the first m_noofCombinations slots matched, the checkpoint banner shows, the
	/// position is saved and the score is added. Otherwise the fail banner shows, the guards are
	/// reset and the checkpoint is marked failed.
	/// </summary>
	void MiniGameCompleted() {
		m_currentState = State.Completed;
		m_timer = Time.time;
		if (m_cursorLight != null) {
			m_cursorLight.renderer.enabled = false;
		}
		
		if (m_cursorDark != null) {
			m_cursorDark.renderer.enabled = false;
		}
		
		bool succeeded = true;
		for (int index = 0; index < m_noofCombinations; ++index) {
			if (m_userCombination[index] == false) {
				succeeded = false;
				break;
			}
		}

		if (succeeded) {
			m_failedMiniGame = false;
			if (m_checkpoint != null) 
				m_checkpoint.renderer.enabled = true;

			if (m_successAudio != null)
				audio.PlayOneShot(m_successAudio);

			SaveCheckpoint(m_checkpointPosition);

			float remainingSeconds = m_totalTime - Time.time;
			// Remaining seconds are added to the count before scaling; 3 combinations with 4.6 s
			// left and a factor of 10 give (3 + 4.6) * 10 = 76.
			int score = (int)((m_noofCombinations + remainingSeconds) * m_miniGameFactor);
			m_scoreManagerScript.AddCheckPointScore(score);
			if (m_checkpointScript != null) {
				m_checkpointScript.MoveTrigger();
			}
		}
		else {
			m_failedMiniGame = true;
			if (m_fail != null)
				m_fail.renderer.enabled = true;

			if (m_failAudio != null)
				audio.PlayOneShot(m_failAudio);

			if (m_playerScript != null) {
				m_playerScript.ResetGuards();
			}

			m_scoreManagerScript.SetCheckPointFailed();
		}

		// Cleared so that a later completion cannot move this checkpoint's trigger again.
		m_checkpointScript = null;
	}
	
	/// <summary>
	/// Reads at most one key per frame, with priority Left, Right, Up, Down, then Backspace. A
	/// direction fills the slot under the cursor, records whether it matches the target there and
	/// advances the cursor; reaching m_noofCombinations completes the game.
	/// </summary>
	void HandleUserInput() {
		Combinations input = Combinations.Down;
		if (Input.GetKeyDown (KeyCode.LeftArrow) || Input.GetKeyDown (KeyCode.A)) {
			input = Combinations.Left;
		} else if (Input.GetKeyDown (KeyCode.RightArrow) || Input.GetKeyDown (KeyCode.D)) {
			input = Combinations.Right;
		} else if (Input.GetKeyDown (KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
			input = Combinations.Up;
		} else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
			input = Combinations.Down;
		} else if (Input.GetKeyDown(KeyCode.Backspace)) {
			// Backspace steps back one slot, clamped at 0, and clears that slot's shown arrow and
			// its match flag.
			--m_cursorIndex;
			if (m_cursorIndex < 0) {
				m_cursorIndex = 0;
			}

			float newCursorPos = m_userInput[m_cursorIndex].transform.position.x;
			UpdateCursorPosition( newCursorPos );
			m_userInput[m_cursorIndex].renderer.enabled = false;
			m_userCombination[m_cursorIndex] = false;

			if (m_keyAudio != null)
				audio.PlayOneShot(m_keyAudio);

			return;
		} else {
			return;
		}

		if (m_keyAudio != null)
			audio.PlayOneShot(m_keyAudio);

		m_userInput[m_cursorIndex].transform.rotation = m_directionMap[input];
		m_userInput[m_cursorIndex].renderer.enabled = true;
		// Correctness is judged by comparing rotations, since both sides were set from
		// m_directionMap.
		m_userCombination[m_cursorIndex] = m_userInput[m_cursorIndex].transform.rotation == m_combinations[m_cursorIndex].transform.rotation;
		++m_cursorIndex;

		if (m_cursorIndex < m_combinations.Count) {
			float newCursorPos = m_userInput[m_cursorIndex].transform.position.x;
			UpdateCursorPosition( newCursorPos );		
		}

		if (m_cursorIndex == m_noofCombinations) {
			MiniGameCompleted();
		} else {
			float newCursorPos = m_userInput[m_cursorIndex].transform.position.x;
			UpdateCursorPosition( newCursorPos );
		}

	}

	/// <summary>
	/// Moves both cursor sprites to the given x while keeping their own y and z.
	/// </summary>
	void UpdateCursorPosition(float newX) {
		if (m_cursorLight != null) {
			Vector3 position = m_cursorLight.transform.position;
			m_cursorLight.transform.position = new Vector3(newX, position.y, position.z);
		}

		if (m_cursorDark != null) {
			Vector3 position = m_cursorDark.transform.position;
			m_cursorDark.transform.position = new Vector3(newX, position.y, position.z);		
		}
	}
}
