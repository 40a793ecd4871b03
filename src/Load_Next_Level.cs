using UnityEngine;

/// <summary>
/// Script class is used to load the next level in the game when triggered
/// </summary>
public class Load_Next_Level : MonoBehaviour 
{
    public string m_nextSceneName;

    public void LoadLevel()
    {
        // With an empty name nothing happens and nothing is logged.
        if ( !string.IsNullOrEmpty( m_nextSceneName ) )
        {
            Application.LoadLevel( m_nextSceneName );
        }
    }
}
