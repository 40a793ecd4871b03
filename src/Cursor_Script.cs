/*
 * Sets cursor visibility from m_showCursor when the scene starts, and hides the cursor when
 * HideCursor is called.
 */
using UnityEngine;

public class Cursor_Script : MonoBehaviour 
{
    public bool m_showCursor = true;

    public void HideCursor()
    {
        Screen.showCursor = false;
    }

	// Use this for initialization.
	void Start () 
    {
        Screen.showCursor = m_showCursor;
	}
}
