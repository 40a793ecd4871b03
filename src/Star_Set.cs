/*
 * Toggles a list of star renderers: Start hides all, then callers reveal every star or one star by
 * index or by a ResultType cast to int.
 */
using System.Collections.Generic;
using UnityEngine;
public class Star_Set : MonoBehaviour {

	public List<Renderer> m_starRenderers = new List<Renderer>();
	// Use this for initialization
	void Start () {
		HideAll();
	}
	
	public void HideAll()
	{
		foreach(Renderer renderer in m_starRenderers)
		{
			renderer.enabled = false;
		}
	}

	public void ShowAll()
	{
		foreach(Renderer renderer in m_starRenderers)
		{
			renderer.enabled = true;
		}
	}

	public void ShowStar(ScoreEnums.ResultType starType)
	{
		int starID = (int)starType;
		// A result whose integer value is at or past the list length is ignored.
		if(starID >= m_starRenderers.Count)
		{
			return;
		}
		m_starRenderers[starID].enabled = true;
	}

	public void ShowStar(int starIndex)
	{
		if(starIndex >= m_starRenderers.Count)
		{
			return;
		}
		m_starRenderers[starIndex].enabled = true;
	}

}
