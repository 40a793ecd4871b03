/*
 * Links the pause menu to the HUD pause button. Show toggles the menu and the pause plane
 * together. PauseGame and Resume call the button's PauseButtonAction only when its CurrentAction
 * is not already the one they target.
 */
using UnityEngine;

public class Pause_Script : MonoBehaviour {
	public Main_Menu_Script m_menuScript;
	public GameObject m_pausePlane;
	public HUD_Button_Script m_pauseButton;

	public void Show(bool show) {
		if (m_menuScript != null) {
			m_menuScript.ShowMenu (show);
		}

		if (m_pausePlane != null) {
			m_pausePlane.renderer.enabled = show;
		}
	}

	public void PauseGame() {
		if (m_pauseButton == null ) {
			return;
		}

		if (m_pauseButton.CurrentAction == HUD_Button_Script.ButtonAction.PauseGame) {
			return;
		}

		m_pauseButton.PauseButtonAction ();
	}

	public void Resume() {
		if (m_pauseButton == null) {
			return;
		}
		
		if (m_pauseButton.CurrentAction == HUD_Button_Script.ButtonAction.ResumeGame) {
			return;
		}

		m_pauseButton.PauseButtonAction ();
	}

	/// <summary>
	/// The menu and the pause plane start hidden.
	/// </summary>
	void Start () {
		Show (false);
	}
	
	void Update () {
	
	}
}
