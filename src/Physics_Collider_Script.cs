/*
 * When the player enters this trigger, shifts the trigger 100 units along z and slides the linked
 * collider forward in x at the player's current speed. Once the collider is 15 units past its
 * starting x, it is lifted 100 units up and stops.
 */
using UnityEngine;

public class Physics_Collider_Script : MonoBehaviour {
	public GameObject m_collider;
	public Player_Controller_Script m_playerScript;
	private bool m_move = false;
	private float m_endPositionX = 1.0f;
	// Use this for initialization
	void Start () {
		if (m_collider == null) {
			print ("ERROR: Physics_Collider_Script::Start invalid collider object reference -" + name);
			return;
		} else if (m_playerScript == null) {
			print ("ERROR: Physics_Collider_Script::Start invalid player script reference -" + name);
			return;
		}

		// The end point is fixed from the starting position: a collider at x = 40 stops at x = 55.
		// If either reference is missing, the end point keeps its default of 1.
		m_endPositionX = m_collider.transform.position.x + 15.0f;
	}

	public void OnTriggerEnter(Collider other) {
		if ((other.gameObject.tag != "Player") || (m_collider == null)) {
			return;
		}

		this.m_move = true;
		transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + 100);
	}

	// Update is called once per frame
	void Update () {
		if (this.m_move == false) {
			return;
		}

		// Speed times frame time keeps the collider moving in step with the player regardless of
		// frame rate.
		float posX = m_collider.transform.position.x + Time.deltaTime * m_playerScript.CurrentSpeed;
		m_collider.transform.position = new Vector3(posX, m_collider.transform.position.y, m_collider.transform.position.z);
			
		if (m_collider.transform.position.x >= this.m_endPositionX) {
			m_collider.transform.position = new Vector3 (m_collider.transform.position.x, m_collider.transform.position.y + 100, m_collider.transform.position.z); 
			this.m_move = false;
		}
	}
}
