/*
 * Turns a clickable object into a two-state toggle between a first and a secondary action, such as
 * mute and unmute or pause and resume. Each click or PauseButtonAction call goes through
 * ProcessNewAction. That method records the action as current and carries out its effect on global
 * audio, the time scale, the game manager, the pause screen, the browser or scene loading. It then
 * shows the first icon only when the current action is the first one. Start may apply the first
 * action at once, and it checks that music actions have a game manager.
 */
using UnityEngine;

/// <summary>
/// Script is used by GUI buttons in order to change states from mute/unmute for example
/// </summary>
public class HUD_Button_Script : MonoBehaviour 
{
    public enum ButtonAction
    {
        ResumeGame = 0,
        PauseGame = 1,
        MuteAll = 2,
        UnMuteAll = 3,
        MuteMusic = 4,
        UnMuteMusic = 5,
        OpenLink = 6,
        SendMail = 7,
        QuitGame = 8,
        LoadMainMenu = 9,
        None = 10
    }

    public ButtonAction m_firstAction;
    public ButtonAction m_secondaryAction;
    public bool m_processActionOnStart = true;
    public GameObject m_firstIcon = null;
    public GameObject m_secondIcon = null;
    public Game_Manager_Script m_gameManager = null;
    public string m_webLink = null;
    public string m_mailAddress = null;
    public Pause_Script m_pauseScript = null;

    /// <summary>
    /// Holds ResumeGame, the zero value, until an action is processed, so with
    /// m_processActionOnStart off the first PauseButtonAction call pauses.
    /// </summary>
    private ButtonAction m_currentAction;

    public ButtonAction CurrentAction
    {
        get { return m_currentAction; }
    }

	// Use this for initialization
	void Start () 
    {
        if ( m_processActionOnStart )
        {
            ProcessNewAction( m_firstAction );
        }

        if ( m_gameManager == null )
        {
            if ( m_firstAction == ButtonAction.MuteMusic || m_firstAction == ButtonAction.UnMuteMusic ||
                 m_secondaryAction == ButtonAction.MuteMusic || m_secondaryAction == ButtonAction.UnMuteMusic )
            {
                // Thrown rather than logged when either configured action needs the game manager's
                // music control.
                throw new MissingReferenceException( "HUD_Button_Script is missing Game_Manager_Script reference - " + this.name );
            }
        }
	}

    /// <summary>
    /// Method used by external scripts to turn game simulation on or off
    /// </summary>
    public void PauseButtonAction()
    {
        // Only the pause and resume states toggle; any other current action makes this call do
        // nothing.
        if ( m_currentAction == ButtonAction.PauseGame )
        {
            ProcessNewAction( ButtonAction.ResumeGame );
        }
        else if ( m_currentAction == ButtonAction.ResumeGame )
        {
            ProcessNewAction( ButtonAction.PauseGame );
        }
    }

	// Update is called once per frame
	void Update () 
    {

	}

    void OnMouseUp()
    {
        // Example: with MuteAll first and UnMuteAll second, clicks alternate unmute, mute, unmute
        // after a start-up mute; with a secondary of None every click reruns the first action.
        if ( m_currentAction == m_firstAction && m_secondaryAction != ButtonAction.None )
        {
            ProcessNewAction( m_secondaryAction );
        }
        else
        {
            ProcessNewAction( m_firstAction );
        }
    }

    private void ProcessNewAction( ButtonAction newAction )
    {
        m_currentAction = newAction;

        switch ( m_currentAction )
        {
            case ButtonAction.MuteAll:
                MuteAudio( true );
                break;
            case ButtonAction.UnMuteAll:
                MuteAudio( false );
                break;
            case ButtonAction.MuteMusic:
                m_gameManager.SetBackgroundMusic( Game_Manager_Script.AudioState.Mute );
                break;
            case ButtonAction.UnMuteMusic:
                m_gameManager.SetBackgroundMusic( Game_Manager_Script.AudioState.UnMute );
                break;
            case ButtonAction.PauseGame:
                PauseGame();
                break;
            case ButtonAction.ResumeGame:
                ResumeGame();
                break;
            case ButtonAction.LoadMainMenu:

                if ( m_gameManager != null )
                {
                    m_gameManager.ResetLevel();
                }

                // The scene name is fixed here rather than taken from a field.
                Application.LoadLevel( "Level01_Intro_Ext_Cutscene" );
                break;
            case ButtonAction.OpenLink:

                if ( !string.IsNullOrEmpty( m_webLink ) )
                {
                    if ( Screen.fullScreen )
                    {
                        Screen.fullScreen = false;
                    }

                    Application.OpenURL( m_webLink );

                    // Playtomic records the link open only when the main menu has enabled it.
                    if ( Main_Menu_Script.IsPlaytomicEnabled )
                    {
                        Playtomic.Link.Open( m_webLink, "Website", "OpenWebSite" );
                    }
                }
                break;
            case ButtonAction.SendMail:

                if ( !string.IsNullOrEmpty( m_mailAddress ) )
                {
                    if ( Screen.fullScreen )
                    {
                        Screen.fullScreen = false;
                    }

                    Application.OpenURL( string.Format( "mailto:{0}", m_mailAddress ) );

                    if ( Main_Menu_Script.IsPlaytomicEnabled )
                    {
                        Playtomic.Link.Open( m_mailAddress, "Email", "SendEmail" );
                    }
                }
                break;
            case ButtonAction.QuitGame:
                Application.Quit();
                break;
        }

        // Any action other than the first, including one set by PauseButtonAction that matches
        // neither configured action, shows the second icon.
        bool first = ( m_currentAction == m_firstAction );

        if ( m_firstIcon != null )
        {
            m_firstIcon.renderer.enabled = first;
        }

        if ( m_secondIcon != null )
        {
            m_secondIcon.renderer.enabled = !first;
        }
    }

    private void PauseGame()
    {
        // Turn off game simulation
        Time.timeScale = 0;

        // A zero time scale is what Game_Manager_Script.IsGamePaused reads, so the level clock
        // stops as well, and pausing the listener halts playing audio.
        AudioListener.pause = true;

        if ( m_pauseScript != null )
        {
            m_pauseScript.Show( true );
        }
    }

    private void ResumeGame()
    {
        // Turn on game simulation
        Time.timeScale = 1;
        AudioListener.pause = false;

        if ( m_pauseScript != null )
        {
            m_pauseScript.Show( false );
        }
    }

    private void MuteAudio( bool mute )
    {
        // Sets the global listener volume, which scales all audio and is separate from the
        // per-source mute used for background music.
        if ( mute )
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }
}
