using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Animation))]
public class AnimEvent_Script : MonoBehaviour
{
    public string m_animationName = string.Empty;
    public List<int> m_keyFrames = new List<int>();
    public List<int> m_ignoreFrames = new List<int>();
    public bool m_updateAnimTime;

    int m_frame = -1;
    int m_currentIndex = -1;
    float m_timer;
    float m_deltaTime;
    bool m_ignore;

    // Play animation requirement from animation state.
    public void PlayAnimation(string animationName)
    {
        if (string.IsNullOrEmpty(animationName)) 
        {
            return;
        }
    
        animation.Play(animationName);
    }
    
    // Update frame when event is trigger.
    public void SetFrame(int frame)
    {
        // Don't update same frames.
        if (m_frame == frame)
        {
            return;
        }
        
        // Track current key frame index.
        if (m_frame == -1 || frame < m_frame)
        {
            // start index at given frame.
            m_currentIndex = m_keyFrames.FindIndex(item => { return item == frame; });
        }
        else
        {
            // Nex frame index.
            ++m_currentIndex;
        }
        
        // Reset animation ignore.
        m_ignore = false;
        
        // Restart frame timer.
        m_timer = Time.time;
       
        // Reset index if out of bounds.
        if (m_keyFrames.Count <= m_currentIndex)
        {
            // Going past the last key frame sets the index to -1, which stops Update from driving
            // the animation time.
            m_currentIndex = -1;
        }
        
        // Update current frame.
        m_frame = frame;
    }

	// Use this for initialization.
	void Start () 
    {
	    // The 30 here matches the 30 fps used to turn key frames into seconds.
	    Application.targetFrameRate = 30;
	}
	
	// Update is called once per frame.
	void Update () 
    {
        // Check if frame manipulation is enabled.
        if (m_updateAnimTime && m_frame > -1 && m_currentIndex > -1 && !m_ignore)
        {
            // Get index on ignore frame.
            int index = m_ignoreFrames.FindIndex(item => { return item == m_keyFrames[m_currentIndex]; });

            // Check if ignore frames are set
            if (index != -1)
            {
                // Landing on an ignored key frame stops time control until the next SetFrame call
                // clears the flag.
                m_ignore = true;
                return;
            }

            // Find next key frame.
            int nextIndex = m_currentIndex + 1;

            // If last frame don't update.
            if (nextIndex >= m_keyFrames.Count)
            {
                return;
            }
            
            // Calculate delta time for current animation key frame. In seconds.
            m_deltaTime = (m_keyFrames[nextIndex] - m_keyFrames[m_currentIndex]) / 30.0f;

            // Calculate time elapsed between key frames.
            float timeElapsed = Time.time - m_timer;
       
            // Check if should update frame.
            if (timeElapsed >= m_deltaTime)
            {
                SetFrame(m_keyFrames[nextIndex]);
            }

            // Update animation time.
            AnimationState state = animation[m_animationName];
            // Pins the clip to the tracked key frame, so playback steps between key frames instead
            // of running freely.
            state.time = m_frame / 30.0f;
        }
	}
}
