/*
 * Moves to the named scene in one of two ways. When the player enters this trigger, it first tells
 * the score manager the level is complete and then loads. When an animation is assigned, it loads
 * once that animation stops playing and a further delay has elapsed.
 */
using UnityEngine;

/// <summary>
/// Script class used to teleport between levels
/// </summary>
public class Load_Scene_Script : MonoBehaviour 
{
    public string m_nextSceneName = string.Empty;
    public Score_Manager_Script m_scoreManager = null;
    public Animation m_animationComponent = null;
    public float m_loadLevelDelay = 0;
    private float m_timer = 0; // Timer for animations
    private bool m_activeTimer = false;
    /// <summary>
    /// Set once loading starts, so Update never requests the load twice.
    /// </summary>
    private bool m_loading = false;

    // Use this for initialization
    void Start () 
    {
        if ( string.IsNullOrEmpty( m_nextSceneName ) )
        {
            Debug.LogError( "Load_Scene_Script invalid scene name" );
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Determine if any delay is required
        if ( m_animationComponent != null )
        {
            if ( !m_animationComponent.isPlaying && !m_loading && !m_activeTimer )
            {
                // Setup the timer
                m_timer = Time.time;
                m_activeTimer = true;
            }

            if ( m_activeTimer && !m_loading )
            {
                float deltaTime = Time.time - m_timer;

                // Example: with a delay of 2 and the animation ending at Time.time 10, the load
                // fires on the first frame at or after 12; Time.time is scaled, so a zero time
                // scale holds it.
                if ( deltaTime >= m_loadLevelDelay )
                {
                    m_activeTimer = false;
                    m_loading = true;

                    Application.LoadLevel( m_nextSceneName );
                }
            }
        }
	}

    void OnTriggerEnter( Collider other )
    {
        if ( other.tag != "Player" )
        {
            return;
        }

        if ( m_scoreManager != null )
        {
            m_scoreManager.OnLevelComplete();
        }

        Application.LoadLevel( m_nextSceneName );
    }
}
