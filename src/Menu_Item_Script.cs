using UnityEngine;

/// <summary>
/// One clickable or keyboard-selectable entry. It raises events that the owning Main_Menu_Script
/// handles and applies its own hover sound and scale.
/// </summary>
public class Menu_Item_Script : MonoBehaviour 
{
	public enum MenuAction
	{
		PlayGame = 0,
		Score,
		About,
		LevelSelect,
		Souvenirs,
		Exit,
		MainMenu,
		Resume,
		Pause,
		Mute,
		UnMute,
		NextSceneFromScore,
		LevelSelectSubMenu,
		BackToMainMenu,
		None,
		GoToMainMenuFromPause
	};

	public delegate void OnMouseEvent( Menu_Item_Script menuItem );
	
	public OnMouseEvent m_onSelected;	
	public OnMouseEvent m_onUnselected;	
	public OnMouseEvent m_onItemClicked;
    		     
	public MenuAction	m_menuAction;
	public float m_scaleOnHover;
	public Color m_initialColor				= Color.red;
	public Color m_hoverColor				= Color.white;
	public GameObject m_audioObject			= null;
	public AudioClip m_selectAudio			= null;
	public AudioClip m_hoverAudio			= null;	
	public string m_sceneName				= null;
	public GameObject m_arrow				= null;
	public Pause_Script m_pauseScript		= null;
		
	protected bool	m_selected = false;
	private bool m_enabled = true;

	public bool EnabledMenuItem { get { return m_enabled; } set { m_enabled = value; } }

	public void SelectMenuItem( bool selectItem )
	{
		if( selectItem )
			SelectMenuItem();
		else
			UnSelect();
	}

	public void ActivateMenuItem()
	{
		if( m_audioObject != null && m_selectAudio != null )
			m_audioObject.audio.PlayOneShot( m_selectAudio );

		if( m_onItemClicked != null )
			m_onItemClicked( this );
	}

	// Use this for initialization
	protected void Start () 
	{
		if( renderer != null )
			renderer.material.color = m_initialColor;
	}
	
	// Update is called once per frame
	protected void Update () 
	{
	
	}

	protected void OnMouseEnter()
	{
		// Disabled items, meaning those in a hidden menu, ignore mouse input.
		if( !m_enabled )
			return;
		SelectMenuItem();
	}
	
	protected void OnMouseExit()
	{
		if( !m_enabled )
			return;
		UnSelect();
	}

	public void SetColour( bool hoveredColour )
	{
		//make sure the renderer exists - group menu items do not have meshes but group page items will
		if( renderer == null )
			return;

		if( hoveredColour )
			renderer.material.color = m_hoverColor;
		else 
			renderer.material.color = m_initialColor;
	}

	protected void SelectMenuItem()
	{		
		// The event fires before the m_selected check, so the menu is notified on every hover, but
		// the sound and scale happen only once per selection.
		if( m_onSelected != null )
			m_onSelected( this );

		if( m_selected )
			return;

		m_selected = true;

		//play the hover audio if it exists
		if( m_audioObject != null && m_hoverAudio != null )
			m_audioObject.audio.PlayOneShot( m_hoverAudio );

		//scale the object if the user wants it to be scaled
		if( m_scaleOnHover > 0f )
			transform.localScale = new Vector3( m_scaleOnHover, m_scaleOnHover, 0f );
	}
	
	protected void UnSelect()
	{						
		// Fires even when the item is not selected, so the menu can restore the colour of a
		// single-item menu.
		if( m_onUnselected != null )
			m_onUnselected( this );

		if( !m_selected )
			return;
		m_selected = false;

		//scale the object back to it's original size
		if( m_scaleOnHover > 0f )
			transform.localScale = new Vector3( 1f, 1f, 0f );
	}

	protected void OnMouseUp()
	{
		if( !m_enabled )
			return;
		ActivateMenuItem();
	}	
}
