using UnityEngine;

/// <summary>
/// Script class implemented in order to use Guard Bullet Script via Unity animation events
/// </summary>
public class Guard_AnimEvent_Script : MonoBehaviour 
{
    public Guard_Bullet_Script m_bulletScript = null;

    /// <summary>
    /// Called from animation events; a missing bullet script is skipped silently, with the error
    /// logged once in Start.
    /// </summary>
    public void DisableBulletTrigger()
    {
        if ( m_bulletScript == null )
        {
            return;
        }

        m_bulletScript.DisableBulletTrigger();
    }

    public void ResetBullet()
    {
        if ( m_bulletScript == null )
        {
            return;
        }

        m_bulletScript.ResetBullet();
    }

	// Use this for initialization
	void Start () 
    {
	    if ( m_bulletScript == null )
        {
            Debug.LogError( "Guard_AnimEvent_Script has an invalid reference to a Guard_Bullet_Script - " + this.name );
        }
	}
	
	// Update is called once per frame
	void Update () 
    {

	}
}
