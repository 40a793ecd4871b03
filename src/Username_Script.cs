using UnityEngine;

public class Username_Script : MonoBehaviour {

	bool m_show = false;
	public string m_username = "user";
	public float m_x =10, m_y = 10;
	public int m_width = 200, m_height = 20;

	Vector2 m_resolution = new Vector2();
	Vector2 m_initialPos = new Vector2();
	
	public bool Show
	{
		set
		{
			m_show = value;
		}
		
	}

	// Use this for initialization
	void Start () {
		m_initialPos.x = m_x;
		m_initialPos.y = m_y;
		CalculatePosition();

		m_username = Score_Manager_Script.PlayerName;
	}
	
	// Update is called once per frame
	void Update () {
	
		// The position is recomputed whenever the screen size changes, so the field keeps its
		// relative spot.
		if(Screen.width != m_resolution.x || Screen.height != m_resolution.y)
		{
			CalculatePosition();
		}

	}

	void CalculatePosition()
	{
		m_resolution = new Vector2( Screen.width, Screen.height);
		// m_x and m_y are taken against a 1274x716 reference resolution. For example, x=10 on a
		// 2548-wide screen becomes 20.
		m_x = (m_resolution.x * m_initialPos.x) / 1274;
		m_y = (m_resolution.y * m_initialPos.y) / 716;
	}
	
	void OnGUI()
	{
		if(m_show == false)
		{
			return;
		}
		if(Event.current.type != EventType.KeyDown)
		{
			m_username = m_username.Trim();
			// On the GUI passes after a key has been applied, every character outside letters,
			// digits and underscore is removed from the name, wherever it was typed.
			if(!System.Text.RegularExpressions.Regex.IsMatch(m_username, "^[a-zA-Z0-9_]+$")) 
			{ 
				if(m_username.Length - 1 >= 0)
				{
					m_username = System.Text.RegularExpressions.Regex.Replace(m_username, "[^a-zA-Z0-9_]", "");
				}
			}
			m_username = m_username.Trim();
		}

		// The text field is limited to 25 characters, and every change is written back to the
		// shared PlayerName each GUI pass.
		m_username = GUI.TextField( new Rect(m_x,m_y, m_width,m_height), m_username, 25);
		Score_Manager_Script.PlayerName = m_username;
	}
}
