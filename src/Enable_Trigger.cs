/*
 * EnableChomper and DisableChomper switch the assigned BoxCollider's enabled and isTrigger flags
 * on or off together. With no collider assigned, both do nothing.
 */
using UnityEngine;

public class Enable_Trigger : MonoBehaviour 
{
    public BoxCollider m_boxCollider;

    public void EnableChomper()
    {
        if (m_boxCollider == null)
        {
            return;
        }

        m_boxCollider.isTrigger = true;
        m_boxCollider.enabled = true;
    }

    public void DisableChomper()
    {
        if (m_boxCollider == null)
        {
            return;
        }

        m_boxCollider.isTrigger = false;
        m_boxCollider.enabled = false;
    }

	// Use this for initialization.
	void Start () 
    {
	
	}
	
	// Update is called once per frame.
	void Update () 
    {
	
	}
}
