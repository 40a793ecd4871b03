/*
 * Plays one randomly picked clip from the list through the required AudioSource, either when
 * called directly or when an object tagged Player enters the trigger while m_playOnTrigger is set.
 */
using UnityEngine;
using System.Collections.Generic;

/*!
 * \class Random_Audio_Script
 * \note For some random sound playing
 */
[RequireComponent(typeof(AudioSource))]
public class Random_Audio_Script : MonoBehaviour
{
	public bool						m_playOnTrigger;
	public List<AudioClip>			m_audioClips = new List<AudioClip>();
	
	public void TriggerSound()
	{
		if( m_audioClips.Count == 0 )
		{
			return;
		}
		
		int randSoundIndex = Random.Range(0, m_audioClips.Count);
		audio.PlayOneShot(m_audioClips[randSoundIndex]);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if( other.tag != "Player" )
		{
			return;
		}
		
		if( !m_playOnTrigger )
		{
			return;
		}
		
		TriggerSound();
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
}
