/*
 * Switches the view from one camera to the other when SwapCamera is called. Start throws
 * MissingReferenceException if either camera is unassigned, so a scene missing a reference fails
 * on load rather than at swap time.
 */
using UnityEngine;

public class Camera_Swap_Script : MonoBehaviour 
{
    public Camera m_currentCamera;
    public Camera m_otherCamera;

    // Change camera manually.
    public void SwapCamera() 
    {
        m_otherCamera.enabled = true;
        m_currentCamera.enabled = false;
    }

	// Use this for initialization
	void Start () 
    {
        if (m_otherCamera == null)
        {
            string error = "Camera_Swap_Script is missing other camera reference. - " + name;
            throw new MissingReferenceException(error);
        }

        if (m_currentCamera == null)
        {
            string error = "Camera_Swap_Script is missing current camera reference. - " + name;
            throw new MissingReferenceException(error);
        }
    }
}
