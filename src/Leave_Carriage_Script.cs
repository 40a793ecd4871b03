using UnityEngine;

/// <summary>
/// Script is used on a trigger in order to inform the Player_Controller_Script to put the player into a particular state i.e. the Checkpoint state
/// </summary>
public class Leave_Carriage_Script : MonoBehaviour 
{
    public Player_Controller_Script.State m_playerState;
    public Player_Controller_Script m_playerScript = null;
    public Vector3 m_newPosition = new Vector3();

    public Camera m_mainCamera = null;
    public float m_fieldOfView = 50;

    void OnTriggerEnter( Collider other )
    {
        // Only objects tagged Player trigger the move.
        if ( other.gameObject.tag != "Player" )
        {
            return;
        }

        if ( m_playerScript == null )
        {
            return;
        }

        m_playerScript.SetPlayerPosition( m_newPosition );

        // Position is set before the configured state starts, so that state begins from the new
        // position.
        m_playerScript.StartState( m_playerState );

        if ( m_mainCamera != null )
        {
            m_mainCamera.fieldOfView = m_fieldOfView;
        }
    }
}
