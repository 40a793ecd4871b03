/*
 * StartCutscene plays the clip named "Play" on each listed Animation, starts each listed
 * AudioSource, and then raises m_onCutsceneStarted. Cutscene_Skip_Text_Script waits for that event
 * before it reacts to key presses.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cutscene_Script : MonoBehaviour 
{
    public List<Animation> m_animationComponentsList = new List<Animation>();
    public List<AudioSource> m_audioSourceList = new List<AudioSource>();
    public int m_newAnimationIndex;

    public delegate void OnCutsceneStarted();
    public event OnCutsceneStarted m_onCutsceneStarted;

    public void StartCutscene()
    {
        foreach (Animation animation in m_animationComponentsList)
        {
            animation.Play("Play");
        }

        foreach (AudioSource audio in m_audioSourceList)
        {
            audio.Play();
        }

        if (m_onCutsceneStarted != null)
        {
            m_onCutsceneStarted();
        }
    }
}
