using UnityEngine;

/// <summary>
/// Script class allows player to jump to either previous or next scene on the level select screen
/// </summary>
public class Load_Last_Scene_Script : MonoBehaviour 
{
    public string m_leftKeySceneName = string.Empty;
    public string m_rightKeySceneName = string.Empty;
    /// <summary>
    /// Stays false until EnablePlayerInput is called, so arrow keys do nothing before then.
    /// </summary>
    private bool m_inputEnabled = false;

    public void EnablePlayerInput()
    {
        m_inputEnabled = true;
    }

	// Use this for initialization
	void Start () 
    {
        if ( string.IsNullOrEmpty( m_leftKeySceneName ) )
        {
            Debug.LogError( "Load_Last_Scene_Script invalid left key scene name" );
        }

        if ( string.IsNullOrEmpty( m_rightKeySceneName ) )
        {
            Debug.LogError( "Load_Last_Scene_Script invalid right key scene name" );
        }
	}

	// Update is called once per frame
	void Update () 
    {
        if ( !m_inputEnabled )
        {
            return;
        }

        // GetKeyUp fires once per release; left takes priority if both keys come up in the same
        // frame.
        if ( Input.GetKeyUp( KeyCode.LeftArrow ) )
        {
            Application.LoadLevel( m_leftKeySceneName );
        }
        else if ( Input.GetKeyUp( KeyCode.RightArrow ) )
        {
            Application.LoadLevel( m_rightKeySceneName );
        }
	}
}
