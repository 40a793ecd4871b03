/*
 * Starts a level: Start hides the vignette and each GUITexture on objects tagged Controls; the
 * player's entry then shows the vignette, enables those controls only on Android, saves a
 * checkpoint and moves this object 50 units up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Start_Level_Script : MonoBehaviour {

	public GameObject m_vignette;
	public Player_Controller_Script m_playerScript;
	public Vector3 m_initalRespawnPos;
	private List<GUITexture> m_controls;
	// Use this for initialization
	void Start () {
		// Playtomic is started first, before any level object is hidden.
		Main_Menu_Script.StartPlaytomic();
		if(m_vignette  != null)
		{
			m_vignette.renderer.enabled = false;
		}

		List<GameObject> controlObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Controls"));
		m_controls = controlObjects.ConvertAll((item) => item.GetComponent<GUITexture>());
		foreach(GUITexture texture in m_controls)
		{
			texture.enabled = false;
		}


	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.tag != "Player")
		{
			return;

		}
		if(m_vignette  != null)
		{
			m_vignette.renderer.enabled = true;
		}
		foreach(GUITexture texture in m_controls)
		{
			texture.enabled = Application.platform == RuntimePlatform.Android;
		}

		if(m_playerScript != null)
		{
			// The checkpoint is the player's position at the moment of entry.
			m_playerScript.SaveCheckPoint(other.transform.position);
		}

		transform.position = new Vector3(transform.position.x, transform.position.y + 50, transform.position.z);
	}
}
