using UnityEngine;

/// <summary>
/// Class used to enable frame rate limiting for the application
/// </summary>
public class FrameRateLimiter : MonoBehaviour
{
    private float oldTime;
    private float deltaTime;
    private float curTime;

    public int frameRate = 10;
    public bool m_enableOnStart = true;

    private bool m_enabled = false;

    public void StartFrameRateScript()
    {
        // Target seconds per frame, e.g. frameRate 10 gives 0.1s; a frameRate of 0 makes this
        // infinity and the wait loop never ends.
        deltaTime = 1f / frameRate;
        oldTime = Time.realtimeSinceStartup;
        m_enabled = true;
    }

    public void StopFrameRateScript()
    {
        m_enabled = false;
    }

	// Use this for initialization
	void Start ()
    {
        // Start frame rate capping
        if ( m_enableOnStart )
        {
            StartFrameRateScript();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if ( !m_enabled ) return;

        // wait till we are at or under desired time step
		curTime = Time.realtimeSinceStartup;
		// Busy-waits on real time so the cap holds even while Time.timeScale is 0; the main thread
		// spins until the step has passed.
		while ((curTime - oldTime) < deltaTime) 
        {
			curTime = Time.realtimeSinceStartup;
		}
        // Reads the clock again after the loop, so time spent in the loop check is not carried
        // into the next frame.
        oldTime = Time.realtimeSinceStartup;
    }
}
