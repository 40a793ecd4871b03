using UnityEngine;

/// <summary>
/// Script class used to enable and disable bullet trigger during animation cycles
/// </summary>
public class Guard_Bullet_Script : MonoBehaviour
{
    private Collider m_collider = null;
    /// <summary>
    /// True while the bullet can hit; the collider itself is only turned off in the next Update.
    /// </summary>
    private bool m_bulletDamage = true;

    public void DisableBulletTrigger()
    {
        m_bulletDamage = false;
    }

    public void ResetBullet()
    {
        m_bulletDamage = true;

        // Turns the collider back on at once, while disabling waits a frame; this throws if Start
        // has not run yet.
        m_collider.enabled = true;
    }

	// Use this for initialization
	void Start () 
    {
        m_collider = this.GetComponent<Collider>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Only acts when the collider is still on, so it is disabled once per DisableBulletTrigger
        // call.
        if ( m_collider != null && !m_bulletDamage && m_collider.enabled != false )
        {
            m_collider.enabled = false;
        }
	}
}
