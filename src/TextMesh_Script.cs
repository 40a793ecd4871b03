/*
 * Tints the text mesh's material with the colour set in m_textColour.
 */
using UnityEngine;

[RequireComponent( typeof(TextMesh))]
public class TextMesh_Script : MonoBehaviour {
	
	// Use this for initialization
	public Color m_textColour = Color.black;
	
	void Start () 
	{
		renderer.material.color = m_textColour;
	}
}
